namespace Game
{
	/// <summary>
	/// Which actions the crew aboard can carry out. The captain flies the ship, so travel needs
	/// no one else; work on a surface and with the cargo needs a crew member of one of the
	/// positions listed for it. The first officer can stand in for every one, so a new crew can
	/// do everything.
	/// </summary>
	static class ActionUtil
	{
		/// <summary>
		/// {action id, crew position}: the positions (crewPosition in the language file) that can
		/// carry out each action, the specialist first. An action with no row needs no one.
		/// </summary>
		private static readonly byte[,] ACTION_CREW =
		{
			{ Constant.ACTION_COLLECT, 3 }, { Constant.ACTION_COLLECT, 5 }, { Constant.ACTION_COLLECT, 11 }, { Constant.ACTION_COLLECT, 1 },
			{ Constant.ACTION_MODIFY_WORLD, 3 }, { Constant.ACTION_MODIFY_WORLD, 5 }, { Constant.ACTION_MODIFY_WORLD, 1 },
			{ Constant.ACTION_MINE, 3 }, { Constant.ACTION_MINE, 5 }, { Constant.ACTION_MINE, 1 },
			{ Constant.ACTION_INVENTORY_MANAGEMENT, 5 }, { Constant.ACTION_INVENTORY_MANAGEMENT, 9 }, { Constant.ACTION_INVENTORY_MANAGEMENT, 1 },
			{ Constant.ACTION_PLAN_BUILD, 3 }, { Constant.ACTION_PLAN_BUILD, 4 }, { Constant.ACTION_PLAN_BUILD, 5 }, { Constant.ACTION_PLAN_BUILD, 1 }
		};
		/// <summary>
		/// The action that CanPerform last refused, which FlagCannotPerform explains.
		/// </summary>
		private static int refusedAction;

		public static bool CanPerform(int action)
		{
			bool listed = false;

			for (int i = 0; i < ACTION_CREW.GetLength(0); i++)
			{
				if (ACTION_CREW[i, 0] == action)
				{
					listed = true;

					for (int c = 0; c < GameState.crew.GetLength(0); c++)
					{
						// A slot with no species is empty.
						if (GameState.crew[c, 0] != 0 && GameState.crew[c, 1] == ACTION_CREW[i, 1])
						{
							return true;
						}
					}
				}
			}

			if (listed)
			{
				refusedAction = action;
			}

			return !listed;
		}

		/// <summary>
		/// The error beep and a warning naming the crew member the refused action needs.
		/// </summary>
		public static void FlagCannotPerform(Beeper beeper)
		{
			beeper.BeepError();

			for (int i = 0; i < ACTION_CREW.GetLength(0); i++)
			{
				if (ACTION_CREW[i, 0] == refusedAction)
				{
					ProgramUtil.SetWarning(ProgramState.language.GetText("cannotPerform", ProgramState.language.GetText("crewPosition" + ACTION_CREW[i, 1])));
					return;
				}
			}
		}
	}
}
