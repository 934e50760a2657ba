using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Loads a CSV text resource as rows of header -> value.
/// </summary>
public class CSVReader
{
	/// <summary>
	/// Reads the text resource `file` as rows of header -> value. A value is boxed as an int when it
	/// parses as one, else as a float, else it stays a string. Fields may be quoted ("a, b" and ""
	/// for a quote). Null when the resource does not exist.
	/// </summary>
	public static List<Dictionary<string, object>> Read(string file)
	{
		TextAsset data = Resources.Load<TextAsset>(file);
		if (data == null)
			return null;

		List<List<string>> rows = Split(data.text);
		List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();

		List<string> header = rows[0];
		for (int i = 1; i < rows.Count; i++)
		{
			Dictionary<string, object> entry = new Dictionary<string, object>();
			for (int j = 0; j < header.Count; j++)
			{
				string value = j < rows[i].Count ? rows[i][j] : string.Empty;
				entry[header[j]] = Box(value);
			}
			list.Add(entry);
		}
		return list;
	}

	static object Box(string value)
	{
		int n;
		if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
			return n;
		float f;
		if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
			return f;
		return value;
	}

	/// <summary>
	/// Splits into rows of fields; blank lines are skipped, unquoted fields trimmed.
	/// </summary>
	static List<List<string>> Split(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		bool wasQuoted = false;

		for (int i = 0; i <= text.Length; i++)
		{
			// A final newline closes the last field and row.
			char c = i < text.Length ? text[i] : '\n';
			if (quoted && i < text.Length)
			{
				if (c != '"')
					field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"')
					field.Append(text[++i]);
				else
					quoted = false;
			}
			else if (c == '"' && !wasQuoted && field.ToString().Trim().Length == 0)
			{
				field.Length = 0;
				quoted = wasQuoted = true;
			}
			else if (c == ',' || c == '\n')
			{
				row.Add(wasQuoted ? field.ToString() : field.ToString().Trim());
				field.Length = 0;
				quoted = wasQuoted = false;
				if (c == '\n')
				{
					if (row.Count > 1 || row[0].Length > 0)
						rows.Add(row);
					row = new List<string>();
				}
			}
			else if (c != '\r')
				field.Append(c);
		}
		return rows;
	}
}
