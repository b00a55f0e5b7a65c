// Stand-in for NGUI's ByteReader: reads a text file's lines, and `key = value` tables.
using System.Collections.Generic;
using UnityEngine;

public class ByteReader
{
	string[] mLines;
	int mIndex = 0;

	public ByteReader(TextAsset asset)
	{
		Split((asset != null) ? asset.text : "");
	}

	void Split(string text)
	{
		if (text == null) text = "";
		// A byte order mark left by the decoder is not part of the first key.
		if (text.Length > 0 && text[0] == '\uFEFF') text = text.Substring(1);
		mLines = text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
	}

	public bool canRead { get { return mLines != null && mIndex < mLines.Length; } }

	/// <summary>The next line, or null at the end.</summary>
	public string ReadLine()
	{
		if (!canRead) return null;
		return mLines[mIndex++];
	}

	/// <summary>
	/// Reads the remaining `key = value` lines into a table. Blank lines, lines starting with "//"
	/// and lines without '=' are skipped; key and value are trimmed; the value is everything after
	/// the first '='; "\n" in a value becomes a line break. A later key replaces an earlier one.
	/// </summary>
	public Dictionary<string, string> ReadDictionary()
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		while (canRead)
		{
			string line = ReadLine().Trim();
			if (line.Length == 0 || line.StartsWith("//")) continue;
			int eq = line.IndexOf('=');
			if (eq < 0) continue;
			string key = line.Substring(0, eq).Trim();
			if (key.Length == 0) continue;
			string val = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
			dict[key] = val;
		}
		return dict;
	}
}
