using UnityEngine;
using System.Collections.Generic;
using System.Text;

// Several loaders import this namespace; the reader itself is the global class below.
namespace CSVLoader
{
}

/// <summary>
/// Reads a CSV table: the first line is the header, each later line one row keyed by the header
/// text as written. Cells are strings ("" when empty); a quoted cell may hold commas, line breaks
/// and "" for a quote. Blank lines are skipped and a UTF-8 BOM is dropped.
/// </summary>
public class ZKCSV
{
	public static List<Dictionary<string, object>> Read(TextAsset textAsset)
	{
		List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
		List<List<string>> lines = Split(textAsset.text.TrimStart('\uFEFF'));
		if (lines.Count == 0)
			return result;

		List<string> header = lines[0];
		for (int i = 1; i < lines.Count; i++)
		{
			Dictionary<string, object> row = new Dictionary<string, object>();
			for (int j = 0; j < header.Count; j++)
			{
				row[header[j]] = j < lines[i].Count ? lines[i][j] : string.Empty;
			}
			result.Add(row);
		}
		return result;
	}

	static List<List<string>> Split(string text)
	{
		List<List<string>> lines = new List<List<string>>();
		List<string> cells = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool quoted = false, any = false;

		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"')
					cell.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"')
					cell.Append(text[++i]);
				else
					quoted = false;
			}
			else if (c == '"')
			{
				quoted = any = true;
			}
			else if (c == ',')
			{
				cells.Add(cell.ToString());
				cell.Length = 0;
				any = true;
			}
			else if (c == '\n' || c == '\r')
			{
				if (any || cell.Length > 0)
				{
					cells.Add(cell.ToString());
					lines.Add(cells);
				}
				cells = new List<string>();
				cell.Length = 0;
				any = false;
			}
			else
			{
				cell.Append(c);
			}
		}
		if (any || cell.Length > 0)
		{
			cells.Add(cell.ToString());
			lines.Add(cells);
		}
		return lines;
	}
}
