using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace Game
{
	/// <summary>
	/// Reads the save files and the config that WriteUtil writes into ProgramState.saveFolder.
	/// Each cosmos is one file, its name followed by COSMOS_EXTENSION.
	/// </summary>
	static class ReadUtil
	{
		public const string COSMOS_EXTENSION = ".cosmos";
		public const string CONFIG_FILE = "config.txt";

		public static string GetCosmosPath(string prettyName)
		{
			return Path.Combine(ProgramState.saveFolder, prettyName + COSMOS_EXTENSION);
		}

		/// <summary>
		/// The save files in the save folder; none when the folder does not exist yet.
		/// </summary>
		public static FileInfo[] GetCosmoses()
		{
			DirectoryInfo folder = new DirectoryInfo(ProgramState.saveFolder);
			return folder.Exists ? folder.GetFiles("*" + COSMOS_EXTENSION) : new FileInfo[0];
		}

		public static CosmosInfo GetCosmosInfo(string fullPath, string fileName)
		{
			return new CosmosInfo(Path.GetFileNameWithoutExtension(fileName), File.GetLastWriteTime(fullPath));
		}

		/// <summary>
		/// Quicksorts a[lo..hi] in place, newest save first, and returns the array.
		/// </summary>
		public static CosmosInfo[] SortCosmosInfos(CosmosInfo[] a, int lo, int hi)
		{
			if (lo < hi)
			{
				CosmosInfo pivot = a[hi];
				int i = lo;

				for (int j = lo; j < hi; j++)
				{
					if (a[j].LastWriteTime > pivot.LastWriteTime)
					{
						CosmosInfo swap = a[i];
						a[i] = a[j];
						a[j] = swap;
						i++;
					}
				}

				a[hi] = a[i];
				a[i] = pivot;
				SortCosmosInfos(a, lo, i - 1);
				SortCosmosInfos(a, i + 1, hi);
			}

			return a;
		}

		/// <summary>
		/// Reads the named cosmos into GameState. The systems, ships, signs and transmissions are
		/// replaced only once the whole file has been read, so a file that can't be read returns
		/// false with them untouched (player fields read before the fault keep their new values).
		/// </summary>
		public static bool LoadCosmos(string prettyName)
		{
			try
			{
				string[] lines = File.ReadAllLines(GetCosmosPath(prettyName));
				List<System> systems = new List<System>();
				List<Ship> ships = new List<Ship>();
				List<Sign> signs = new List<Sign>();
				List<Transmission> transmissions = new List<Transmission>();
				int entityIndex = 0;
				int line = 0;

				// The lines up to "player:" are tagged; entity lines fill the last system in order.
				// A file with no "player:" line runs past its end here, so it can't be read.
				for (; !lines[line].StartsWith("player:"); line++)
				{
					int colon = lines[line].IndexOf(':');
					string data = lines[line].Substring(colon + 1);

					switch (lines[line].Substring(0, colon))
					{
						case "system": systems.Add(new System(data)); entityIndex = 0; break;
						case "entity": systems[systems.Count - 1].entities[entityIndex++] = new Entity(data); break;
						case "ship": ships.Add(new Ship(data)); break;
						case "sign": signs.Add(new Sign(data)); break;
						case "transmission": transmissions.Add(new Transmission(data)); break;
					}
				}

				bool obfuscated = lines[line] == "player:obfuscated";
				string[] player = obfuscated ? Encoding.UTF8.GetString(Convert.FromBase64String(lines[line + 1])).Split('\n') : lines[(line + 1)..];
				Ship[] shipSlots = null;
				Sign[] signSlots = null;
				// Nothing of a cosmos played before (a self-destruct countdown, fuel conversion…)
				// carries over into this one.
				GameUtil.ResetPlayer();
				GameState.captainsLog = new string[ProgramState.MAX_CAPTAINS_LOG_LINES];

				foreach (string entry in player)
				{
					int equals = entry.IndexOf('=');

					if (equals < 0)
					{
						continue;
					}

					string key = entry.Substring(0, equals);
					string value = entry.Substring(equals + 1);

					switch (key)
					{
						case "shipSlots": shipSlots = new Ship[int.Parse(value)]; break;
						case "signSlots": signSlots = new Sign[int.Parse(value)]; break;
						case "captainsLog": GameState.captainsLog[int.Parse(value.Substring(0, value.IndexOf(',')))] = value.Substring(value.IndexOf(',') + 1); break;
						default: SetField(typeof(GameState).GetField(key), value); break;
					}
				}

				ships.CopyTo(shipSlots);
				signs.CopyTo(signSlots);
				GameState.systems = systems.ToArray();
				GameState.ships = shipSlots;
				GameState.signs = signSlots;
				GameState.transmissions = transmissions;
				GameState.cosmosName = prettyName;
				GameState.playerDataObfuscated = obfuscated;
				// The ships in the player's system come from this cosmos, not the one before.
				GameUtil.UpdateSystemShips();
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// The reverse of WriteUtil's values: arrays are filled in place, row by row, and an empty
		/// text reads back as null.
		/// </summary>
		private static void SetField(FieldInfo field, string value)
		{
			object current = field.GetValue(null);

			if (field.FieldType == typeof(bool))
			{
				field.SetValue(null, ProgramUtil.ParseBool(value));
			}
			else if (field.FieldType == typeof(string))
			{
				field.SetValue(null, value.Length == 0 ? null : value);
			}
			else if (current is Array)
			{
				Array array = (Array)current;
				string[] data = value.Split(',');
				Type type = field.FieldType.GetElementType();
				int columns = array.Rank == 2 ? array.GetLength(1) : 1;

				for (int i = 0; i < data.Length; i++)
				{
					object element = type == typeof(bool) ? ProgramUtil.ParseBool(data[i]) : Convert.ChangeType(data[i], type);

					if (array.Rank == 2) { array.SetValue(element, i / columns, i % columns); }
					else { array.SetValue(element, i); }
				}
			}
			else if (current is List<int>)
			{
				List<int> list = (List<int>)current;
				list.Clear();

				foreach (string number in value.Split(',', StringSplitOptions.RemoveEmptyEntries))
				{
					list.Add(int.Parse(number));
				}
			}
			else
			{
				field.SetValue(null, Convert.ChangeType(value, field.FieldType));
			}
		}

		/// <summary>
		/// Reads the config, when there is one, into the options. The language is stored by name
		/// and switched to when it is among ProgramState.availableLanguages.
		/// </summary>
		public static void LoadConfig()
		{
			string path = Path.Combine(ProgramState.saveFolder, CONFIG_FILE);

			if (!File.Exists(path))
			{
				return;
			}

			foreach (string line in File.ReadAllLines(path))
			{
				int equals = line.IndexOf('=');

				if (equals < 0)
				{
					continue;
				}

				string value = line.Substring(equals + 1);

				switch (line.Substring(0, equals))
				{
					case "language":
						int index = ProgramState.availableLanguages.IndexOf(value);
						if (index >= 0)
						{
							ProgramState.languageSelector = (byte)index;
							InitialisationUtil.SwitchLanguage(value);
						}
						break;
					case "autosave": ProgramState.autosaveInterval = long.Parse(value); break;
					case "obfuscateSave": ProgramState.obfuscatePlayerData = ProgramUtil.ParseBool(value); break;
					case "transitionCinematicsMode": ProgramState.transitionCinematicsMode = byte.Parse(value); break;
					case "uiAnimation": ProgramState.uiAnimation = ProgramUtil.ParseBool(value); break;
					case "drawBackgroundEntities": ProgramState.drawBackgroundEntities = ProgramUtil.ParseBool(value); break;
					case "interfaceBeep": ProgramState.beeperOn = ProgramUtil.ParseBool(value); break;
					case "linuxWindowRefresh": ProgramState.refreshLinuxTerminalOnDraw = ProgramUtil.ParseBool(value); break;
					case "musicMode": ProgramState.musicMode = byte.Parse(value); break;
					case "neutralInterfaceColour": ProgramState.neutralInterfaceColour = Enum.Parse<ConsoleColor>(value); break;
					case "actionInterfaceColour": ProgramState.actionInterfaceColour = Enum.Parse<ConsoleColor>(value); break;
					case "highlightCharacterMode": ProgramState.highlightCharacterMode = ProgramUtil.ParseBool(value); break;
				}
			}
		}
	}
}
