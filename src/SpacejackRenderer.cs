namespace Game.Spacejack
{
	/// <summary>
	/// Draws the Spacejack table over the whole screen: the dealer's cards above the player's,
	/// the dealer's second card face down until the round ends.
	/// </summary>
	class SpacejackRenderer
	{
		private static readonly string[] RANKS = { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };
		private const string SUITS = "♠♥♦♣";

		public void Draw()
		{
			bool ended = MiniGameUtil.spacejackResult != null;
			int dealer = MiniGameUtil.HandValue(MiniGameUtil.spacejackDealer, MiniGameUtil.spacejackDealerCount);
			int player = MiniGameUtil.HandValue(MiniGameUtil.spacejackPlayer, MiniGameUtil.spacejackPlayerCount);

			Graphics2D.DrawBox(2, 0, 0, ProgramState.screenWidth - 1, ProgramState.screenHeight - 1);
			Graphics2D.DrawCentreText(ProgramState.language.GetText("sdarsSpacejack"), ProgramState.midScreenX, ProgramState.midScreenY - 14);

			Graphics2D.DrawCentreText(ProgramState.language.GetText("spacejackDealer", ended ? dealer.ToString() : "?"), ProgramState.midScreenX, ProgramState.midScreenY - 10);
			DrawHand(MiniGameUtil.spacejackDealer, MiniGameUtil.spacejackDealerCount, !ended, ProgramState.midScreenY - 8);

			Graphics2D.DrawCentreText(ProgramState.language.GetText("spacejackHand", player), ProgramState.midScreenX, ProgramState.midScreenY + 1);
			DrawHand(MiniGameUtil.spacejackPlayer, MiniGameUtil.spacejackPlayerCount, false, ProgramState.midScreenY + 3);

			if (ended)
			{
				Graphics2D.DrawCentreText(ProgramState.language.GetText(MiniGameUtil.spacejackResult), ProgramState.midScreenX, ProgramState.midScreenY + 9);
			}

			Graphics2D.DrawCentreText(ProgramState.language.GetText(ended ? "spacejackDealHelp" : "spacejackHelp"), ProgramState.midScreenX, ProgramState.midScreenY + 12);
		}

		/// <summary>
		/// The cards side by side, centred, each a white card of five by four cells; hearts and
		/// diamonds in red.
		/// </summary>
		private void DrawHand(byte[] cards, int count, bool hideSecond, int y)
		{
			int x = ProgramState.midScreenX - 3 * count;

			for (int i = 0; i < count; i++, x += 6)
			{
				if (hideSecond && i == 1)
				{
					Graphics2D.DrawBox(1, x, y, x + 4, y + 3);
				}
				else
				{
					short colour = (short)(cards[i] / 13 == 1 || cards[i] / 13 == 2 ? 12 : 0);
					Graphics2D.DrawBox(15, x, y, x + 4, y + 3);
					Graphics2D.DrawColouredText(RANKS[cards[i] % 13], colour, x + 1, y + 1);
					Graphics2D.DrawColouredText(SUITS[cards[i] / 13].ToString(), colour, x + 3, y + 2);
				}
			}
		}
	}
}
