// Stand-in for PreviewLabs.PlayerPrefs, the third-party replacement of Unity's PlayerPrefs that keeps every
// value in memory and writes them all to one file on Flush. Here: int, float and string values, the file
// PlayerPrefs.txt under Application.persistentDataPath, read on first use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		const string _fileName = "PlayerPrefs.txt";
		const string _intType = "int";
		const string _floatType = "float";
		const string _stringType = "string";

		static Dictionary<string, object> _values;

		static Dictionary<string, object> Values
		{
			get
			{
				if (_values == null)
					_values = Load();
				return _values;
			}
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			object value;
			if (Values.TryGetValue(key, out value) && value is int)
				return (int)value;
			return defaultValue;
		}

		public static float GetFloat(string key)
		{
			object value;
			if (Values.TryGetValue(key, out value) && value is float)
				return (float)value;
			return 0f;
		}

		public static string GetString(string key)
		{
			object value;
			if (Values.TryGetValue(key, out value) && value is string)
				return (string)value;
			return string.Empty;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = value;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value ?? string.Empty;
		}

		/// <summary>
		/// Empties the store in memory; the file changes on the next Flush.
		/// </summary>
		public static void DeleteAll()
		{
			Values.Clear();
		}

		/// <summary>
		/// Writes every value, one line each: type, key and value separated by tabs, in key order.
		/// </summary>
		public static void Flush()
		{
			string path = FilePath();

			List<string> keys = new List<string>(Values.Keys);
			keys.Sort(StringComparer.Ordinal);

			StringBuilder sb = new StringBuilder();
			foreach (string key in keys) {
				object value = Values[key];
				string type;
				string text;
				if (value is int) {
					type = _intType;
					text = ((int)value).ToString(CultureInfo.InvariantCulture);
				} else if (value is float) {
					type = _floatType;
					text = ((float)value).ToString("R", CultureInfo.InvariantCulture);
				} else {
					type = _stringType;
					text = (string)value;
				}
				sb.Append(type).Append('\t').Append(Escape(key)).Append('\t').Append(Escape(text)).Append('\n');
			}

			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, sb.ToString(), new UTF8Encoding(false));
		}

		/// <summary>
		/// Drops the values in memory, so the next use reads the file again.
		/// </summary>
		internal static void ResetEngineState()
		{
			_values = null;
		}

		static string FilePath()
		{
			return Path.Combine(UnityEngine.Application.persistentDataPath, _fileName);
		}

		static Dictionary<string, object> Load()
		{
			Dictionary<string, object> values = new Dictionary<string, object>();
			string path = FilePath();
			if (!File.Exists(path))
				return values;

			foreach (string line in File.ReadAllText(path, Encoding.UTF8).Split('\n')) {
				string[] fields = line.Split('\t');
				if (fields.Length != 3)
					continue;
				string key = Unescape(fields[1]);
				string text = Unescape(fields[2]);
				switch (fields[0]) {
				case _intType:
					int i;
					if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
						values[key] = i;
					break;
				case _floatType:
					float f;
					if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
						values[key] = f;
					break;
				case _stringType:
					values[key] = text;
					break;
				}
			}
			return values;
		}

		static string Escape(string s)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			foreach (char c in s) {
				switch (c) {
				case '\\':	sb.Append("\\\\");	break;
				case '\t':	sb.Append("\\t");	break;
				case '\n':	sb.Append("\\n");	break;
				case '\r':	sb.Append("\\r");	break;
				default:	sb.Append(c);		break;
				}
			}
			return sb.ToString();
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++) {
				char c = s[i];
				if (c != '\\' || i + 1 == s.Length) {
					sb.Append(c);
					continue;
				}
				char next = s[++i];
				switch (next) {
				case 't':	sb.Append('\t');	break;
				case 'n':	sb.Append('\n');	break;
				case 'r':	sb.Append('\r');	break;
				default:	sb.Append(next);	break;
				}
			}
			return sb.ToString();
		}
	}
}
