namespace Game
{
	/// <summary>
	/// The grave key opens and closes the captain's log; while it is open, Ctrl+up and Ctrl+down
	/// scroll it a line at a time.
	/// </summary>
	class CaptainsLogProcessor
	{
		private Input input;

		public CaptainsLogProcessor(Input input)
		{
			this.input = input;
		}

		public void Process()
		{
			if (!ProgramState.keyLock && !ProgramState.typing && input.gravKey)
			{
				GameState.captainsLogOpen = !GameState.captainsLogOpen;
				GameState.captainsLogLine = 0;
			}

			if (GameState.captainsLogOpen)
			{
				if (input.ctrlUpKey && GameState.captainsLogLine > 0)
				{
					GameState.captainsLogLine--;
				}
				else if (input.ctrlDownKey && GameState.captainsLogLine < ProgramState.MAX_CAPTAINS_LOG_LINES - 1 && GameState.captainsLog[GameState.captainsLogLine + 1] != null)
				{
					GameState.captainsLogLine++;
				}
			}
		}
	}
}
