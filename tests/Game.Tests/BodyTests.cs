/*
 * Drives the body view through BodyProcessor on a freshly generated cosmos named "T", one
 * simulated key per Press call, and then checks the tiles, inventory and GameState fields the
 * press changed. Each test starts on the second body of system 0 at the player's last tile, and
 * Put writes the tile under the player directly. Timed jobs such as mining are advanced by
 * pressing key 0 repeatedly. Because the cosmos and most state live in static GameState and
 * ProgramState fields, the constructor resets the flags every test relies on before landing.
 */
using System;
using Game;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The body view's jobs, driven by keys through BodyProcessor on a generated cosmos, and the
	/// rules they rest on. Each key press runs a fresh processor, so every timer runs once.
	/// </summary>
	public class BodyTests : TempSaveFolder
	{
		/// <summary>
		/// A single Input is shared with Sdars and fed by Press, so each processor reads only the
		/// key fed for that press.
		/// </summary>
		private readonly Input input = new Input();
		private Entity body;
		private int x, z;

		/// <summary>
		/// Generation runs synchronously here. CheckCosmosForActiveTiles follows it before any
		/// press, and the typing, key lock, unlimited mode and build menu flags are cleared so that
		/// no earlier test's leftover state blocks or changes a key.
		/// </summary>
		public BodyTests()
		{
			Program.Initialise();
			GameState.doggos = false;
			GameUtil.ResetPlayer();
			GameState.cosmosName = "T";
			CosmosGenerator.Start();
			GameUtil.CheckCosmosForActiveTiles();
			// Sdars reads this same input object, then is reset.
			Sdars.input = input;
			Sdars.Reset();
			ProgramState.typing = ProgramState.keyLock = GameState.unlimitedMode = GameState.buildMenuOpen = false;
			GameState.userInterface = GameState.menuChoice = GameState.buildChoice = 0;
			Land(2);
		}

		/// <summary>
		/// Lands on a body of the home system (1 the station, 2 the second planet).
		/// </summary>
		private void Land(int index)
		{
			GameState.inSystem = 0;
			GameState.inEntity = index;
			GameState.zoom = 500;
			GameState.perspective = 0;
			// The body is taken from the system array, so tile edits made through it are the ones
			// the processor sees.
			body = GameState.systems[0].entities[index];
			GameState.bodyPosX = GameState.bodyCamPosX = body.lastPlayerX;
			GameState.bodyPosZ = GameState.bodyCamPosZ = body.lastPlayerZ;
			// Derives the tile coordinates from bodyPosX and bodyPosZ. The tests then read them
			// back as the player's tile, so Put and the assertions hit the cell the processor acts
			// on.
			GameUtil.UpdateTransientPosition(body);
			x = GameState.transientPlayerTileX;
			z = GameState.transientPlayerTileZ;
		}

		private void Put(byte ground, byte air)
		{
			// Raw setters are used so the test places exact tile ids.
			body.SetGroundRaw(x, z, ground);
			body.SetAirRaw(x, z, air);
		}

		/// <summary>
		/// Feeds one key, runs a new processor once, then clears the input so the key is not seen
		/// again on the next press. Press(0) is an idle tick that only advances timers.
		/// </summary>
		private void Press(ConsoleKey key, char character = ' ')
		{
			input.Feed((int)key, character);
			new BodyProcessor(input, new Beeper()).Process();
			input.Reset();
		}

		private static int Amount(byte id)
		{
			return InventoryUtil.GetAmount(GameState.inventory, id);
		}

		[Fact]
		public void MovingStepsAndFlipSwapsSides()
		{
			// The player starts at column -64, so one step right gives -63.
			Press(ConsoleKey.D, 'd');
			Assert.Equal(-63, body.lastPlayerX);
			Press(ConsoleKey.F, 'f');
			Press(0);
			Assert.True(GameState.flipSide);
			// After flipping, the player's map column is the near-side column plus 128, on the
			// copy of the body beside the near side.
			Assert.Equal(x + 1 + 128, GameState.transientPlayerTileX);
		}

		[Fact]
		public void InfoShowsTheAirOrTheGroundUnderEmptyAir()
		{
			// With empty air the info key falls through to the ground id; with air present it
			// reports the air id.
			Put(100, 0);
			Press(ConsoleKey.I, 'i');
			Assert.Equal(100, GameState.showInfoForTile);
			Put(100, 105);
			Press(ConsoleKey.I, 'i');
			Assert.Equal(105, GameState.showInfoForTile);
		}

		[Fact]
		public void MiningCountsDownAndGivesTheOreOnlyOnMinableGround()
		{
			Put(2, 0);
			Press(ConsoleKey.M, 'm');
			// The countdown reads 19 after the press that started it.
			Assert.Equal(19, GameState.mineTick);
			// Frozen while mining: a step does not move.
			Press(ConsoleKey.D, 'd');
			Assert.Equal(-64, GameState.bodyPosX);
			while (GameState.mineTick > 0) { Press(0); }
			Assert.Equal(1, Amount(2));

			GameState.shipComponents[Constant.SHIP_COMPONENT_TELEPOPPER] = true;
			Press(ConsoleKey.M, 'm');
			// With the telepopper component the countdown is longer, 39 instead of 19.
			Assert.Equal(39, GameState.mineTick);
			// The ground is changed mid-countdown, so when it reaches zero no ore is given and the
			// amount stays at 1.
			Put(99, 0);
			while (GameState.mineTick > 0) { Press(0); }
			Assert.Equal(1, Amount(2));
		}

		[Fact]
		public void BeamingUpTakesCargoAndCollectibles()
		{
			Put(98, 97);
			Press(ConsoleKey.Spacebar);
			// Space picks up the cargo tile and leaves the body's clear tile behind, not 0.
			Assert.Equal(1, Amount(97));
			Assert.Equal(body.GetClearTile(), body.GetAirRaw(x, z));
			Put(98, 243);
			// Enter does the same as Space here. A collectible is recorded and also spawned as the
			// newest 3D entity.
			Press(ConsoleKey.Enter);
			Assert.True(AttributeUtil.Contains(GameState.collectibles, 243));
			Assert.Equal(243, GameState.entities3d[GameState.entityCount3d - 1].type);
		}

		[Fact]
		public void CollectTakesTheWholeJoinedPileFromTheYard()
		{
			// Five yard cells from x-1 to x+3 hold the pile, then x+2 is emptied. The pile joined
			// to the player's cell is x-1, x and x+1, which gives 3, and x+3 stays.
			for (int i = -1; i <= 3; i++) { body.SetGroundRaw(x + i, z, 109); body.SetAirRaw(x + i, z, 33); }
			body.SetAirRaw(x + 2, z, 0);
			Press(ConsoleKey.L, 'l');
			Assert.Equal(3, Amount(33));
			Assert.Equal(33, body.GetAirRaw(x + 3, z));
			// On ground 98 the collect key takes nothing; the count stays 3 and the tile keeps its
			// 33.
			Put(98, 33);
			Press(ConsoleKey.L, 'l');
			Assert.Equal(3, Amount(33));
			Assert.Equal(33, body.GetAirRaw(x, z));
		}

		[Fact]
		public void DeconstructRefundsTheBuildCost()
		{
			Put(98, 105);
			Press(ConsoleKey.T, 't');
			Assert.Equal(2, Amount(129));
			Assert.Equal(1, Amount(134));
			// The message lists each refund on a line of its own.
			Graphics2D.Clear();
			UiDrawUtil.DrawMessage(3);
			Assert.Contains(ProgramState.language.GetTileName(129) + " (x2)", StartTests.Row(4));
			Assert.DoesNotContain("<br/>", StartTests.Row(3));
			Assert.Equal(0, body.GetAirRaw(x, z));
			// Off machines refund as the running ones; cargo comes back as itself, animals not.
			Put(98, 91);
			// Backspace deconstructs like T.
			Press(ConsoleKey.Backspace);
			Assert.Equal(2, Amount(130));
			Put(98, 18);
			Press(ConsoleKey.T, 't');
			Put(98, 97);
			Press(ConsoleKey.T, 't');
			Assert.Equal(1, Amount(18));
			Assert.Equal(0, Amount(97));
		}

		[Fact]
		public void BuildMenuChoosesBuildsAndPlansArePlacedAndRemoved()
		{
			Put(98, 0);
			// The build menu opens, Ctrl+Down moves the choice from 0 to 1, and the first Space
			// fails for want of materials.
			Press(ConsoleKey.U, 'u');
			Assert.True(GameState.buildMenuOpen);
			input.ctrl = true;
			Press(ConsoleKey.DownArrow);
			input.ctrl = false;
			Assert.Equal(1, GameState.buildChoice);
			Press(ConsoleKey.Spacebar);
			Assert.Equal(0, body.GetAirRaw(x, z));
			InventoryUtil.Give(GameState.inventory, 129, 3);
			InventoryUtil.Give(GameState.inventory, 131, 1);
			Press(ConsoleKey.Spacebar);
			// With 3 of 129 and 1 of 131 the build succeeds and uses 2 and 1, leaving 1 and 0.
			Assert.Equal(106, body.GetAirRaw(x, z));
			Assert.Equal(1, Amount(129));
			Assert.Equal(0, Amount(131));

			Put(98, 0);
			// P toggles a plan tile on an empty cell: the first press places 239 and the second
			// removes it.
			Press(ConsoleKey.P, 'p');
			Assert.Equal(239, body.GetAirRaw(x, z));
			Press(ConsoleKey.P, 'p');
			Assert.Equal(0, body.GetAirRaw(x, z));
		}

		[Fact]
		public void ToggleSwitchesEveryMachineOffAndOnAgain()
		{
			// The two arrays pair by index. Each running tile in on switches to the tile at the
			// same index in off and back again.
			byte[] on = { 105, 106, 107, 108, 112, 113, 117 };
			byte[] off = { 89, 90, 91, 92, 88, 87, 86 };
			for (int i = 0; i < on.Length; i++)
			{
				Put(98, on[i]);
				Press(ConsoleKey.G, 'g');
				Assert.Equal(off[i], body.GetAirRaw(x, z));
				Press(ConsoleKey.G, 'g');
				Assert.Equal(on[i], body.GetAirRaw(x, z));
			}
		}

		[Fact]
		public void SignIsTypedPlacedAndRemovedOnlyOnItsOwnBody()
		{
			// A sign with text "Elsewhere" is set up on entity 1 at the same x and z. The removal
			// at the end must leave it alone, because the player stands on entity 2.
			GameState.signs[0] = new Sign("Elsewhere", 0, 1, x, z);
			GameState.signCount = 1;
			Press(ConsoleKey.N, 'n');
			Assert.True(GameState.placingSign && ProgramState.typing);
			Press(ConsoleKey.H, 'H');
			Assert.Equal("H", ProgramState.typedString);
			// The sign is placed by calling PlaceSign directly with the typed text and the
			// position that N stored.
			GameUtil.PlaceSign(ProgramState.typedString, GameState.placeSignInSystem, GameState.placeSignOnEntity, GameState.placeSignAtX, GameState.placeSignAtZ);
			ProgramState.typing = false;
			Assert.Equal(2, GameState.signCount);
			// N on a cell that holds a sign removes it instead of starting a new one.
			Press(ConsoleKey.N, 'n');
			Assert.Equal(1, GameState.signCount);
			Assert.Equal("Elsewhere", GameState.signs[0].text);
		}

		[Fact]
		public void DockingTakesThePlayerInsideAndDamagingTheStationIsFined()
		{
			// Land(1) is the station. Deconstructing it fines the player and sends a transmission
			// rather than removing anything.
			Land(1);
			Press(ConsoleKey.T, 't');
			Assert.Equal(Constant.FINE_DAMAGED_SPACE_STATION, GameState.fine);
			Assert.Equal(ProgramState.language.GetText("spaceStationDamage"), GameUtil.GetCurrentTransmission().text);
			// The info key on the station starts docking: first-person perspective, the interior
			// room, column 28, and a key lock while the transition runs.
			Press(ConsoleKey.I, 'i');
			Assert.Equal(Constant.PERSPECTIVE_FIRSTPERSON, GameState.seekingPerspective);
			Assert.Equal(Constant.IN_INTERIOR, GameState.seekingRoom);
			Assert.Equal(28, GameState.player3dX);
			Assert.True(ProgramState.keyLock);
		}

		[Fact]
		public void FuelPumpSellsPetroopCheaperWithScience()
		{
			Put(126, 0);
			GameState.petroop = 5;
			body.ratingScience = 100;
			// One press buys one unit of petroop at the pump, raising it from 5 to 6.
			Press(ConsoleKey.I, 'i');
			Assert.Equal(6, GameState.petroop);
			Assert.Equal(800, GameState.chits);
		}

		[Fact]
		public void TerraformerChangesTheSoilColour()
		{
			Put(99, 215);
			body.subType = 0;
			Press(ConsoleKey.I, 'i');
			Assert.Equal(Constant.USER_INTERFACE_TERRAFORMER, GameState.userInterface);
			// A changes the soil colour, moving subType from 0 to 3; L returns to the main
			// interface.
			Press(ConsoleKey.A, 'a');
			Assert.Equal(3, body.subType);
			Press(ConsoleKey.L, 'l');
			Assert.Equal(Constant.USER_INTERFACE_MAIN, GameState.userInterface);
		}

		[Fact]
		public void EnergyFunnelChargesAimsAndFires()
		{
			Put(99, 216);
			body.ratingScience = 100;
			Press(ConsoleKey.I, 'i');
			// Firing charges the funnel: it starts a cutscene, swaps the tile to 217 and changes
			// the home system's type to 11.
			Press(ConsoleKey.F, 'f');
			Assert.Equal(Constant.MODE_CUTSCENE, ProgramState.mode);
			Assert.Equal(217, body.GetAirRaw(x, z));
			Assert.Equal(11, GameState.systems[0].type);
			Press(ConsoleKey.I, 'i');
			// Two W presses and P fire the charge; entity 0 becomes debris and the tile returns to
			// 216.
			Press(ConsoleKey.W, 'w');
			Press(ConsoleKey.W, 'w');
			Press(ConsoleKey.P, 'p');
			Assert.Equal(Constant.ENTITY_BIG_TYPE_DEBRIS, GameState.systems[0].entities[0].type);
			Assert.Equal(216, body.GetAirRaw(x, z));
			Assert.Equal(Constant.USER_INTERFACE_MAIN, GameState.userInterface);
		}

		[Fact]
		public void ShipFactoryBuildsAShipAndInstallsAddons()
		{
			Put(99, 214);
			// Crew row 2 is set up as a count of 1 with the factory scientist role.
			GameState.crew[2, 0] = 1;
			GameState.crew[2, 1] = Constant.CREW_SHIP_FACTORY_SCIENTIST;
			GameState.chits = 6000;
			int ships = GameState.shipCount;
			Press(ConsoleKey.I, 'i');
			// Building costs 5000 chits (6000 to 1000) and empties crew row 2; a second Enter adds
			// no ship.
			Press(ConsoleKey.Enter);
			Assert.Equal(ships + 1, GameState.shipCount);
			Assert.Equal(1000, GameState.chits);
			Assert.Equal(0, GameState.crew[2, 0]);
			Press(ConsoleKey.Enter);
			Assert.Equal(ships + 1, GameState.shipCount);

			InventoryUtil.Give(GameState.inventory, 146);
			// After the item 146 is given, four S presses and Space install addon 2 and use the
			// item up.
			for (int i = 0; i < 4; i++) { Press(ConsoleKey.S, 's'); }
			Press(ConsoleKey.Spacebar);
			Assert.True(AttributeUtil.Contains(GameState.addons, 2));
			Assert.Equal(0, Amount(146));
		}

		[Fact]
		public void LeavingGoesToTheSystemViewAndMeasuresTheOxorine()
		{
			// The left half of the columns holds air 15 and the rest is empty, so the leave key
			// measures 50 percent, too little for an atmosphere.
			for (int i = 0; i < body.GetWidth(); i++) { for (int j = 0; j < body.GetEditableDepth(); j++) { body.SetAirRaw(i, j, (byte)(i < body.GetWidth() / 2 ? 15 : 0)); } }
			Press(ConsoleKey.O, 'o');
			Assert.Equal(Constant.MAX_ZOOM, GameState.seekingZoom);
			Assert.Equal(2, GameState.lastEntity);
			Assert.Equal(50, body.transientOxorineConversionPercentage);
			Assert.False(body.HasAtmosphere());
		}

		[Fact]
		public void PassableAirOnlyTakesBuildingAndACompleteRecipeBecomesASuperStructure()
		{
			foreach (byte air in new byte[] { 0, 15, 17, 218, 239 }) { Assert.True(TileUtil.TileIsPassable(air)); }
			foreach (byte air in new byte[] { 97, 105, 219 }) { Assert.False(TileUtil.TileIsPassable(air)); }

			GameState.unlimitedMode = true;
			GameState.buildMenuOpen = true;
			GameState.buildChoice = 10;
			// Unlimited mode waives the cost, yet building on the impassable 97 leaves it in
			// place.
			Put(98, 97);
			Press(ConsoleKey.Spacebar);
			Assert.Equal(97, body.GetAirRaw(x, z));

			// A ship factory: harvesters and factories round a laboratory.
			byte[,] recipe = Constant.SUPER_STRUCTURE_RECIPES[0];
			// The recipe's 3x3 grid is laid around the player on ground 98, with a plan tile at
			// the centre. Space completes it into tile 214, and the outer cells become the super
			// structure tile.
			for (int i = 0; i < 3; i++) { for (int j = 0; j < 3; j++) { body.SetGroundRaw(x - 1 + j, z - 1 + i, 98); body.SetAirRaw(x - 1 + j, z - 1 + i, recipe[i, j]); } }
			body.SetAirRaw(x, z, 239);
			Press(ConsoleKey.Spacebar);
			Assert.Equal(214, body.GetAirRaw(x, z));
			Assert.Equal(Constant.TILE_AIR_SUPER_STRUCTURE, body.GetAirRaw(x - 1, z - 1));
		}

		[Fact]
		public void CrewPermissionsRefuseWithoutAnyoneForTheJob()
		{
			// Without crew member 1, hyperjumping is still allowed but mining is refused with a
			// message naming the engineer, and no countdown starts.
			GameUtil.RemoveCrew(1);
			Assert.True(ActionUtil.CanPerform(ActionIndex.Hyperjump));
			Put(2, 0);
			Press(ConsoleKey.M, 'm');
			Assert.Equal(0, GameState.mineTick);
			Assert.Equal(ProgramState.language.GetText("cannotPerform", "engineer"), ProgramState.message);
			// Adding a crew row with count 1 and role 5 makes mining allowed again.
			GameState.crew[3, 0] = 1;
			GameState.crew[3, 1] = 5;
			Assert.True(ActionUtil.CanPerform(Constant.ACTION_MINE));
		}
	}
}
