namespace Game.Spacejack
{
	/// <summary>
	/// Spacejack, twenty-one against the dealer: H draws a card, and over 21 the player is bust
	/// and loses; S stands, and the dealer draws to 17, is bust over 21, and otherwise the nearer
	/// to 21 wins. Space or Enter deals the next round once this one has ended.
	/// </summary>
	class SpacejackProcessor
	{
		private Beeper beeper;
		private Input input;

		public SpacejackProcessor(Input input, Beeper beeper)
		{
			this.input = input;
			this.beeper = beeper;
		}

		public void Process()
		{
			if (!ProgramState.typing)
			{
				if (MiniGameUtil.spacejackResult != null)
				{
					if (input.spaceKey || input.enterKey)
					{
						beeper.BeepMessage();
						MiniGameUtil.ResetSpacejack();
					}
				}
				else if (input.hKey)
				{
					beeper.BeepMessage();
					MiniGameUtil.spacejackPlayer[MiniGameUtil.spacejackPlayerCount++] = MiniGameUtil.NextCard();

					if (MiniGameUtil.HandValue(MiniGameUtil.spacejackPlayer, MiniGameUtil.spacejackPlayerCount) > 21)
					{
						MiniGameUtil.spacejackResult = "spacejackBust";
						beeper.BeepError();
					}
				}
				else if (input.sKey)
				{
					Stand();
				}
			}
		}

		private void Stand()
		{
			while (MiniGameUtil.HandValue(MiniGameUtil.spacejackDealer, MiniGameUtil.spacejackDealerCount) < 17)
			{
				MiniGameUtil.spacejackDealer[MiniGameUtil.spacejackDealerCount++] = MiniGameUtil.NextCard();
			}

			int player = MiniGameUtil.HandValue(MiniGameUtil.spacejackPlayer, MiniGameUtil.spacejackPlayerCount);
			int dealer = MiniGameUtil.HandValue(MiniGameUtil.spacejackDealer, MiniGameUtil.spacejackDealerCount);

			if (dealer > 21 || player > dealer)
			{
				MiniGameUtil.spacejackResult = "spacejackWin";
				beeper.BeepAcknowledge();
			}
			else if (player == dealer)
			{
				MiniGameUtil.spacejackResult = "spacejackPush";
				beeper.BeepMessage();
			}
			else
			{
				MiniGameUtil.spacejackResult = "spacejackLose";
				beeper.BeepError();
			}
		}
	}
}
