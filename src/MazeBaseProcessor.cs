namespace Game.MazeBase
{
	/// <summary>
	/// Maze Base: a walk through the maze in the interior's 3D view, one tile a key press as in
	/// the corridors (up/W forward, down/S back, A/D aside, left/right turn a quarter), until
	/// the player stands on the way out. Walls stop the player with an error beep.
	/// </summary>
	class MazeBaseProcessor
	{
		private Beeper beeper;
		private Input input;

		public MazeBaseProcessor(Input input, Beeper beeper)
		{
			this.input = input;
			this.beeper = beeper;
		}

		public void Process()
		{
			if (!ProgramState.typing && !MiniGameUtil.mazeBaseFinished)
			{
				if (input.upKey || input.wKey) Step(0);
				else if (input.downKey || input.sKey) Step(4);
				else if (input.aKey) Step(6);
				else if (input.dKey) Step(2);
				else if (input.leftKey) Turn(6);
				else if (input.rightKey) Turn(2);
			}
		}

		/// <summary>
		/// Moves one tile in the direction turned by offset eighths from the one faced.
		/// </summary>
		private void Step(int offset)
		{
			int side = (GameState.player3dDirection + offset) % 8 / 2;
			int x = GameState.player3dX + MiniGameUtil.SIDE_X[side];
			int z = GameState.player3dZ + MiniGameUtil.SIDE_Z[side];

			if (GameState.wall3dTiles[x, z] != 0)
			{
				beeper.BeepError();
			}
			else
			{
				GameState.player3dX = x;
				GameState.player3dZ = z;
				MiniGameUtil.mazeBaseSteps++;

				if (x == MiniGameUtil.MAZE_BASE_EXIT && z == MiniGameUtil.MAZE_BASE_EXIT)
				{
					MiniGameUtil.mazeBaseFinished = true;
					beeper.BeepAcknowledge();
				}

				Turn(0);
			}
		}

		private void Turn(int offset)
		{
			GameState.player3dDirection = (byte)((GameState.player3dDirection + offset) % 8);
			MiniGameUtil.MarkMazeSeen();
			InteriorUtil.UpdateCamera();
		}
	}
}
