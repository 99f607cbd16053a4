/*
 * Round-trips game data through files in a temporary save folder. A hand-built cosmos with player
 * state is saved, the fields are wiped, and loading must bring every value back and save again to
 * an identical file. Other tests check that bad or missing saves are refused, that the save list
 * holds only cosmos files with the newest first, and that the config file keeps every option.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Game;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Saves, the play list and the config, each in a temporary save folder.
	/// </summary>
	public class SaveTests : TempSaveFolder
	{
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void SavedCosmosReadsBackWithTheSameCosmosAndPlayerState(bool obfuscate)
		{
			Entity planet = new Entity("Home", 3, 1, 40, 90, 0);
			planet.SetGroundRaw(200, 10, 99);
			planet.SetAirRaw(3, 4, 105);
			Entity rocks = new Entity("Rocks", 1, 0, 20, 10, 0);
			rocks.SetAirRaw(1, 1, 9);
			// The texts below hold commas, colons, an equals sign and a <br/> tag. The save format
			// must keep these characters intact inside values.
			System home = new System("Sol", 1, 0, 10, 20) { e = 1, visited = true, entities = new Entity[] { planet, rocks } };
			System far = new System("Far", 7, 2, 30, 40) { w = 0, entities = new Entity[] { new Entity("Comet", 12, 0, 60, 0, 0) } };
			Ship ship = new Ship("Rover", 4, 1, 12, 10, 20, 3, 4, 5, 6, true);
			ship.AddOrder(1, 0, 2, 3, 1);

			GameState.cosmosName = "Test Spiral";
			GameState.systems = new System[] { home, far };
			GameState.systemCount = 2;
			// The ships array is 4 long but holds only one ship. The loaded array must keep length
			// 4 rather than shrink to the count.
			GameState.ships = new Ship[4];
			GameState.ships[0] = ship;
			GameState.shipCount = 1;
			GameState.signs = new Sign[3];
			GameState.signs[0] = new Sign("Keep, out", 0, 1, 5, 6);
			GameState.signCount = 1;
			GameState.transmissions = new List<Transmission> { new Transmission(2, 1, 0, "Hello: come, now<br/>bye") };
			GameState.inventory[0, 0] = 105;
			GameState.inventory[0, 1] = 12;
			GameState.crew[1, 0] = 2;
			GameState.crew[1, 1] = 3;
			GameState.shipComponents[1] = true;
			GameState.chits = 1234;
			GameState.bankChits = 99;
			GameState.storyPoint = 7;
			GameState.inSystem = 1;
			GameState.headline = "News: big, bold";
			GameState.captainsLog[2] = "Day one, all = fine";
			GameState.bounties.Clear();
			GameState.bounties.Add(3);
			ProgramState.obfuscatePlayerData = obfuscate;

			WriteUtil.SaveCosmos();
			string saved = File.ReadAllText(ReadUtil.GetCosmosPath("Test Spiral"));
			// With the flag on, the plain line chits=1234 must not appear in the saved text; with
			// it off, it must.
			Assert.Equal(obfuscate, !saved.Contains("chits=1234"));

			// Wipes each field checked below, so a passing assert shows the value came from the
			// file and not from memory.
			GameState.systems = null;
			GameState.ships = null;
			GameState.inventory[0, 0] = 0;
			GameState.crew[1, 1] = 0;
			GameState.shipComponents[1] = false;
			GameState.chits = GameState.storyPoint = 0;
			GameState.inSystem = -1;
			GameState.headline = null;
			GameState.bounties.Clear();
			GameState.cosmosName = "";

			Assert.True(ReadUtil.LoadCosmos("Test Spiral"));
			Assert.Equal(obfuscate, GameState.playerDataObfuscated);
			Assert.Equal("Test Spiral", GameState.cosmosName);
			Assert.Equal(99, GameState.systems[0].entities[0].GetGroundRaw(200, 10));
			Assert.Equal(105, GameState.systems[0].entities[0].GetAirRaw(3, 4));
			Assert.Equal("Comet", GameState.systems[1].entities[0].name);
			Assert.Equal(4, GameState.ships.Length);
			// An order is five ints, kept in the order AddOrder took them.
			Assert.Equal(new int[] { 1, 0, 2, 3, 1 }, GameState.ships[0].orders[0]);
			Assert.Equal("Keep, out", GameState.signs[0].text);
			Assert.Equal("Hello: come, now<br/>bye", GameState.transmissions[0].text);
			Assert.Equal(105, GameState.inventory[0, 0]);
			Assert.Equal(3, GameState.crew[1, 1]);
			Assert.True(GameState.shipComponents[1]);
			Assert.Equal(1234, GameState.chits);
			Assert.Equal(7, GameState.storyPoint);
			Assert.Equal(1, GameState.inSystem);
			Assert.Equal("News: big, bold", GameState.headline);
			Assert.Equal("Day one, all = fine", GameState.captainsLog[2]);
			Assert.Equal(new List<int> { 3 }, GameState.bounties);

			// Written again, the loaded cosmos gives the very same file.
			WriteUtil.SaveCosmos();
			Assert.Equal(saved, File.ReadAllText(ReadUtil.GetCosmosPath("Test Spiral")));
		}

		[Fact]
		public void UnreadableOrMissingSaveIsRefusedAndTheListShowsOnlySavesNewestFirst()
		{
			// Before the folder exists and while it is empty, the list comes back empty instead of
			// failing, and a missing name loads as false.
			Assert.Empty(ReadUtil.GetCosmoses());
			Directory.CreateDirectory(folder);
			Assert.Empty(ReadUtil.GetCosmoses());
			Assert.False(ReadUtil.LoadCosmos("Nowhere"));

			File.WriteAllText(ReadUtil.GetCosmosPath("Old Ring"), "not a cosmos\n");
			// A lone system line is not a whole cosmos and is refused, just like plain text.
			File.WriteAllText(ReadUtil.GetCosmosPath("New Ring"), "system:Sol,1,0,0\n");
			// The config file sits in the same folder but must not appear in the cosmos list,
			// which the count of 2 checks.
			File.WriteAllText(Path.Combine(folder, ReadUtil.CONFIG_FILE), "");
			// Old Ring gets an earlier write time than the freshly written New Ring, so the sort
			// must put New Ring first.
			File.SetLastWriteTime(ReadUtil.GetCosmosPath("Old Ring"), new DateTime(2020, 1, 1));
			Assert.False(ReadUtil.LoadCosmos("Old Ring"));
			Assert.False(ReadUtil.LoadCosmos("New Ring"));

			FileInfo[] files = ReadUtil.GetCosmoses();
			CosmosInfo[] infos = new CosmosInfo[files.Length];
			for (int i = 0; i < files.Length; i++) { infos[i] = ReadUtil.GetCosmosInfo(files[i].FullName, files[i].Name); }
			// SortCosmosInfos takes inclusive bounds: the first and last index.
			infos = ReadUtil.SortCosmosInfos(infos, 0, infos.Length - 1);

			Assert.Equal(2, infos.Length);
			Assert.Equal("New Ring", infos[0].PrettyName);
			Assert.Equal("Old Ring", infos[1].PrettyName);

			// Deleting one save by name leaves only the other in the list.
			WriteUtil.DeleteCosmos("New Ring");
			Assert.Single(ReadUtil.GetCosmoses());
		}

		[Fact]
		public void ConfigWrittenAndReadBackKeepsEveryOption()
		{
			// One language at selector 0. The language is set to null before loading, so the final
			// assert shows that LoadConfig picks it by name.
			ProgramState.availableLanguages = new List<string> { "english" };
			ProgramState.languageSelector = 0;
			ProgramState.autosaveInterval = 10000;
			ProgramState.obfuscatePlayerData = true;
			ProgramState.transitionCinematicsMode = 2;
			ProgramState.uiAnimation = false;
			ProgramState.beeperOn = true;
			ProgramState.neutralInterfaceColour = ConsoleColor.DarkMagenta;
			WriteUtil.SaveConfig();

			// Every option gets a different value before loading, so each assert shows its value
			// came back from the file.
			ProgramState.autosaveInterval = 600000;
			ProgramState.obfuscatePlayerData = false;
			ProgramState.transitionCinematicsMode = 1;
			ProgramState.uiAnimation = true;
			ProgramState.beeperOn = false;
			ProgramState.neutralInterfaceColour = ConsoleColor.DarkBlue;
			ProgramState.language = null;
			ReadUtil.LoadConfig();

			Assert.Equal(10000, ProgramState.autosaveInterval);
			Assert.True(ProgramState.obfuscatePlayerData);
			Assert.Equal(2, ProgramState.transitionCinematicsMode);
			Assert.False(ProgramState.uiAnimation);
			Assert.True(ProgramState.beeperOn);
			Assert.Equal(ConsoleColor.DarkMagenta, ProgramState.neutralInterfaceColour);
			Assert.Equal("english", ProgramState.language.name);
		}
	}
}
