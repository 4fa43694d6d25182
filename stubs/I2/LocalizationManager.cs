// Stand-in for I2 Localization's LocalizationManager (I2 Localization, not available here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		static Dictionary<string, string[]> terms;
		static List<string> languages;
		static string current = "English";

		public static string CurrentLanguage
		{
			get { return current; }
			set
			{
				int i = Find(value, true);
				if (i >= 0)
					current = languages[i];
			}
		}

		/// <summary>
		/// The Initialize argument is ignored.
		/// </summary>
		public static bool HasLanguage(string Language, bool AllowDiscartingRegion = true, bool Initialize = true)
		{
			return Find(Language, AllowDiscartingRegion) >= 0;
		}

		public static string GetTermTranslation(string Term)
		{
			Load();
			string[] row;
			int i = languages.IndexOf(current);
			if (Term != null && terms.TryGetValue(Term, out row) && i >= 0 && i < row.Length && row[i].Length > 0)
				return row[i];
			return Term ?? "";
		}

		static int Find(string language, bool discardRegion)
		{
			Load();
			int i = languages.IndexOf(language);
			if (i < 0 && discardRegion && language != null)
				i = languages.FindIndex(l => Base(l) == Base(language));
			return i;
		}

		static string Base(string language)
		{
			int i = language.IndexOf(" (", StringComparison.Ordinal);
			return i < 0 ? language : language.Substring(0, i);
		}

		/// <summary>
		/// Reads terms once, on first use, from a Terms.csv beside the running app, not from
		/// LanguageSource assets as I2 does; with no file, English is the only language and each
		/// term translates to itself.
		/// </summary>
		static void Load()
		{
			if (terms != null)
				return;
			terms = new Dictionary<string, string[]>();
			string path = Path.Combine(AppContext.BaseDirectory, "Terms.csv");
			List<List<string>> rows = File.Exists(path) ? Parse(File.ReadAllText(path)) : new List<List<string>>();
			languages = rows.Count > 0 ? rows[0].Skip(1).ToList() : new List<string> { "English" };
			foreach (List<string> row in rows.Skip(1))
				if (row[0].Length > 0)
					terms[row[0]] = row.Skip(1).ToArray();
		}

		static List<List<string>> Parse(string text)
		{
			var rows = new List<List<string>>();
			var row = new List<string>();
			var cell = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (quoted)
				{
					if (c != '"')
						cell.Append(c);
					else if (i + 1 < text.Length && text[i + 1] == '"')
						cell.Append(text[i++]);
					else
						quoted = false;
				}
				else if (c == '"')
					quoted = true;
				else if (c == ',' || c == '\n')
				{
					row.Add(cell.ToString());
					cell.Clear();
					if (c == '\n')
					{
						rows.Add(row);
						row = new List<string>();
					}
				}
				else if (c != '\r')
					cell.Append(c);
			}
			if (cell.Length > 0 || row.Count > 0)
			{
				row.Add(cell.ToString());
				rows.Add(row);
			}
			return rows;
		}
	}
}
