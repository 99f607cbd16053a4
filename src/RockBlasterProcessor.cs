namespace Game.RockBlaster
{
	/// <summary>
	/// Rock Blaster: rocks fall down the field, the ship on the bottom row moves and fires straight
	/// up, and each rock shot scores one. A rock that falls past the bottom costs a life. Each call
	/// is one tick; shots climb a row a tick, rocks fall a row every few ticks, faster as the score
	/// grows.
	/// </summary>
	class RockBlasterProcessor
	{
		private Beeper beeper;
		private Input input;

		public RockBlasterProcessor(Input input, Beeper beeper)
		{
			this.input = input;
			this.beeper = beeper;
		}

		public void Process()
		{
			if (!ProgramState.typing)
			{
				if (MiniGameUtil.rockBlasterLives == 0)
				{
					if (input.spaceKey || input.enterKey)
					{
						beeper.BeepMessage();
						MiniGameUtil.ResetRockBlaster();
					}
				}
				else
				{
					Play();
				}
			}
		}

		private void Play()
		{
			bool[,] rocks = MiniGameUtil.rockBlasterRocks;
			bool[,] shots = MiniGameUtil.rockBlasterShots;
			int width = MiniGameUtil.ROCK_BLASTER_WIDTH;
			int bottom = MiniGameUtil.ROCK_BLASTER_HEIGHT - 1;

			if ((input.leftKey || input.aKey) && MiniGameUtil.rockBlasterShipX > 0) MiniGameUtil.rockBlasterShipX--;
			if ((input.rightKey || input.dKey) && MiniGameUtil.rockBlasterShipX < width - 1) MiniGameUtil.rockBlasterShipX++;

			for (int y = 0; y <= bottom; y++)
			{
				for (int x = 0; x < width; x++)
				{
					if (shots[x, y])
					{
						shots[x, y] = false;
						if (y > 0) shots[x, y - 1] = true;
					}
				}
			}

			if (input.spaceKey || input.enterKey || input.upKey || input.wKey) shots[MiniGameUtil.rockBlasterShipX, bottom - 1] = true;

			HitRocks();

			MiniGameUtil.rockBlasterTick++;

			if (MiniGameUtil.rockBlasterTick % global::System.Math.Max(2, 8 - MiniGameUtil.rockBlasterScore / 10) == 0)
			{
				for (int x = 0; x < width; x++)
				{
					if (rocks[x, bottom] && MiniGameUtil.rockBlasterLives > 0)
					{
						MiniGameUtil.rockBlasterLives--;
						beeper.BeepError();
					}

					for (int y = bottom; y > 0; y--)
					{
						rocks[x, y] = rocks[x, y - 1];
					}

					rocks[x, 0] = false;
				}

				if (MiniGameUtil.random.Next(2) == 0) rocks[MiniGameUtil.random.Next(width), 0] = true;

				HitRocks();
			}
		}

		/// <summary>
		/// A shot and a rock in one cell destroy each other and score one. The high score follows
		/// the score up.
		/// </summary>
		private void HitRocks()
		{
			for (int x = 0; x < MiniGameUtil.ROCK_BLASTER_WIDTH; x++)
			{
				for (int y = 0; y < MiniGameUtil.ROCK_BLASTER_HEIGHT; y++)
				{
					if (MiniGameUtil.rockBlasterRocks[x, y] && MiniGameUtil.rockBlasterShots[x, y])
					{
						MiniGameUtil.rockBlasterRocks[x, y] = MiniGameUtil.rockBlasterShots[x, y] = false;
						MiniGameUtil.rockBlasterScore++;
						GameState.rockBlasterHighScore = global::System.Math.Max(GameState.rockBlasterHighScore, MiniGameUtil.rockBlasterScore);
						beeper.BeepAcknowledge();
					}
				}
			}
		}
	}
}
