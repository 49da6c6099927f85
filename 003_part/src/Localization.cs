using UnityEngine;

public class Localization
{
	private static CSVData _translationData = null;

	public static readonly string _translationFile = Application.dataPath + "/toto.csv";
	public static readonly string[] _supportedLanguages = { "english" , "french" };

	
	public static bool AssertLanguage(string lang)
	{
		foreach(string l in _supportedLanguages)
			if(l.Equals(lang)) return true;

		return false;
	}

	/*
	 * Finds the column index of a language in the translation data
	 */
	private static int FindLangIndex(string lang)
	{
		string[] langs = _translationData.fieldnames;
		for(int i = 0; i < langs.Length; ++i)
			if(langs[i].Equals(lang)) return i;
		return -1;
	}
	
	/*
	 * Loads translation data from the translations file
	 */
	private static void LoadTranslations()
	{
		if(_translationData == null)
		{
			TextAsset translationfile = (TextAsset)Resources.Load("Localization/translations");
			// The table is parsed on the first call only, and later calls reuse it.
			_translationData = CSVParser.ParseString(translationfile.text);
		}
	}
	
	/*
	 * Looks up a localized text string from the translations file
	 */
	public static string Translate(string id)
	{
		string normid = id.ToLower ();
		string lang = LocalizationManager.Instance().GetCurrentLanguage();
		LoadTranslations();
		// A file the parser refused leaves no table: the id stands for its text.
		if(_translationData == null)
			return id;

		// Header names must equal the language strings exactly, such as "english". The header is
		// only trimmed, and Equals is case-sensitive.
		int idx = FindLangIndex (lang);
		if(idx == -1)
		{
			Debug.Log ("Unknown translation language: " + lang);
			return id;
		}
		// The Hashtable indexer gives null for an absent key. In that case the id is returned in
		// its original casing.
		string toreturn = (string) _translationData.content[idx][normid];
		if(toreturn == null)
		{
			Debug.Log("Missing translation for text id: " + id);
			return id;
		}


		return toreturn;
	}


	public static string DateFormat()
	{
		// The format string is itself a table entry with id "DateFormat".
		return Translate("DateFormat");
	}
}
