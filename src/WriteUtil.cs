using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace Game
{
	/// <summary>
	/// Writes the save files and the config into ProgramState.saveFolder. A save holds the
	/// system lines (each followed by its entity lines), the ship, sign and transmission lines,
	/// then a "player:plain" or "player:obfuscated" line and the player part: key=value lines,
	/// or those lines base64-encoded on one line when obfuscated.
	/// </summary>
	static class WriteUtil
	{
		/// <summary>
		/// The GameState fields a saved game brings back, written as name=value. Arrays are
		/// written comma-separated, row by row. The captain's log and the ship and sign slot
		/// counts are written beside them under their own keys.
		/// </summary>
		public static readonly string[] PLAYER_FIELDS =
		{
			"inSystem", "inEntity", "targetEntity", "zoom", "perspective", "room", "cosmosPosX", "cosmosPosZ", "systemPosX", "systemPosZ", "bodyPosX", "bodyPosZ",
			"player3dX", "player3dZ", "player3dDirection", "flipSide", "shipDirection", "shields", "dampeners", "parkingOrbit",
			"inventory", "crew", "crewFrames", "addons", "shipComponents", "collectibles", "chits", "bankChits", "petroop", "maxPetroop", "fine", "convertFuelToPetroop",
			"storyPoint", "doggos", "engineColour", "lintorianSystem", "beeboopSystem", "grogSystem", "wormholeTargetSystem", "hasFoundSanctuary",
			"bounties", "headline", "cosmosClock", "systemCount", "shipCount", "signCount", "visitedSystems", "rockBlasterHighScore"
		};

		/// <summary>
		/// Both start as unstarted tasks, because the menu reads their Status before it renews them.
		/// </summary>
		public static Task saveThread = GetNewSaveThread();
		public static Task generationThread = new Task(() => CosmosGenerator.Start());

		public static Task GetNewSaveThread()
		{
			return new Task(() => SaveCosmos());
		}

		/// <summary>
		/// Writes the whole current cosmos to the save file named after GameState.cosmosName.
		/// </summary>
		public static void SaveCosmos()
		{
			Directory.CreateDirectory(ProgramState.saveFolder);

			using (StreamWriter writer = new StreamWriter(ReadUtil.GetCosmosPath(GameState.cosmosName)))
			{
				for (int i = 0; i < GameState.systems.Length; i++)
				{
					if (GameState.systems[i] != null) { writer.Write(GameState.systems[i].Serialise()); }
				}

				for (int i = 0; i < GameState.ships.Length; i++)
				{
					if (GameState.ships[i] != null) { writer.Write(GameState.ships[i].Serialise() + "\n"); }
				}

				for (int i = 0; i < GameState.signs.Length; i++)
				{
					if (GameState.signs[i] != null) { writer.Write(GameState.signs[i].Serialise() + "\n"); }
				}

				for (int i = 0; GameState.transmissions != null && i < GameState.transmissions.Count; i++)
				{
					writer.Write("transmission:" + GameState.transmissions[i] + "\n");
				}

				string player = "shipSlots=" + GameState.ships.Length + "\nsignSlots=" + GameState.signs.Length + "\n";

				foreach (string field in PLAYER_FIELDS)
				{
					player += field + "=" + ToText(typeof(GameState).GetField(field).GetValue(null)) + "\n";
				}

				for (int i = 0; i < GameState.captainsLog.Length; i++)
				{
					if (GameState.captainsLog[i] != null) { player += "captainsLog=" + i + "," + GameState.captainsLog[i] + "\n"; }
				}

				if (ProgramState.obfuscatePlayerData)
				{
					writer.Write("player:obfuscated\n" + Convert.ToBase64String(Encoding.UTF8.GetBytes(player)) + "\n");
				}
				else
				{
					writer.Write("player:plain\n" + player);
				}
			}
		}

		/// <summary>
		/// Booleans as true/false, arrays and lists comma-separated (a 2D array row by row), and
		/// a null text as an empty one.
		/// </summary>
		private static string ToText(object value)
		{
			if (value is bool)
			{
				return (bool)value ? "true" : "false";
			}

			if (value is IEnumerable && !(value is string))
			{
				string text = "", separator = "";

				foreach (object element in (IEnumerable)value)
				{
					text += separator + ToText(element);
					separator = ",";
				}

				return text;
			}

			return value == null ? "" : value.ToString();
		}

		/// <summary>
		/// Writes the options as key=value lines under the option keys, the language by name.
		/// </summary>
		public static void SaveConfig()
		{
			Directory.CreateDirectory(ProgramState.saveFolder);
			File.WriteAllText(Path.Combine(ProgramState.saveFolder, ReadUtil.CONFIG_FILE),
				"language=" + ProgramState.availableLanguages[ProgramState.languageSelector] + "\n" +
				"autosave=" + ProgramState.autosaveInterval + "\n" +
				"obfuscateSave=" + ToText(ProgramState.obfuscatePlayerData) + "\n" +
				"transitionCinematicsMode=" + ProgramState.transitionCinematicsMode + "\n" +
				"uiAnimation=" + ToText(ProgramState.uiAnimation) + "\n" +
				"drawBackgroundEntities=" + ToText(ProgramState.drawBackgroundEntities) + "\n" +
				"interfaceBeep=" + ToText(ProgramState.beeperOn) + "\n" +
				"linuxWindowRefresh=" + ToText(ProgramState.refreshLinuxTerminalOnDraw) + "\n" +
				"musicMode=" + ProgramState.musicMode + "\n" +
				"neutralInterfaceColour=" + ProgramState.neutralInterfaceColour + "\n" +
				"actionInterfaceColour=" + ProgramState.actionInterfaceColour + "\n" +
				"highlightCharacterMode=" + ToText(ProgramState.highlightCharacterMode) + "\n");
		}

		public static void DeleteCosmos(string prettyName)
		{
			File.Delete(ReadUtil.GetCosmosPath(prettyName));
		}
	}
}
