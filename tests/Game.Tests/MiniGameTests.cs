/*
 * Drives the three bar games (Rock Blaster, Spacejack and the maze base) through their processors
 * one key at a time, then draws each game to check its screen text. Every game keeps its state in
 * static fields of MiniGameUtil and GameState, so the tests set or reset those fields first and
 * read them back after each Press.
 */
using System;
using Game;
using Game.MazeBase;
using Game.RockBlaster;
using Game.Spacejack;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The bar's three games (jobs 41-43), each played through its processor with keys, and the
	/// rules that can go wrong.
	/// </summary>
	public class MiniGameTests : TempSaveFolder
	{
		private readonly Input input = new Input();
		private readonly Beeper beeper = new Beeper();

		/// <summary>
		/// Each test starts from Program.Initialise; typing is switched off so letters reach the
		/// games as keys instead of going into typed text.
		/// </summary>
		public MiniGameTests()
		{
			Program.Initialise();
			ProgramState.typing = false;
		}

		/// <summary>
		/// Feeds one key, runs one processor tick, then clears the input so later ticks do not see
		/// the key again.
		/// </summary>
		private void Press(Action process, ConsoleKey key, char character)
		{
			input.Feed((int)key, character);
			process();
			input.Reset();
		}

		[Fact]
		public void RockBlasterShootsARockPlaysToGameOverAndKeepsTheHighScore()
		{
			RockBlasterProcessor processor = new RockBlasterProcessor(input, beeper);
			GameState.rockBlasterHighScore = 0;
			// Zero lives marks the game as over, so the first Spacebar starts a fresh game with
			// the full ROCK_BLASTER_LIVES.
			MiniGameUtil.rockBlasterLives = 0;

			Press(processor.Process, ConsoleKey.Spacebar, ' ');
			Assert.Equal(MiniGameUtil.ROCK_BLASTER_LIVES, MiniGameUtil.rockBlasterLives);

			int x = MiniGameUtil.rockBlasterShipX;
			// The rock is placed straight above the ship's column. After the shot and ten more
			// ticks it must be gone from row 20 and also from row 21, in case it fell a row before
			// the hit.
			MiniGameUtil.rockBlasterRocks[x, 20] = true;
			Press(processor.Process, ConsoleKey.Spacebar, ' ');
			for (int i = 0; i < 10; i++) processor.Process();

			Assert.Equal(1, MiniGameUtil.rockBlasterScore);
			Assert.False(MiniGameUtil.rockBlasterRocks[x, 20] || MiniGameUtil.rockBlasterRocks[x, 21]);
			// The record is already 1 straight after the hit, before any game over.
			Assert.Equal(1, GameState.rockBlasterHighScore);

			// Unshot rocks fall through until the lives run out; a weaker game keeps the record.
			for (int round = 0; round < 2; round++)
			{
				// The 100000 bound stops a hang if lives never run out, and the Assert then fails.
				// Restarted games score nothing here, so the record must stay 1.
				for (int i = 0; i < 100000 && MiniGameUtil.rockBlasterLives > 0; i++) processor.Process();
				Assert.Equal(0, MiniGameUtil.rockBlasterLives);
				Assert.Equal(1, GameState.rockBlasterHighScore);
				Press(processor.Process, ConsoleKey.Spacebar, ' ');
			}

			new RockBlasterRenderer().Draw();
			Assert.Contains("High score 1", StartTests.Screen());
		}

		/// <summary>
		/// Sets a fixed round: copies the cards to the start of the static arrays, sets both
		/// counts, rewinds the deck to card 0 and clears the result, so later draws come from deck
		/// in the given order.
		/// </summary>
		private static void Deal(byte[] player, byte[] dealer, params byte[] deck)
		{
			player.CopyTo(MiniGameUtil.spacejackPlayer, 0);
			dealer.CopyTo(MiniGameUtil.spacejackDealer, 0);
			deck.CopyTo(MiniGameUtil.spacejackDeck, 0);
			MiniGameUtil.spacejackPlayerCount = player.Length;
			MiniGameUtil.spacejackDealerCount = dealer.Length;
			MiniGameUtil.spacejackDeckIndex = 0;
			MiniGameUtil.spacejackResult = null;
		}

		[Fact]
		public void SpacejackRoundEndsWithAResultAndDealsAgain()
		{
			SpacejackProcessor processor = new SpacejackProcessor(input, beeper);
			// ResetSpacejack deals two cards to each hand. S ends the player's turn, plays the
			// dealer out to at least 17 and sets a result key, which the renderer shows
			// translated.
			MiniGameUtil.ResetSpacejack();
			Assert.Equal(2, MiniGameUtil.spacejackPlayerCount);

			Press(processor.Process, ConsoleKey.S, 's');
			Assert.NotNull(MiniGameUtil.spacejackResult);
			Assert.True(MiniGameUtil.HandValue(MiniGameUtil.spacejackDealer, MiniGameUtil.spacejackDealerCount) >= 17);

			new SpacejackRenderer().Draw();
			Assert.Contains(ProgramState.language.GetText(MiniGameUtil.spacejackResult), StartTests.Screen());

			// Once there is a result, Spacebar clears it and deals again, giving the dealer two
			// cards.
			Press(processor.Process, ConsoleKey.Spacebar, ' ');
			Assert.Null(MiniGameUtil.spacejackResult);
			Assert.Equal(2, MiniGameUtil.spacejackDealerCount);
		}

		[Fact]
		public void SpacejackDealerDrawsToSeventeenAndOver21IsBust()
		{
			SpacejackProcessor processor = new SpacejackProcessor(input, beeper);

			// Cards: 0 ace, 1 two, 2 three, 5 six, 9 ten. The dealer's 5 takes a ten and a two, then stops.
			Deal(new byte[] { 9, 8 }, new byte[] { 1, 2 }, 9, 1, 9);
			Press(processor.Process, ConsoleKey.S, 's');
			Assert.Equal(4, MiniGameUtil.spacejackDealerCount);
			Assert.Equal("spacejackWin", MiniGameUtil.spacejackResult);

			// Player ten and two make 12. Dealer ten and six make 16, so the dealer draws the
			// deck's ten for 26 and busts, and the player wins.
			Deal(new byte[] { 9, 1 }, new byte[] { 9, 5 }, 9);
			Press(processor.Process, ConsoleKey.S, 's');
			Assert.Equal("spacejackWin", MiniGameUtil.spacejackResult);

			// H draws the ten onto 16 for 26. The player busts at once and the dealer never draws,
			// so it keeps two cards.
			Deal(new byte[] { 9, 5 }, new byte[] { 9, 2 }, 9, 9);
			Press(processor.Process, ConsoleKey.H, 'h');
			Assert.Equal("spacejackBust", MiniGameUtil.spacejackResult);
			Assert.Equal(2, MiniGameUtil.spacejackDealerCount);

			// An ace counts 11 while the hand stays at most 21, so ace and ten make 21. With two
			// aces and a ten an 11 would overshoot, so both aces count 1 for 12.
			Assert.Equal(21, MiniGameUtil.HandValue(new byte[] { 0, 9 }, 2));
			Assert.Equal(12, MiniGameUtil.HandValue(new byte[] { 0, 0, 9 }, 3));
		}

		private static bool Open(int side)
		{
			// True when the tile next to the player on the given side is 0 in wall3dTiles. SIDE_X
			// and SIDE_Z give that side's offset.
			return GameState.wall3dTiles[GameState.player3dX + MiniGameUtil.SIDE_X[side], GameState.player3dZ + MiniGameUtil.SIDE_Z[side]] == 0;
		}

		[Fact]
		public void MazeBaseStopsAtWallsAndIsWalkedToTheWayOut()
		{
			MazeBaseProcessor processor = new MazeBaseProcessor(input, beeper);
			MiniGameUtil.ResetMazeBase();
			Assert.True(GameState.spaceStationMap.lastFace > 0);

			// At the entrance the tile to the left is always wall.
			Press(processor.Process, ConsoleKey.A, 'a');
			Assert.Equal(1, GameState.player3dX);
			Assert.Equal(1, GameState.player3dZ);
			// The blocked move leaves the player at 1,1 and counts no step.
			Assert.Equal(0, MiniGameUtil.mazeBaseSteps);

			// Keep a hand on the right-hand wall.
			for (int i = 0; i < 100000 && !MiniGameUtil.mazeBaseFinished; i++)
			{
				// player3dDirection is halved to one of four sides, and side + 1 is the side that
				// RightArrow turns to. Each pass turns right and steps if that side is open, else
				// steps ahead, else turns left. The bound stops a hang.
				int side = GameState.player3dDirection / 2;
				if (Open((side + 1) % 4)) { Press(processor.Process, ConsoleKey.RightArrow, ' '); Press(processor.Process, ConsoleKey.W, 'w'); }
				else if (Open(side)) Press(processor.Process, ConsoleKey.W, 'w');
				else Press(processor.Process, ConsoleKey.LeftArrow, ' ');
			}

			Assert.True(MiniGameUtil.mazeBaseFinished);
			Assert.Equal(MiniGameUtil.MAZE_BASE_EXIT, GameState.player3dX);
			// Reaching the exit also moves the 3D camera, at 8 units per tile, and clears the fog
			// just past the exit.
			Assert.Equal(8 * GameState.player3dZ, GameState.camera3dZ);
			Assert.True(GameState.fogMap3d[MiniGameUtil.MAZE_BASE_EXIT + 1, MiniGameUtil.MAZE_BASE_EXIT]);

			new MazeBaseRenderer().Draw();
			Assert.Contains(ProgramState.language.GetText("mazeBaseDone"), StartTests.Screen());
		}
	}
}
