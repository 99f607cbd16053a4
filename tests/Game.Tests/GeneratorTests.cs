/*
 * Generates a cosmos once per species choice and walks every system and entity. It checks the
 * map's links, the special places and bodies, where the trophies lie, and that the generated file
 * exists and loads back. The constructor only sets the language. Each case sets doggos, resets the
 * player and names the cosmos before CosmosGenerator.Start, which fills GameState.systems and
 * writes the save.
 */
using System;
using System.IO;
using Game;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// A generated cosmos, in a temporary save folder, and the rules the jobs rest on.
	/// </summary>
	public class GeneratorTests : TempSaveFolder
	{
		public GeneratorTests()
		{
			ProgramState.language = new Language("english");
		}

		[Theory]
		[InlineData(false, "Cattus Prime", 1)]
		[InlineData(true, "Doggus Prime", 7)]
		public void GeneratedCosmosHoldsEverythingTheGameLooksFor(bool doggos, string homePlanet, int species)
		{
			GameState.doggos = doggos;
			GameUtil.ResetPlayer();
			GameState.cosmosReadout = null;
			GameState.cosmosName = "Test Cluster";
			CosmosGenerator.Start();

			System[] systems = GameState.systems;
			int wormholes = 0, piratePorts = 0, sanctuaries = 0;
			// One flag per collectible, indexed by tile id minus 240.
			bool[] trophies = new bool[Collectible.SIZE];

			for (int i = 0; i < GameState.systemCount; i++)
			{
				System system = systems[i];
				// A link one way is the opposite link back.
				if (system.n != -1) { Assert.Equal(i, systems[system.n].s); }
				if (system.s != -1) { Assert.Equal(i, systems[system.s].n); }
				if (system.e != -1) { Assert.Equal(i, systems[system.e].w); }
				if (system.w != -1) { Assert.Equal(i, systems[system.w].e); }
				if (system.type == Constant.SYSTEM_WORMHOLE) { wormholes++; }

				foreach (Entity entity in system.entities)
				{
					if (GameUtil.IsEntityPiratePort(system, entity)) { piratePorts++; }
					// The sanctuary is told apart by tile 211 at (32, 16) and tile 206 at (32, 8)
					// on a body in an ancient system; exactly one is expected.
					if (entity.GetAir(32, 16) == 211 && entity.GetAir(32, 8) == 206 && system.type == Constant.SYSTEM_TYPE_ANCIENT) { sanctuaries++; }
					// Moons, planets and comets are ground all over; stations land the player on ground.
					if (entity.CanFlip()) { Assert.NotEqual(0, entity.GetGroundRaw(entity.GetWidth() - 1, entity.GetEditableDepth() - 1)); }
					if (entity.type == 7) { Assert.NotEqual(0, entity.GetGroundRaw(32, 16)); }
					// The trophies lie on bodies to be beamed up (253 is given aboard).
					for (int x = 0; x < entity.GetWidth(); x++)
					{
						for (int z = 0; z < entity.GetEditableDepth(); z++)
						{
							// Tile 241, say, marks trophy 1 as found.
							if (entity.GetAirRaw(x, z) >= 240) { trophies[entity.GetAirRaw(x, z) - 240] = true; }
						}
					}
				}
			}

			// Every trophy must be somewhere in the cosmos except 253's, index 13.
			for (int i = 0; i < Collectible.SIZE; i++) { Assert.Equal(i != 253 - 240, trophies[i]); }

			Assert.Equal(homePlanet, systems[Constant.HOME_SYSTEM].entities[Constant.HOME_ENTITY].name);
			// The first crew member's species is 1 for cats and 7 for dogs.
			Assert.Equal(species, GameState.crew[0, 0]);
			Assert.Equal("Lintor Prime", systems[GameState.lintorianSystem].entities[0].name);
			Assert.Equal("Beep bop", systems[GameState.beeboopSystem].entities[0].name);
			Entity grogA = systems[GameState.grogSystem].entities[0];
			Entity grogB = systems[GameState.grogSystem].entities[1];
			Assert.Equal("Grog α", grogA.name);
			Assert.Equal(216, grogA.GetAirRaw(23, 24));
			Assert.Equal("Grog ß", grogB.name);
			Assert.Equal(216, grogB.GetAirRaw(56, 24));
			Assert.True(wormholes >= 2);
			Assert.True(piratePorts >= 1);
			Assert.Equal(1, sanctuaries);
			Assert.True(File.Exists(ReadUtil.GetCosmosPath("Test Cluster")));
			// LoadCosmos reports success reading the file back.
			Assert.True(ReadUtil.LoadCosmos("Test Cluster"));
		}
	}
}
