/*
 * Plays the ship's rooms on a freshly generated cosmos, with ship 0 placed at the current system
 * so the bridge sees and targets it. Press builds a new processor for whichever room is current,
 * so a key that changes GameState.room sends the next key to that room's processor. Tests read
 * results straight from GameState and the ship. Warned checks a warning message and clears it so
 * the next check starts empty.
 */
using System;
using Game;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The ship's rooms (bridge, cargo bay, engineering) driven by keys through their processors on
	/// a generated cosmos, inside the ship, with one ship moved into the home system.
	/// </summary>
	public class ShipRoomTests : TempSaveFolder
	{
		private readonly Input input = new Input();
		private readonly Ship ship;

		/// <summary>
		/// Resets every flag and index that the room processors branch on, so no test depends on
		/// the order of the others: text entry, key lock, transitions, cursors, self-destruct, and
		/// picked-up or tracked cargo, where -1 means none.
		/// </summary>
		public ShipRoomTests()
		{
			Program.Initialise();
			GameState.doggos = false;
			GameUtil.ResetPlayer();
			GameState.cosmosName = "T";
			CosmosGenerator.Start();
			Sdars.input = input;
			Sdars.Reset();
			ProgramState.typing = ProgramState.keyLock = GameState.unlimitedMode = GameState.searchingForShip = false;
			ProgramState.transitionStage = GameState.cargoChoice = GameState.componentChoice = GameState.destructionCode = GameState.destructionCountdown = 0;
			GameState.pickedUpCargo = GameState.trackCargo = -1;
			GameState.destructionSystemOn = false;
			GameState.perspective = 1;
			ship = GameState.ships[0];
			// Ship 0 starts at the current system's cosmos coordinates with faction 1. Grappling
			// and buying change it to 4 in the tests below.
			ship.cosmosX = GameUtil.GetCurrentSystem().x;
			ship.cosmosZ = GameUtil.GetCurrentSystem().z;
			ship.faction = 1;
			GameState.room = Constant.BRIDGE;
			GameUtil.ResetBridge();
		}

		private void Press(ConsoleKey key, char character = ' ', bool ctrl = false)
		{
			// ctrl is set before the key and cleared afterwards, so only this press counts as
			// Ctrl-held.
			input.ctrl = ctrl;
			input.Feed((int)key, character);
			switch (GameState.room)
			{
				case Constant.BRIDGE: new BridgeProcessor(input, new Beeper()).Process(); break;
				case Constant.CARGO_BAY: new CargoBayProcessor(input, new Beeper()).Process(); break;
				case Constant.ADMINISTRATION: new AdministrationProcessor(input, new Beeper()).Process(); break;
				default: new EngineeringProcessor(input, new Beeper()).Process(); break;
			}
			input.Reset();
			input.ctrl = false;
		}

		private void Warned(string key)
		{
			Assert.True(ProgramState.messageIsWarning);
			Assert.Equal(ProgramState.language.GetText(key), ProgramState.message);
			ProgramState.message = null;
		}

		[Fact]
		public void BridgeSwitchesPanelsTogglesTheShipAndSearchesShips()
		{
			// T steps the bridge panel: from 0 to 1 here, then to 2 below.
			Press(ConsoleKey.T, 't');
			Assert.Equal(1, GameState.bridgeInterface);
			Press(ConsoleKey.H, 'h');
			Press(ConsoleKey.K, 'k');
			Press(ConsoleKey.E, 'e');
			// With panel 1 open, H, K and E must leave shields and parking orbit on and dampeners
			// off.
			Assert.True(GameState.shields && GameState.parkingOrbit);
			Assert.False(GameState.dampeners);

			Press(ConsoleKey.T, 't');
			Assert.Equal(2, GameState.bridgeInterface);
			// On panel 2 the selection starts on ship 0, the ship placed in this system.
			Assert.Equal(ship, GameState.transientSystemShips[GameState.selectedShip]);
			Graphics2D.Clear();
			new BridgeRenderer().Draw();
			Assert.Contains(GameUtil.GetShipFullStatus(ship).Substring(0, 20), StartTests.Screen());
			// The window's scene centres at midScreenY - 14, with the bodies drawn 10 above it.
			Assert.Equal(ProgramState.midScreenY - 4, GameState.bridgeDrawOffsetY);

			// E on panel 2 starts a ship search with empty typed text. While typing is on, T must
			// not change the panel.
			Press(ConsoleKey.E, 'e');
			Assert.True(GameState.searchingForShip && ProgramState.typing);
			Assert.Equal("", ProgramState.typedString);
			Press(ConsoleKey.T, 't');
			Assert.Equal(2, GameState.bridgeInterface);
		}

		[Fact]
		public void TheBridgeShowsAStarPortSeenFromEverySide()
		{
			// Finds the first space station among the current system's entities, skipping empty
			// slots. The loop relies on one existing; without one it runs past the array and
			// throws.
			Entity[] entities = GameUtil.GetCurrentSystem().entities;
			GameState.inEntity = 0;
			while (entities[GameState.inEntity] == null || entities[GameState.inEntity].type != Constant.ENTITY_BIG_TYPE_SPACESTATION)
			{
				GameState.inEntity++;
			}

			// Each quarter turn looks at the neighbour column on its own side, up to the last one.
			for (int angle = 0; angle < 360; angle += 90)
			{
				// Sets the angles 45, 135, 225 and 315. Nothing is asserted, so the test passes
				// when each Draw returns without throwing.
				entities[GameState.inEntity].angle = angle + 45;
				new BridgeRenderer().Draw();
			}
		}

		[Fact]
		public void SelectionStaysInsideTheLocalShips()
		{
			int count = GameState.transientSystemShips.Count;
			Press(ConsoleKey.T, 't');
			Press(ConsoleKey.T, 't');
			// Ctrl+Up from ship 0 wraps to the last ship, count - 1, and Ctrl+Down wraps back to
			// 0.
			Press(ConsoleKey.UpArrow, ' ', true);
			Assert.Equal(count - 1, GameState.selectedShip);
			Press(ConsoleKey.DownArrow, ' ', true);
			Assert.Equal(0, GameState.selectedShip);

			// Administration shares the index and may leave it past the bridge's list.
			GameState.selectedShip = count + 5;
			// UpdateSystemShips pulls an index past the end back to 0. With the list emptied,
			// Ctrl+Up must keep 0 instead of wrapping to -1.
			GameUtil.UpdateSystemShips();
			Assert.Equal(0, GameState.selectedShip);
			GameState.transientSystemShips.Clear();
			Press(ConsoleKey.UpArrow, ' ', true);
			Assert.Equal(0, GameState.selectedShip);
		}

		[Fact]
		public void SelfDestructTakesTheCodeInOrderAndAborts()
		{
			Press(ConsoleKey.T, 't');
			// D on panel 1 arms the self-destruct system.
			Press(ConsoleKey.D, 'd');
			Assert.True(GameState.destructionSystemOn);
			// The code is D, E, A. A after D resets progress to 0, and after D, E no countdown has
			// started yet. The final A brings the code to 3 and starts a countdown of 30.
			Press(ConsoleKey.D, 'd');
			Press(ConsoleKey.A, 'a');
			Assert.Equal(0, GameState.destructionCode);
			Press(ConsoleKey.D, 'd');
			Press(ConsoleKey.E, 'e');
			Assert.Equal(0, GameState.destructionCountdown);
			Press(ConsoleKey.A, 'a');
			Assert.Equal(3, GameState.destructionCode);
			Assert.Equal(30, GameState.destructionCountdown);

			// V is refused while the system is on: no transition starts and the message says why.
			Press(ConsoleKey.V, 'v');
			Assert.Equal(0, ProgramState.transitionStage);
			Assert.Equal(ProgramState.language.GetText("cannotLeaveDestructOn"), ProgramState.message);

			// O switches the system off and zeroes both the code and the countdown.
			Press(ConsoleKey.O, 'o');
			Assert.False(GameState.destructionSystemOn);
			Assert.Equal(0, GameState.destructionCode + GameState.destructionCountdown);
		}

		[Fact]
		public void FiringNeedsAGunnerAndDestroysTheSelectedShip()
		{
			Ship last = GameState.ships[GameState.shipCount - 1];
			// Bounties are ship indices: 0 is the ship about to be destroyed and the other is the
			// last ship.
			GameState.bounties.Add(0);
			GameState.bounties.Add(GameState.shipCount - 1);
			Press(ConsoleKey.T, 't');
			// Without a gunner, F only reports cannotPerform and ship 0 stays.
			Press(ConsoleKey.F, 'f');
			Assert.Equal(ProgramState.language.GetText("cannotPerform", "gunner"), ProgramState.message);
			Assert.Equal(ship, GameState.ships[0]);

			int count = GameState.shipCount;
			// With crew row 2 filled, the shot lands. Ship 0 is removed and the ships after it
			// move down one slot, so the last ship now sits at count - 2. Its bounty index moves
			// down the same way, and the destroyed ship's bounty is dropped.
			GameState.crew[2, 0] = 3;
			GameState.crew[2, 1] = 10;
			Press(ConsoleKey.F, 'f');
			Assert.Equal(count - 1, GameState.shipCount);
			Assert.DoesNotContain(ship, GameState.ships);
			Assert.Equal(new[] { count - 2 }, GameState.bounties.ToArray());
			Assert.Equal(last, GameState.ships[count - 2]);
			Assert.DoesNotContain(ship, GameState.transientSystemShips);

			// The bounty ship leaves a head, which administration pays for.
			Assert.Equal(ProgramState.language.GetText("bountyShipDestroyed", ship.name), ProgramState.message);
			// Fine and chits are zeroed so the reward reads as exactly 5000. H in administration
			// hands in item 236 and pays for it.
			GameState.fine = 0;
			GameState.chits = 0;
			GameState.room = Constant.ADMINISTRATION;
			Press(ConsoleKey.H, 'h');
			Assert.Equal(5000, GameState.chits);
			Assert.False(InventoryUtil.Contains(GameState.inventory, 236));
		}

		[Fact]
		public void JammingNeedsTheJammerAndTheGrappleTakesAStoppedShip()
		{
			Press(ConsoleKey.T, 't');
			Press(ConsoleKey.J, 'j');
			// Without the jammer addon, J names the missing tile and G fails, leaving faction 1.
			Assert.Equal(ProgramState.language.GetText("needsAddon", ProgramState.language.GetTileName(150)), ProgramState.message);
			Press(ConsoleKey.G, 'g');
			Assert.Equal(1, ship.faction);

			AttributeUtil.Add(GameState.addons, Constant.ADDON_JAMMER);
			AttributeUtil.Add(GameState.addons, Constant.ADDON_GRAPPLE);
			Press(ConsoleKey.J, 'j');
			// With both addons, J stops the ship and G then takes it, setting faction 4.
			Assert.False(ship.active);
			Press(ConsoleKey.G, 'g');
			Assert.Equal(4, ship.faction);

			// Ramming with the shields down damages the helm.
			Press(ConsoleKey.P, 'p');
			// P sets drawRamLines and flags the Bridge component; W then clears the ram lines.
			Assert.True(GameState.drawRamLines && GameState.shipComponents[ShipComponent.Bridge]);
			Press(ConsoleKey.W, 'w');
			Assert.False(GameState.drawRamLines);
		}

		[Fact]
		public void FleetOrdersAreAddedTurnedAndDeleted()
		{
			// Orders are emptied so the order that N creates lands at index 0.
			ship.faction = 4;
			ship.orders.Clear();
			GameState.targetEntity = 1;
			Press(ConsoleKey.T, 't');
			Press(ConsoleKey.T, 't');
			Press(ConsoleKey.N, 'n');
			Entity target = GameUtil.GetCurrentSystem().entities[1];
			// N on panel 2 sends the selected ship to the target entity. The order holds the
			// system, the entity index, the entity's editable centre (half width, half depth) and
			// mode 0.
			Assert.Equal(new[] { GameState.inSystem, 1, target.GetEditableWidth() / 2, target.GetEditableDepth() / 2, 0 }, ship.orders[0]);

			Press(ConsoleKey.C, 'c');
			// C changes the order's mode, its last field, from 0 to 1. A and M then leave the ship
			// inactive with warnings on, and D deletes the order.
			Assert.Equal(1, ship.orders[0][4]);
			Press(ConsoleKey.A, 'a');
			Press(ConsoleKey.M, 'm');
			Assert.False(ship.active);
			Assert.True(ship.warnings);
			Press(ConsoleKey.D, 'd');
			Assert.Empty(ship.orders);

			// At its tile the ship adds a collected unit to the same cargo, and one unit beamed
			// down on plain ground leaves the hold empty.
			ship.systemX = target.x;
			ship.systemZ = target.z;
			ship.entityX = ship.entityZ = 3;
			ship.active = true;
			// Tile 3,3 gets ground 1 and the same air item the ship carries. With mode 1, one
			// Process takes it aboard: 2 + 1 = 3.
			target.SetGroundRaw(3, 3, 1);
			target.SetAirRaw(3, 3, 129);
			ship.cargoType = 129;
			ship.cargoAmount = 2;
			ship.AddOrder(GameState.inSystem, 1, 3, 3, 1);
			ship.Process();
			Assert.Equal(3, ship.cargoAmount);
			ship.cargoAmount = 1;
			ship.orders[0][4] = 2;
			ship.Process();
			Assert.Equal(129, target.GetAirRaw(3, 3));
			Assert.Equal(0, ship.cargoType + ship.cargoAmount);
		}

		[Fact]
		public void BuyingAShipNeedsTheChitsAndHailingGetsAnAnswer()
		{
			Press(ConsoleKey.T, 't');
			Press(ConsoleKey.T, 't');
			Press(ConsoleKey.U, 'u');
			// U without chits warns noFunds and the faction stays 1.
			Warned("noFunds");
			Assert.Equal(1, ship.faction);

			Press(ConsoleKey.H, 'h');
			// Hailing brings a transmission naming the ship. With shipComponents[2] set, the
			// answer's frame becomes CONT_SYS instead.
			Assert.Contains(ship.name, GameUtil.GetCurrentTransmission().text);
			GameState.shipComponents[2] = true;
			Press(ConsoleKey.H, 'h');
			Assert.Equal(Constant.CONT_SYS, GameUtil.GetCurrentTransmission().frame);

			// The purchase costs 7500: 8000 before, 500 after. The ship joins faction 4.
			GameState.chits = 8000;
			Press(ConsoleKey.U, 'u');
			Assert.Equal(4, ship.faction);
			Assert.Equal(500, GameState.chits);
		}

		[Fact]
		public void CargoBayMovesTheCursorAndTheCargo()
		{
			GameState.room = Constant.CARGO_BAY;
			GameState.inventory[0, 0] = 33;
			GameState.inventory[0, 1] = 4;
			// The grid is 5 wide. D moves from 0 to 1 and S adds a row for 6. A, W and A then give
			// 5, 0 and 0 again, because the cursor stops at the first slot.
			Press(ConsoleKey.D, 'd');
			Press(ConsoleKey.S, 's');
			Assert.Equal(6, GameState.cargoChoice);
			Press(ConsoleKey.A, 'a');
			Press(ConsoleKey.W, 'w');
			Press(ConsoleKey.A, 'a');
			Assert.Equal(0, GameState.cargoChoice);

			Press(ConsoleKey.I, 'i');
			Assert.Equal(33, GameState.showInfoForTile);
			Press(ConsoleKey.T, 't');
			Assert.Equal(33, GameState.trackCargo);
			// M picks up slot 0, D moves the cursor to slot 1 and P drops the item there. Type and
			// amount 4 move together and nothing is left held.
			Press(ConsoleKey.M, 'm');
			Press(ConsoleKey.D, 'd');
			Press(ConsoleKey.P, 'p');
			Assert.Equal(new short[] { 0, 33, 0, 4 }, new[] { GameState.inventory[0, 0], GameState.inventory[1, 0], GameState.inventory[0, 1], GameState.inventory[1, 1] });
			Assert.Equal(-1, GameState.pickedUpCargo);

			// J then leaves none of tile 33 in the inventory.
			Press(ConsoleKey.J, 'j');
			Assert.Equal(0, InventoryUtil.GetAmount(GameState.inventory, 33));
		}

		[Fact]
		public void AnAddonFitsOnceAndEngineeringTakesItOut()
		{
			GameState.room = Constant.CARGO_BAY;
			// F fits the addon under the cursor, using one of the two 150s and adding attribute 6.
			// The second F is refused.
			InventoryUtil.Give(GameState.inventory, 150, 2);
			InventoryUtil.Give(GameState.inventory, 148);
			Press(ConsoleKey.F, 'f');
			Press(ConsoleKey.F, 'f');
			Warned("alreadyInstalled");
			Assert.True(AttributeUtil.Contains(GameState.addons, 6));
			Assert.Equal(1, InventoryUtil.GetAmount(GameState.inventory, 150));
			// D moves to the next slot, tile 148, and F on it sets engineColour to 9.
			Press(ConsoleKey.D, 'd');
			Press(ConsoleKey.F, 'f');
			Assert.Equal(9, GameState.engineColour);

			GameState.room = Constant.ENGINEERING;
			// With componentChoice at COMPONENTS, M removes addon 6 and returns its 150 to the
			// inventory: 1 + 1 = 2.
			GameState.componentChoice = EngineeringProcessor.COMPONENTS;
			Press(ConsoleKey.M, 'm');
			Assert.False(AttributeUtil.Contains(GameState.addons, 6));
			Assert.Equal(2, InventoryUtil.GetAmount(GameState.inventory, 150));
		}

		[Fact]
		public void BeamingDownNeedsTheTelepopperAndFillsTheYard()
		{
			GameState.room = Constant.CARGO_BAY;
			// Zoom 500 shows body 2. The player is placed at its last position, and
			// UpdateTransientPosition gives the tile the yard is built around.
			GameState.zoom = 500;
			GameState.inEntity = 2;
			Entity body = GameUtil.GetCurrentEntity();
			GameState.bodyPosX = body.lastPlayerX;
			GameState.bodyPosZ = body.lastPlayerZ;
			GameUtil.UpdateTransientPosition(body);
			int x = GameState.transientPlayerTileX, z = GameState.transientPlayerTileZ;
			// Lays a 3 by 3 yard with clear air centred on the player's tile.
			for (int i = -1; i <= 1; i++)
			{
				for (int j = -1; j <= 1; j++)
				{
					body.SetGround(x + i, z + j, Constant.TILE_GROUND_YARD);
					body.SetAir(x + i, z + j, body.GetClearTile());
				}
			}
			InventoryUtil.Give(GameState.inventory, 33, 12);

			GameState.shipComponents[Constant.SHIP_COMPONENT_TELEPOPPER] = true;
			// A true telepopper flag means it is damaged, so F only warns. With the flag false, F
			// beams one unit onto each of the 9 yard tiles: 12 - 9 = 3.
			Press(ConsoleKey.F, 'f');
			Warned("damagedMisuseTelepopper");
			GameState.shipComponents[Constant.SHIP_COMPONENT_TELEPOPPER] = false;
			Press(ConsoleKey.F, 'f');
			Assert.Equal(3, InventoryUtil.GetAmount(GameState.inventory, 33));
			Assert.Equal(33, body.GetAir(x + 1, z - 1));

			// Spacebar builds on the player's own tile, which is now filled, so it warns. Once the
			// tile is cleared it places one unit: 3 - 1 = 2.
			Press(ConsoleKey.Spacebar, ' ');
			Warned("buildWarningNotClear");
			body.SetGround(x, z, 0);
			body.SetAir(x, z, body.GetClearTile());
			Press(ConsoleKey.Spacebar, ' ');
			Assert.Equal(33, body.GetAir(x, z));
			Assert.Equal(2, InventoryUtil.GetAmount(GameState.inventory, 33));
		}

		[Fact]
		public void EngineeringRepairsUpgradesAndTogglesTheConversion()
		{
			GameState.room = Constant.ENGINEERING;
			// In this test, S twice reaches the telepopper and P repairs it, clearing its damaged
			// flag.
			GameState.shipComponents[Constant.SHIP_COMPONENT_TELEPOPPER] = true;
			Press(ConsoleKey.S, 's');
			Press(ConsoleKey.S, 's');
			Press(ConsoleKey.P, 'p');
			Assert.False(GameState.shipComponents[Constant.SHIP_COMPONENT_TELEPOPPER]);

			Press(ConsoleKey.G, 'g');
			// The first G raises maxPetroop to 15 and spends every chit ResetPlayer left. The next
			// G warns noFunds.
			Assert.Equal(15, GameState.maxPetroop);
			Assert.Equal(0, GameState.chits);
			Press(ConsoleKey.G, 'g');
			Warned("noFunds");
			GameState.chits = 9000;
			// At MAX_STORAGE, G spends nothing even with 9000 chits.
			GameState.maxPetroop = EngineeringProcessor.MAX_STORAGE;
			Press(ConsoleKey.G, 'g');
			Assert.Equal(9000, GameState.chits);

			// F turns fuel conversion on, the renderer shows it as on, and a second F turns it
			// off.
			Press(ConsoleKey.F, 'f');
			Assert.True(GameState.convertFuelToPetroop);
			Graphics2D.Clear();
			new EngineeringRenderer().Draw();
			Assert.Contains(ProgramState.language.GetText("fuelConversion", ProgramState.language.GetText("on")), StartTests.Screen());
			Press(ConsoleKey.F, 'f');
			Assert.False(GameState.convertFuelToPetroop);
		}
	}
}
