/*
 * Parses separator-delimited text into a CSVData whose header line gives the field names and whose
 * rows fill one Hashtable per column, each keyed by the row's first value trimmed and lowercased.
 * ParseString defaults the separator to ';' and wraps the text in a StringReader; ParseStream
 * returns null for empty text or any row with the wrong field count.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class CSVParser
{

	public static CSVData ParseString(string text) {
		return ParseString(text, ';');
	}

	public static CSVData ParseString(string text, char separator) {
		return ParseStream(new StringReader(text), separator);
	}

	public static CSVData ParseStream(StringReader reader, char separator) {
		string line;

		//Read in fieldnames
		if ((line = reader.ReadLine()) != null) {
			string[] fieldnames = line.Split(separator);
			Hashtable[] content = new Hashtable[fieldnames.Length];

			//Setup hashtables
			for (int i = 0; i < fieldnames.Length; i++) {
				fieldnames[i] = fieldnames[i].Trim();	//Remove whitespace
				content[i] = new Hashtable();
			}

			//Read in data
			while ((line = reader.ReadLine()) != null) {
				if (!line.Equals(string.Empty)) {
					string[] values = line.Split(separator);
					if (values.Length == fieldnames.Length) {
						// Lookups find this row only if the caller also lowercases its key.
						string id = values[0].Trim().ToLower();
						for (int i = 0; i < fieldnames.Length; i++) {
							// A repeated id makes Hashtable.Add throw, so duplicate rows are not
							// tolerated.
							content[i].Add(id, values[i].Trim());
						}
					} else {
						Debug.Log("Ill formated CSV file...");
						return null;
					}
				}
			}

			return new CSVData(fieldnames, content);
		} else {
			Debug.Log("Empty CSV file...");
			return null;
		}
	}
}

public class CSVData
{
	public readonly string[] fieldnames;
	public readonly IDictionary[] content;

	public CSVData(string[] fieldnames, IDictionary[] content) {
		this.fieldnames = fieldnames;
		this.content = content;
	}

	public override string ToString ()
	{
		string toreturn = string.Empty;
		foreach (string s in fieldnames)
			toreturn += s + ",";
		toreturn += "\r\n";

		IEnumerator[] currCellEnumCollection = new IEnumerator[content.Length];
		for (int i = 0; i < content.Length; i++)
			currCellEnumCollection[i] = content[i].GetEnumerator();
		bool notDone = true;
		while (notDone) {
			for (int i = 0; i < content.Length; i++) {
				// Once any column's enumerator runs out, notDone stays false, so the last pass
				// adds only a line break.
				notDone &= currCellEnumCollection[i].MoveNext();
				
				if (notDone) {
					toreturn += ((DictionaryEntry)currCellEnumCollection[i].Current).Value + ",";
					
				}
			}
			toreturn += "\r\n";
		}
		return toreturn;
	}
}
