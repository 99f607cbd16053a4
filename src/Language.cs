using System.Collections.Generic;
using System.IO;

namespace Game
{
	/// <summary>
	/// One language's texts, read from the plain file "name.lang" beside the program. Each line
	/// is "key = text"; the text starts after "= " and runs to the end of the line, spaces
	/// included. Lines starting with # and blank lines are skipped. "{0}", "{1}" … take the
	/// arguments, and "<br/>" stays in the text as the line break the drawing code splits on.
	/// </summary>
	class Language
	{
		/// <summary>
		/// The database screen shows 14 lines a page (DatabaseRenderer's fade mask is 59 by 14).
		/// </summary>
		public const int DATABASE_LINES = 14;

		public string name;
		public string[,] database;
		public string[,] pirateDatabase;
		private Dictionary<string, string> texts = new Dictionary<string, string>();

		public Language(string name)
		{
			this.name = name;

			foreach (string line in File.ReadAllLines(Path.Combine(global::System.AppContext.BaseDirectory, name + ".lang")))
			{
				int equals = line.IndexOf('=');

				// Blank lines hold no "=", so this skips them along with the comments.
				if (line.StartsWith("#") || equals < 0)
				{
					continue;
				}

				string text = line.Substring(equals + 1);

				if (text.StartsWith(" "))
				{
					text = text.Substring(1);
				}

				texts[line.Substring(0, equals).Trim()] = text;
			}

			database = BuildDatabase("database");
			pirateDatabase = BuildDatabase("pirateDatabase");
		}

		/// <summary>
		/// With no arguments the text comes back unchanged, so placeholders such as {amount} stay
		/// for the caller to fill. A missing key shows as the key itself.
		/// </summary>
		public string GetText(string key, params object[] args)
		{
			string text;

			if (!texts.TryGetValue(key, out text))
			{
				return key;
			}

			for (int i = 0; i < args.Length; i++)
			{
				text = text.Replace("{" + i + "}", args[i].ToString());
			}

			return text;
		}

		public string GetTileName(int id)
		{
			return GetText("tileName" + id);
		}

		public string GetTileInfo(int id)
		{
			return GetText("tileInfo" + id);
		}

		public string GetTileStatusName(byte status)
		{
			return GetText("tileStatus" + status);
		}

		public string GetCentreName(byte systemType)
		{
			return GetText("centre" + systemType);
		}

		/// <summary>
		/// Pages come from the keys prefix0, prefix1 … up to the first one missing; each page's
		/// lines are split on "<br/>" and short pages are padded with empty lines.
		/// </summary>
		private string[,] BuildDatabase(string prefix)
		{
			int pages = 0;

			while (texts.ContainsKey(prefix + pages))
			{
				pages++;
			}

			string[,] table = new string[pages, DATABASE_LINES];

			for (int page = 0; page < pages; page++)
			{
				string[] lines = texts[prefix + page].Split("<br/>");

				for (int line = 0; line < DATABASE_LINES; line++)
				{
					table[page, line] = line < lines.Length ? lines[line] : "";
				}
			}

			return table;
		}
	}
}
