namespace Game
{
	/// <summary>
	/// Moves the story through its opening stages, 0 to 7 of StoryConstant, as the player finds the
	/// station, buys, sets a mine on a mineral, supplies it, builds and supplies a refinery, with a
	/// hint at each step. The later stages move where the game reaches them.
	/// </summary>
	class StoryProcessor
	{
		public void Process()
		{
			if (GameState.systems == null)
			{
				return;
			}

			switch (GameState.storyPoint)
			{
				case StoryConstant.LOOKING_FOR_STATION:
					// The first hint is also the first transmission, which the system view needs
					// before it lets the ship leave.
					if (GameState.transmissions == null || GameState.transmissions.Count == 0)
					{
						SendHint();
					}
					else if (GameUtil.CanDock(GameUtil.GetCurrentEntity()))
					{
						Advance();
					}
					break;
				case StoryConstant.HAVE_FOUND_STATION:
					if (HasAnyItem())
					{
						Advance();
					}
					break;
				case StoryConstant.HAVE_BOUGHT_STUFF:
					if (ActiveTileExists(105))
					{
						Advance();
					}
					break;
				case StoryConstant.MINE_ON_MINERAL:
					if (GameState.suppliedMineFlag)
					{
						Advance();
					}
					break;
				case StoryConstant.MINE_POWERED:
					if (ActiveTileExists(107))
					{
						Advance();
					}
					break;
				case StoryConstant.REFINERY_BUILT:
					if (GameState.suppliedRefineryFlag)
					{
						Advance();
					}
					break;
				case StoryConstant.INTRO_COMPLETE:
					Advance();
					break;
			}
		}

		/// <summary>
		/// The next stage, and its hint.
		/// </summary>
		private void Advance()
		{
			GameState.storyPoint++;
			SendHint();
		}

		private void SendHint()
		{
			GameUtil.SendTransmission((byte)(GameState.doggos ? 27 : 0), ProgramState.language.GetText("story" + GameState.storyPoint));
		}

		private bool HasAnyItem()
		{
			for (int i = 0; i < ProgramState.INVENTORY_SIZE; i++)
			{
				if (GameState.inventory[i, 0] != 0)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Whether a machine of this tile stands anywhere in the cosmos, on the active-tile list.
		/// </summary>
		private bool ActiveTileExists(byte tile)
		{
			for (int i = 0; i < GameState.lastActiveTile; i++)
			{
				ActiveTile activeTile = GameState.activeTiles[i];
				if (activeTile.SystemIndex != -1 && GameState.systems[activeTile.SystemIndex].entities[activeTile.EntityIndex] != null
					&& GameState.systems[activeTile.SystemIndex].entities[activeTile.EntityIndex].GetAirRaw(activeTile.X, activeTile.Z) == tile)
				{
					return true;
				}
			}

			return false;
		}
	}
}
