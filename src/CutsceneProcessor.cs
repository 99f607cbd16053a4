namespace Game
{
	/// <summary>
	/// Plays the cutscene in GameState.cutsceneIndex slide by slide on a 10 ms tick, then returns
	/// to the game. Any key ends it early.
	/// </summary>
	class CutsceneProcessor
	{
		private Input input;
		private long lastTick = 0L;

		public CutsceneProcessor(Input input)
		{
			this.input = input;
		}

		public void Process()
		{
			CutsceneSlide[] slides = Resource.cutscenes[GameState.cutsceneIndex].slides;
			long currentTime = ProgramUtil.GetMillis();

			if (input.GetAnyKey())
			{
				GameState.cutsceneSlide = (byte)slides.Length;
			}
			else if (currentTime >= lastTick + 10L)
			{
				GameState.cutsceneFrame++;
				// A slide lasts displayFor + 1 ticks, as the intro's slides do.
				if (GameState.cutsceneFrame > slides[GameState.cutsceneSlide].displayFor)
				{
					GameState.cutsceneFrame = 0;
					GameState.cutsceneSlide++;
				}
				lastTick = currentTime;
			}

			if (GameState.cutsceneSlide >= slides.Length)
			{
				ProgramState.mode = Resource.Program.Game;
			}
		}
	}
}
