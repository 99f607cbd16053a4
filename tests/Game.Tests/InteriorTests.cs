/*
 * Drives InteriorProcessor directly, without the frame loop, on a generated cosmos. Dock places
 * the player aboard at a chosen body of system 0 and room, and each Press feeds one key, runs one
 * Process and clears the input. The same Input object goes to both Sdars and the processor, so the
 * keys reach the room menus too. Tests then check GameState, the message line or a renderer's
 * screen; the last two check the waypoint routes and the 3D view that walking relies on.
 */
using System;
using Game;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Walking the ship and the station, and the station's rooms (jobs 30, 34-40), driven by keys
	/// through InteriorProcessor on a generated cosmos docked at the home system's star port; then
	/// the layout and the 3D view they rest on.
	/// </summary>
	public class InteriorTests : TempSaveFolder
	{
		/// <summary>
		/// Shared by the tests, Sdars and the processor; Dock builds a new processor on it for each
		/// test.
		/// </summary>
		private readonly Input input = new Input();
		private InteriorProcessor interior;

		private void Dock(byte room, int entity = 1)
		{
			Program.Initialise();
			GameState.doggos = false;
			GameUtil.ResetPlayer();
			GameState.cosmosName = "T";
			CosmosGenerator.Start();
			// Entity 1 of system 0 is the star port named in the class summary; the airlock test
			// docks at entity 2 instead.
			GameState.inSystem = 0;
			GameState.inEntity = entity;
			GameState.perspective = 1;
			Sdars.input = input;
			ProgramState.typing = ProgramState.keyLock = GameState.unlimitedMode = false;
			// The 3D interior is set up before the processor is created and the room is chosen.
			InteriorUtil.SetUp3DInterior();
			interior = new InteriorProcessor(input, new Beeper());
			GameState.room = GameState.lastRoom = room;
			// The shop and bar tests read their items from this menu.
			GameState.currentMenu = GameUtil.GetCurrentMenuFromRoom(room);
			GameState.menuChoice = 0;
		}

		private void Press(ConsoleKey key, char character = ' ')
		{
			input.Feed((int)key, character);
			interior.Process();
			// Clearing after Process keeps the key from acting again when a test calls Process on
			// its own, as the seek loop does.
			input.Reset();
		}

		private static int Amount(byte id)
		{
			return InventoryUtil.GetAmount(GameState.inventory, id);
		}

		[Fact]
		public void WalkingStepsTurnsSeeksARoomAndFastWalks()
		{
			Dock(Constant.IN_INTERIOR);
			InteriorUtil.Set3DToWaypoint(5);
			Press(ConsoleKey.W, 'w');
			Assert.Equal(6, GameState.player3dX);
			InteriorUtil.UpdateCamera();
			new InteriorRenderer().Draw();
			// The renderer draws the 8-way arrow for direction 6 in column 6 of the row seven from
			// the bottom.
			Assert.Equal(Graphics2D.GetArrow8(6), StartTests.Row(ProgramState.screenHeight - 7)[6]);
			// The right arrow turns one eighth, from direction 6 to 7.
			Press(ConsoleKey.RightArrow);
			Assert.Equal(7, GameState.player3dDirection);

			// Seeking steps on once the camera's 50 ms timer has seen it catch up.
			Press(ConsoleKey.B, 'b');
			// Each pass lets the camera catch up, waits just past the 50 ms timer and processes
			// with no key, for up to 40 passes, about two seconds.
			for (int i = 0; i < 40 && GameState.room != Constant.BRIDGE; i++)
			{
				InteriorUtil.UpdateCamera();
				global::System.Threading.Thread.Sleep(51);
				interior.Process();
			}
			Assert.Equal(Constant.BRIDGE, GameState.room);
			Assert.Equal(4, GameState.player3dX);

			// The same key again while seeking snaps to the room.
			InteriorUtil.Set3DToWaypoint(5);
			GameState.room = Constant.IN_INTERIOR;
			// The first M starts seeking the ready room, and the second snaps there.
			Press(ConsoleKey.M, 'm');
			Press(ConsoleKey.M, 'm');
			Assert.Equal(Constant.READYROOM, GameState.room);
		}

		[Fact]
		public void TheAirlockStaysShutAwayFromAStarPort()
		{
			// Entity 2 is not the star port, so the airlock stays shut.
			Dock(Constant.IN_INTERIOR, 2);
			GameState.player3dX = 27;
			GameState.player3dZ = 32;
			GameState.player3dDirection = 2;
			InteriorUtil.UpdateCamera();
			// The first step reaches x 28 beside the airlock and shows its message; the second is
			// refused and x stays 28.
			Press(ConsoleKey.W, 'w');
			Assert.Equal(28, GameState.player3dX);
			Assert.Equal(ProgramState.language.GetText("airlockDoor"), ProgramState.message);
			InteriorUtil.UpdateCamera();
			Press(ConsoleKey.W, 'w');
			Assert.Equal(28, GameState.player3dX);
		}

		[Fact]
		public void TheReadyRoomShowsACollectedTrophy()
		{
			Dock(Constant.READYROOM);
			AttributeUtil.Add(GameState.collectibles, 241);
			Press(ConsoleKey.D, 'd');
			Press(ConsoleKey.I, 'i');
			Assert.Equal(241, GameState.showInfoForTile);
			new ReadyroomRenderer().Draw();
			Assert.Contains(ProgramState.language.GetTileName(241), StartTests.Screen());
			Press(ConsoleKey.L, 'l');
			Assert.Equal(Constant.IN_INTERIOR, GameState.room);
		}

		[Fact]
		public void TheQuartersShowAndDismissCrew()
		{
			Dock(Constant.CREW_QUARTERS);
			Press(ConsoleKey.D, 'd');
			Press(ConsoleKey.I, 'i');
			Assert.Equal(1, GameState.showInfoForCrew);
			Press(ConsoleKey.M, 'm');
			Assert.Equal(0, GameState.crew[1, 0]);
			Assert.Equal(1, GameState.entityCount3d);
			new QuartersRenderer().Draw();
			Assert.Contains(ProgramState.language.GetText("emptyBunk"), StartTests.Screen());
		}

		[Fact]
		public void ShopsBuyAndSellAndRefuseWithTooFewChits()
		{
			Dock(Constant.PARTS_SHOP);
			// The price asked for the menu's second item, id 130, after adjustment; the player
			// starts with 1000 chits.
			int price = GameUtil.AdjustBuyPrice(GameState.currentMenu[1].BuyPrice, 1);
			// S moves the choice to that item, Enter buys it and Backspace sells it back at the
			// adjusted sell price.
			Press(ConsoleKey.S, 's');
			Press(ConsoleKey.Enter);
			Assert.Equal(1000 - price, GameState.chits);
			Assert.Equal(1, Amount(130));
			Press(ConsoleKey.Backspace);
			Assert.Equal(1000 - price + GameUtil.AdjustSellPrice(GameState.currentMenu[1].SellPrice, 1), GameState.chits);
			Assert.Equal(0, Amount(130));

			// With 1 chit, Space tries to buy and is refused with the noFunds message.
			GameState.chits = 1;
			Press(ConsoleKey.Spacebar);
			Assert.Equal(ProgramState.language.GetText("noFunds"), ProgramState.message);
			Assert.Equal(0, Amount(130));

			// A one-item menu fills all six rows of the shop and of the bar's shop.
			GameState.currentMenu = new ShopItem[] { GameState.currentMenu[1] };
			GameState.menuChoice = 0;
			new ShopRenderer().Draw("");
			new BarRenderer().Draw();
			// The item's name appears four rows below the middle of the screen.
			Assert.Contains(ProgramState.language.GetTileName(130), StartTests.Row(ProgramState.midScreenY + 4));
		}

		[Fact]
		public void TheDatabasePagesBackAndForth()
		{
			Dock(Constant.DATABASE);
			Graphics2D.RefreshDatabaseFade();
			// D pages forward; the two A presses go back to 0 and no further.
			Press(ConsoleKey.D, 'd');
			Assert.Equal(1, GameState.databasePage);
			Press(ConsoleKey.A, 'a');
			Press(ConsoleKey.A, 'a');
			Assert.Equal(0, GameState.databasePage);
			Press(ConsoleKey.L, 'l');
			Assert.Equal(Constant.IN_INTERIOR, GameState.room);
		}

		[Fact]
		public void TheBarRecruitsAndHandsInJobs()
		{
			Dock(Constant.BAR);
			Press(ConsoleKey.T, 't');
			Assert.NotNull(GameState.conversation);
			// The recruit fields are forced so that E recruits: species 2 joins with position 4,
			// and the conversation ends.
			GameState.conversationCanBeRecruited = true;
			GameState.conversationRecruitSpecies = 2;
			GameState.conversationRecruitPosition = 4;
			Press(ConsoleKey.E, 'e');
			Assert.Equal(4, GameState.crew[2, 1]);
			Assert.Null(GameState.conversation);

			// After O, jobIndex picks the job whose resource, quantity and reward are used below.
			Press(ConsoleKey.O, 'o');
			WorkType job = Constant.WORK_TYPES[GameState.jobIndex];
			Press(ConsoleKey.H, 'h');
			// Handing in without the goods only gives the cannotHandIn message.
			Assert.Equal(ProgramState.language.GetText("cannotHandIn"), ProgramState.message);
			InventoryUtil.Give(GameState.inventory, job.Resource, job.Quantity);
			Press(ConsoleKey.H, 'h');
			// With the goods given, H pays the reward on top of the starting 1000 and sets the
			// station's varC to 1.
			Assert.Equal(1000 + job.Reward, GameState.chits);
			Assert.Equal(1, GameUtil.GetCurrentEntity().varC);
		}

		[Fact]
		public void TheBankDepositsWithdrawsAndStepsTheAmount()
		{
			Dock(Constant.BANK);
			GameState.bankTransactionSize = 10;
			Press(ConsoleKey.I, 'i');
			Press(ConsoleKey.D, 'd');
			Assert.Equal(900, GameState.chits);
			Assert.Equal(100, GameState.bankChits);
			Press(ConsoleKey.E, 'e');
			Press(ConsoleKey.W, 'w');
			Assert.Equal(10, GameState.bankTransactionSize);
			Assert.Equal(90, GameState.bankChits);
		}

		[Fact]
		public void AdministrationTakesTheFineFromWalletThenBankAndPaysForHeads()
		{
			Dock(Constant.ADMINISTRATION);
			GameUtil.UpdateBountyShips();
			GameState.fine = 300;
			GameState.chits = 120;
			GameState.bankChits = 100;
			// The fine of 300 takes all 120 from the wallet, then all 100 from the bank, leaving
			// 80 owed.
			Press(ConsoleKey.P, 'p');
			Assert.Equal(80, GameState.fine);
			Assert.Equal(0, GameState.chits + GameState.bankChits);

			GameState.fine = 0;
			GameState.room = Constant.ADMINISTRATION;
			// Two heads, item 236, pay 10000 in all, 5000 each, into a wallet left at 0 by the
			// fine.
			InventoryUtil.Give(GameState.inventory, 236, 2);
			Press(ConsoleKey.H, 'h');
			Assert.Equal(10000, GameState.chits);
			Assert.Equal(0, Amount(236));
		}

		[Fact]
		public void EveryRouteReachesItsWaypointOverOpenTiles()
		{
			Dock(Constant.IN_INTERIOR);
			// Every pair of waypoints is followed hop by hop through INTERIOR_NAV_ROUTES, whose
			// entry [at, to] is the next waypoint toward to.
			int count = InteriorMap.INTERIOR_WAYPOINTS.GetLength(0);

			for (int from = 0; from < count; from++)
			{
				for (int to = 0; to < count; to++)
				{
					int at = from;
					int x = InteriorMap.INTERIOR_WAYPOINTS[from, 0];
					int z = InteriorMap.INTERIOR_WAYPOINTS[from, 1];

					for (int hops = 0; at != to; hops++)
					{
						// More hops than there are waypoints would mean the routes loop.
						Assert.True(hops < count, from + " to " + to);
						at = InteriorMap.INTERIOR_NAV_ROUTES[at, to];

						// Step as seeking does: x and z each one tile nearer at a time.
						while (x != InteriorMap.INTERIOR_WAYPOINTS[at, 0] || z != InteriorMap.INTERIOR_WAYPOINTS[at, 1])
						{
							// Moving x and z by their signs steps diagonally until one coordinate
							// matches, then straight on.
							x += Math.Sign(InteriorMap.INTERIOR_WAYPOINTS[at, 0] - x);
							z += Math.Sign(InteriorMap.INTERIOR_WAYPOINTS[at, 1] - z);
							Assert.True(InteriorUtil.TileIsPassable(x, z), from + " to " + to + " crosses " + x + "," + z);
						}
					}
				}
			}
		}

		[Fact]
		public void ANewGameStandsOnTheBridgeFacingAWallThatTheViewDraws()
		{
			Dock(Constant.IN_INTERIOR);
			// At the star port, entity 1, the airlock tile is open.
			Assert.True(InteriorUtil.TileIsPassable(29, 32));
			GameUtil.SetRoom(Constant.BRIDGE);
			Assert.Equal(4, GameState.player3dX);
			Assert.Equal(270, GameState.camera3dAngleY);

			Graphics2D.Clear();
			// Rendering the station map from the bridge start draws the wall ahead as shaded
			// blocks on the middle row.
			Graphics3D.Render3D(GameState.spaceStationMap, false, -60, 32);
			Assert.Contains("▓▓▓", StartTests.Row(ProgramState.midScreenY));

			// A diagonal corner is not stood on, but a diagonal step may pass it.
			Assert.True(InteriorUtil.TileIsDiagonal(4, 34));
			Assert.False(InteriorUtil.TileIsPassable(4, 34));
			GameState.room = Constant.IN_INTERIOR;
			GameState.player3dX = 5;
			GameState.player3dZ = 34;
			// From (5, 34) facing direction 5, one W lands on (4, 33), passing diagonally by the
			// corner at (4, 34).
			GameState.player3dDirection = 5;
			InteriorUtil.UpdateCamera();
			Press(ConsoleKey.W, 'w');
			Assert.Equal(4, GameState.player3dX);
			Assert.Equal(33, GameState.player3dZ);
		}
	}
}
