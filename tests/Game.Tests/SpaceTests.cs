/*
 * Plays the cosmos map and the system view on a freshly generated cosmos with the shared
 * Program.input and beeper. At places the ship on a system with nothing in transit, Key runs one
 * tick with one key, and Until keeps ticking with short sleeps until travel ends, so jumps and
 * landings are checked at their end. Further tests call GameUtil and ParticleUtil directly to
 * check link directions, orbit sizes, wormhole targets and the particle rings.
 */
using System;
using System.Threading;
using Game;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The cosmos map and the system view (jobs 17-22) on a generated cosmos, driven with keys,
	/// and the rules they rest on.
	/// </summary>
	public class SpaceTests : TempSaveFolder
	{
		private readonly Input input;
		private readonly CosmosProcessor cosmos;
		private readonly SystemProcessor systemView;

		public SpaceTests()
		{
			Program.Initialise();
			GameState.doggos = false;
			GameUtil.ResetPlayer();
			GameState.cosmosName = "T";
			CosmosGenerator.Start();
			input = Program.input;
			Sdars.input = input;
			Sdars.Reset();
			GameState.perspective = Perspective.Playing;
			ProgramState.transitionStage = 0;
			// The warp drive steps the ship every 10 ms, so travel ends quickly.
			AttributeUtil.Add(GameState.addons, ShipComponent.WarpDrive);
			// Both processors share one input, so Key can drive either one.
			cosmos = new CosmosProcessor(input, Program.beeper);
			systemView = new SystemProcessor(input, Program.beeper);
		}

		private void Key(ConsoleKey key, char character, Action process)
		{
			input.Feed((int)key, character);
			process();
			input.Reset();
		}

		/// <summary>
		/// Runs up to 400 ticks 11 ms apart, just over the warp drive's 10 ms step, which is about
		/// 4.4 s of sleep at most. The closing Assert fails the test if the condition still does
		/// not hold.
		/// </summary>
		private static void Until(Func<bool> done, Action process)
		{
			for (int i = 0; i < 400 && !done(); i++)
			{
				Thread.Sleep(11);
				process();
			}
			Assert.True(done());
		}

		private static int At(System system)
		{
			// Zoom 1 is the cosmos map. The ship sits on the system, and systemAvailable marks it
			// as arrived rather than in transit. Returns the system's index, or -1 if the system
			// is not in the array.
			GameState.zoom = 1;
			GameState.inSystem = Array.IndexOf(GameState.systems, system);
			GameState.cosmosPosX = system.x;
			GameState.cosmosPosZ = system.z;
			GameState.systemAvailable = true;
			return GameState.inSystem;
		}

		private static System Wormhole()
		{
			// The first wormhole in the list, or null if there is none.
			return Array.Find(GameState.systems, s => s.type == Constant.SYSTEM_WORMHOLE);
		}

		[Fact]
		public void HyperjumpSpendsPetroopAndTheShipTravelsAlongTheLink()
		{
			At(GameState.systems[Constant.HOME_SYSTEM]);
			// The home corner has no link up: an error, no fuel spent.
			Key(ConsoleKey.W, 'w', cosmos.Process);
			Assert.Equal(10, GameState.petroop);

			// D jumps east at once: inSystem becomes 1 and one unit of petroop is spent, 10 to 9,
			// while systemAvailable stays false during travel.
			Key(ConsoleKey.D, 'd', cosmos.Process);
			System east = GameState.systems[1];
			Assert.Equal(1, GameState.inSystem);
			Assert.Equal(9, GameState.petroop);
			Assert.False(GameState.systemAvailable);
			Until(() => GameState.cosmosPosX != GameState.systems[0].x, cosmos.Process);
			new CosmosRenderer().Draw(1f);
			// Mid-flight, the ship is drawn at the screen centre as an arrow pointing east.
			Assert.Equal('→', StartTests.Row(ProgramState.midScreenY)[ProgramState.midScreenX]);
			Until(() => GameState.systemAvailable, cosmos.Process);
			Assert.Equal(east.x, GameState.cosmosPosX);
			Assert.Equal(east.z, GameState.cosmosPosZ);

			// With 2 petroop left, a jump shows lowPetroop. At 0 the jump is refused and inSystem
			// stays.
			GameState.petroop = 2;
			Key(ConsoleKey.S, 's', cosmos.Process);
			Assert.Equal(ProgramState.language.GetText("lowPetroop"), ProgramState.message);
			GameState.petroop = 0;
			At(GameState.systems[GameState.inSystem]);
			int before = GameState.inSystem;
			Key(ConsoleKey.S, 's', cosmos.Process);
			Assert.Equal(before, GameState.inSystem);
			Assert.Equal(ProgramState.language.GetText("petroopEmpty"), ProgramState.message);
		}

		[Fact]
		public void EnteringASystemZoomsInAndTheNeighboursGreetOnce()
		{
			System lintor = GameState.systems[GameState.lintorianSystem];
			At(lintor);
			new CosmosRenderer().Draw(1f);
			Assert.Contains(lintor.name, StartTests.Row(1));

			Key(ConsoleKey.I, 'i', cosmos.Process);
			Assert.Equal(100, GameState.seekingZoom);
			Assert.Equal(1, ProgramState.transitionStage);
			Assert.True(lintor.visited);
			Assert.Equal(2, GameState.visitedSystems);
			// The ship enters on a circle of radius 63 to 64 round the system centre.
			Assert.InRange(Math.Sqrt(GameState.systemPosX * GameState.systemPosX + GameState.systemPosZ * GameState.systemPosZ), 63, 64);
			Transmission greeting = GameUtil.GetCurrentTransmission();
			Assert.Equal(Speakers.Lintorian, greeting.frame);
			Assert.Equal(GameState.lintorianSystem, greeting.systemIndex);

			Key(ConsoleKey.I, 'i', cosmos.Process);
			Assert.Same(greeting, GameUtil.GetCurrentTransmission());
		}

		[Fact]
		public void FlagCyclesTheColoursAndTheWormholeJumpsToTheNextWormhole()
		{
			System home = GameState.systems[Constant.HOME_SYSTEM];
			At(home);
			// F steps the flag through every colour index and then wraps back to 0.
			for (int i = 1; i < Constant.FLAG_COLOURS.Length; i++)
			{
				Key(ConsoleKey.F, 'f', cosmos.Process);
				Assert.Equal(i, home.flag);
			}
			Key(ConsoleKey.F, 'f', cosmos.Process);
			Assert.Equal(0, home.flag);

			int from = At(Wormhole());
			// Without the wormhole addon, H does nothing. With it, the ship lands on another
			// wormhole system at that system's x, and the target is cleared to -1.
			Key(ConsoleKey.H, 'h', cosmos.Process);
			Assert.Equal(from, GameState.inSystem);
			AttributeUtil.Add(GameState.addons, ShipComponent.Wormhole);
			Key(ConsoleKey.H, 'h', cosmos.Process);
			Assert.NotEqual(from, GameState.inSystem);
			Assert.Equal(Constant.SYSTEM_WORMHOLE, GameUtil.GetCurrentSystem().type);
			Assert.Equal(GameUtil.GetCurrentSystem().x, GameState.cosmosPosX);
			Assert.Equal(-1, GameState.wormholeTargetSystem);
		}

		[Fact]
		public void PanningHoversFlagsAndSearchesSystems()
		{
			At(GameState.systems[Constant.HOME_SYSTEM]);
			Key(ConsoleKey.P, 'p', cosmos.Process);
			Assert.True(GameState.panningCosmos);
			System target = GameState.systems[11];
			// The pan offset points one cell left of system 11, so one Right arrow puts the hover
			// on it. F then flags the hovered system, not the current one.
			GameState.cosmosPanOffsetX = target.x - GameState.cosmosPosX - 1;
			GameState.cosmosPanOffsetZ = target.z - GameState.cosmosPosZ;
			Key(ConsoleKey.RightArrow, '\0', cosmos.Process);
			Assert.Equal(11, GameState.hoveringSystemIndex);
			Key(ConsoleKey.F, 'f', cosmos.Process);
			Assert.Equal(1, target.flag);

			// H starts a system search while panning stays on.
			Key(ConsoleKey.H, 'h', cosmos.Process);
			Assert.True(GameState.searchingForSystem && ProgramState.typing);
			// Typed letters go to the text, not to the menu's keys.
			foreach (char c in "Lip") { Key((ConsoleKey)char.ToUpper(c), c, cosmos.Process); }
			Assert.Equal("Lip", ProgramState.typedString);
			Assert.True(GameState.panningCosmos);
			new CosmosRenderer().Draw(1f);
			Assert.Contains(ProgramState.language.GetText("searchingSystem"), StartTests.Screen());
			Assert.Contains("Lip", StartTests.Row(ProgramState.midScreenY + 4));

			// With typing ended, P leaves panning and clears the hover to -1.
			ProgramState.typing = GameState.searchingForSystem = false;
			Key(ConsoleKey.P, 'p', cosmos.Process);
			Assert.False(GameState.panningCosmos);
			Assert.Equal(-1, GameState.hoveringSystemIndex);
		}

		[Fact]
		public void TargetTravelToAndFlagABody()
		{
			System home = GameState.systems[Constant.HOME_SYSTEM];
			At(home);
			// Zoom 100 is the system view. With no target, Down picks body 0, and W then wraps
			// back to the last body.
			GameState.zoom = 100;
			GameState.targetEntity = GameState.inEntity = -1;
			Key(ConsoleKey.DownArrow, '\0', systemView.Process);
			Assert.Equal(0, GameState.targetEntity);
			Key(ConsoleKey.W, 'w', systemView.Process);
			Assert.Equal(home.entities.Length - 1, GameState.targetEntity);
			Key(ConsoleKey.S, 's', systemView.Process);

			Entity planet = home.entities[0];
			// The ship is set 40 units to the right of planet 0. G heads for it, and Until waits
			// for arrival, which marks the planet visited.
			GameState.systemPosX = planet.x + 40;
			GameState.systemPosZ = planet.z;
			Key(ConsoleKey.G, 'g', systemView.Process);
			Assert.Equal(0, GameState.inEntity);
			Until(() => GameState.bodyAvailable, systemView.Process);
			Assert.True(planet.visited);
			Key(ConsoleKey.F, 'f', systemView.Process);
			Assert.Equal(1, planet.flag);

			new SystemRenderer().Draw(1f);
			Assert.Contains(ProgramState.language.GetText("system", home.name), StartTests.Row(0));
			Assert.Contains(planet.name, StartTests.Screen());
			// A corrosive planet close up is drawn as the largest egg the buffer holds.
			planet.subType = 4;
			// Nothing is asserted: the call must not throw at scale 5.
			SpaceDrawUtil.DrawPlanet(planet, ProgramState.midScreenX, ProgramState.midScreenY, false, true, true, 5f);

			int from = At(Wormhole());
			GameState.zoom = 100;
			GameState.targetEntity = GameState.inEntity = -1;
			GameState.systemPosX = GameState.systemPosZ = 5;
			AttributeUtil.Add(GameState.addons, ShipComponent.Wormhole);
			// In the system view, H first aims at another wormhole. The trip ends with the ship at
			// the new system's centre and centreScale 1.
			Key(ConsoleKey.H, 'h', systemView.Process);
			Assert.NotEqual(-1, GameState.wormholeTargetSystem);
			Until(() => GameState.inSystem != from, systemView.Process);
			Assert.Equal(0, GameState.systemPosX);
			Assert.Equal(1, GameState.centreScale);
		}

		[Fact]
		public void LandOrDockThenBackToTheMap()
		{
			System home = GameState.systems[At(GameState.systems[Constant.HOME_SYSTEM])];
			GameState.zoom = 100;
			Entity planet = home.entities[0];
			planet.lastPlayerX = 5;
			GameState.inEntity = GameState.targetEntity = 0;
			GameState.systemPosX = planet.x;
			GameState.systemPosZ = planet.z;
			systemView.Process();
			Key(ConsoleKey.I, 'i', systemView.Process);
			Assert.Equal(500, GameState.seekingZoom);
			Assert.Equal(5, GameState.bodyPosX);

			// A guttelus at the centre: the ship docks and goes to the bridge.
			home.entities = new Entity[] { planet, new Entity("Gut", Constant.ENTITY_GUTTELUS, 0, 0, 0, 0) };
			GameState.inEntity = GameState.targetEntity = 1;
			GameState.systemPosX = GameState.systemPosZ = 0;
			systemView.Process();
			Key(ConsoleKey.I, 'i', systemView.Process);
			Assert.Equal(1, GameState.seekingPerspective);
			Assert.Equal(Constant.BRIDGE, GameState.seekingRoom);

			ProgramState.transitionStage = 0;
			GameUtil.SendTransmission(0, "Hello");
			// The map position is set far away so that O's reset to the home system's x can be
			// seen. O also sends one more transmission.
			GameState.cosmosPosX = GameState.cosmosPosZ = 999;
			int sent = GameState.transmissions.Count;
			Key(ConsoleKey.O, 'o', systemView.Process);
			Assert.Equal(1, GameState.seekingZoom);
			Assert.Equal(home.x, GameState.cosmosPosX);
			Assert.Equal(sent + 1, GameState.transmissions.Count);
		}

		[Fact]
		public void EachLinkLeadsItsWayOnTheMap()
		{
			// System 55 has a link on every side, each lying in its own direction: north has
			// smaller z, south larger z, west smaller x and east larger x.
			System middle = GameState.systems[55];
			Assert.True(GameState.systems[middle.n].z < middle.z && GameState.systems[middle.s].z > middle.z);
			Assert.True(GameState.systems[middle.w].x < middle.x && GameState.systems[middle.e].x > middle.x);
			ConsoleKey[] keys = { ConsoleKey.UpArrow, ConsoleKey.DownArrow, ConsoleKey.LeftArrow, ConsoleKey.RightArrow };
			int[] links = { middle.n, middle.s, middle.w, middle.e };
			for (int i = 0; i < 4; i++)
			{
				At(middle);
				Key(keys[i], '\0', cosmos.Process);
				Assert.Equal(links[i], GameState.inSystem);
				// At does not refill petroop, so the four jumps spend it from 10 down to 9, 8, 7
				// and 6.
				Assert.Equal(9 - i, GameState.petroop);
			}
		}

		[Fact]
		public void OrbitsClearTheBodyAndStayWhereTheShipCanLand()
		{
			for (byte type = 0; type <= Constant.ENTITY_COMET; type++)
			{
				// Every body type up to the comet has an orbit size from 3 to 9.
				Assert.InRange(GameUtil.GetOrbitSize(type), 3, 9);
			}
			// Radius of the drawn disc: gas giant 11, planet 9, moon 7 (x cells; z is halved).
			Assert.True(GameUtil.GetOrbitSize(Constant.ENTITY_GAS_GIANT) * 2 > 11 && GameUtil.GetOrbitSize(Constant.ENTITY_PLANET) * 2 > 9 && GameUtil.GetOrbitSize(Constant.ENTITY_MOON) * 2 > 7);
			for (byte type = 0; type <= 52; type++)
			{
				// Every system type from 0 to 52 has a positive orbit size.
				Assert.True(GameUtil.GetSystemOrbitSize(type) > 0);
			}
		}

		[Fact]
		public void TheWormholeAimsAtTheNextWormholeRoundTheList()
		{
			// Type 12 everywhere leaves no wormholes, so no target is found.
			foreach (System system in GameState.systems) { system.type = 12; }
			GameState.inSystem = 50;
			Assert.False(GameUtil.TargetNextWormhole());
			// From 50, the next wormhole is 70. From 70, the search wraps round to 20. With 20
			// gone, 70 finds itself as the only wormhole.
			GameState.systems[20].type = GameState.systems[70].type = Constant.SYSTEM_WORMHOLE;
			Assert.True(GameUtil.TargetNextWormhole());
			Assert.Equal(70, GameState.wormholeTargetSystem);
			GameState.inSystem = 70;
			GameUtil.TargetNextWormhole();
			Assert.Equal(20, GameState.wormholeTargetSystem);
			GameState.systems[20].type = 12;
			GameUtil.TargetNextWormhole();
			Assert.Equal(70, GameState.wormholeTargetSystem);
		}

		[Fact]
		public void ParticleRingsReuseTheirSlotsAndParticlesMove()
		{
			// Processing null must not throw.
			ParticleUtil.ProcessShipParticle(null);
			// The eight newest particles are read back from the ring, newest first, with the index
			// wrapped by MAX_SHIP_PARTICLES. After one step each is one cell from 10,10, and
			// together they cover all eight directions.
			ParticleUtil.Explode(10, 10, 4);
			ShipParticle first = GameState.shipParticles[GameState.lastShipParticle];
			int[] seen = new int[8];
			for (int i = 0; i < 8; i++)
			{
				ShipParticle particle = GameState.shipParticles[(GameState.lastShipParticle - i + ProgramState.MAX_SHIP_PARTICLES) % ProgramState.MAX_SHIP_PARTICLES];
				ParticleUtil.ProcessShipParticle(particle);
				seen[particle.dir]++;
				Assert.Equal(1, Math.Max(Math.Abs(particle.x - 10), Math.Abs(particle.z - 10)));
			}
			Assert.DoesNotContain(0, seen);
			// With first argument 8, one step leaves the trail at 3,3 with ticks 4.
			ParticleUtil.EmitShipParticle(8, 3, 3, 5, 4);
			ShipParticle trail = GameState.shipParticles[GameState.lastShipParticle];
			ParticleUtil.ProcessShipParticle(trail);
			Assert.Equal((3, 3, 4), (trail.x, trail.z, trail.ticks));
			// MAX_SHIP_PARTICLES further emissions go once round the ring, so the newest slot is
			// the trail's slot again and holds the same object. Slots are reused, not replaced.
			for (int i = 0; i < ProgramState.MAX_SHIP_PARTICLES; i++) { ParticleUtil.EmitShipParticle(0, 0, 0, 5, 4); }
			Assert.Same(trail, GameState.shipParticles[GameState.lastShipParticle]);
			// ClearParticles zeroes the ticks of particles already in the ring.
			ParticleUtil.ClearParticles();
			Assert.Equal(0, first.ticks);

			// Eject places the flare on an ellipse of radius 11 to 13, where z counts double, and
			// its velocity never points inward.
			ParticleUtil.Eject(13, 500, 258);
			GravityParticle flare = GameState.gravityParticles[GameState.lastGravityParticle];
			Assert.InRange(Math.Sqrt(flare.x * flare.x + 4 * flare.z * flare.z), 11, 13);
			Assert.True(flare.x * flare.vx + flare.z * flare.vz >= 0);
			// The gravity ring reuses its slots in the same way: a full lap ends on the flare's
			// object.
			for (int i = 0; i < ProgramState.MAX_GRAVITY_PARTICLES; i++) { ParticleUtil.EmitGravityParticle(1, 1, 0, 0, 9, 256); }
			Assert.Same(flare, GameState.gravityParticles[GameState.lastGravityParticle]);
		}
	}
}
