namespace Game
{
	/// <summary>
	/// R opens the transmissions panel on the newest transmission, then steps back through the
	/// older ones, and closes after the oldest. A transmission shown is marked seen.
	/// </summary>
	class TransmissionsProcessor
	{
		private Input input;

		public TransmissionsProcessor(Input input)
		{
			this.input = input;
		}

		public void Process()
		{
			if (!ProgramState.keyLock && !ProgramState.typing && input.rKey && GameState.transmissions != null && GameState.transmissions.Count > 0)
			{
				if (!GameState.transmissionsOpen)
				{
					GameState.transmissionsOpen = true;
					GameState.viewingTransmission = GameState.transmissions.Count - 1;
				}
				else if (GameState.viewingTransmission > 0)
				{
					GameState.viewingTransmission--;
				}
				else
				{
					GameState.transmissionsOpen = false;
					GameState.viewingTransmission = GameState.transmissions.Count - 1;
				}

				// A short burst of static as the panel changes.
				GameState.transmissionStaticUpdate = ProgramUtil.GetMillis() + 500L;
			}

			if (GameState.transmissionsOpen)
			{
				GameUtil.GetCurrentTransmission().seen = true;
			}
		}
	}
}
