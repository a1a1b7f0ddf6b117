/*
 * Text lookup from the tab-separated Resources table "Localization", one line per key and one cell
 * per language. LoadLocalizationKeys must run before GetLocalizedText, which picks the cell for
 * Save.Locale, falls back to the English cell and returns the key itself when the key is unknown.
 * The class also maps the system language to a locale, wraps text into lines and writes numbers
 * with spaced digit groups.
 */
using System.Collections.Generic;
using System.Globalization;
using Assets.Scripts;
using UnityEngine;

public class Localization
{
	private const string TableName = "Localization";
	private const string GroupSeparator = " ";
	private const string NonBreakingGroupSeparator = "\u00A0"; // keeps a number whole in texts that AddLineBreaks splits

	public enum Languages
	{
		en,
		ru,
		de,
		fr,
		es,
		pt
	}

	// key -> its row: key, then a cell per language in the order of Languages
	private static Dictionary<string, string[]> _rows;

	public static void LoadLocalizationKeys()
	{
		_rows = new Dictionary<string, string[]>();
		foreach (string line in (Resources.Load(TableName) as TextAsset).text.Split('\n'))
		{
			string[] cells = line.TrimEnd('\r').Split('\t');
			// Lines with an empty first cell, such as blank lines, are skipped; a key repeated
			// later replaces the earlier row.
			if (cells[0].Length > 0)
			{
				_rows[cells[0]] = cells;
			}
		}
	}

	public static string GetLocalizedText(string key)
	{
		string[] cells;
		if (!_rows.TryGetValue(key, out cells))
		{
			return key;
		}
		// Save.Locale is a Languages value, and + 1 skips the key column; a missing or empty cell
		// falls back to English.
		int column = Save.Locale + 1;
		if (column < cells.Length && cells[column].Length > 0)
		{
			return cells[column];
		}
		return cells[(int)Languages.en + 1];
	}

	public static Languages GetCurrentLocale()
	{
		switch (Application.systemLanguage)
		{
			case SystemLanguage.Russian:
				return Languages.ru;
			case SystemLanguage.German:
				return Languages.de;
			case SystemLanguage.French:
				return Languages.fr;
			case SystemLanguage.Spanish:
				return Languages.es;
			case SystemLanguage.Portuguese:
				return Languages.pt;
			default:
				return Languages.en;
		}
	}

	public static string AddLineBreaks(string text, int maxLineLength)
	{
		List<string> lines = new List<string>();
		foreach (string paragraph in text.Split('\n'))
		{
			string line = null;
			foreach (string word in paragraph.Split(' '))
			{
				// A word longer than maxLineLength still stays whole, on a line of its own: "a bb
				// ccc" at 4 gives "a bb" and "ccc".
				if (line == null)
				{
					line = word;
				}
				else if (line.Length + 1 + word.Length <= maxLineLength)
				{
					line += " " + word;
				}
				else
				{
					lines.Add(line);
					line = word;
				}
			}
			lines.Add(line);
		}
		return string.Join("\n", lines.ToArray());
	}

	public static string GetSeparatedNumber(int number, bool insideText = false)
	{
		return GetSeparatedNumberLong(number, insideText);
	}

	// insideText: the number goes into a text that AddLineBreaks splits, so its groups must not part
	public static string GetSeparatedNumberLong(long number, bool insideText = false)
	{
		// 1234567 becomes "1 234 567", and -1234 becomes "-1 234", with no-break spaces instead
		// when insideText.
		return number.ToString("#,0", CultureInfo.InvariantCulture).Replace(",", insideText ? NonBreakingGroupSeparator : GroupSeparator);
	}
}
