namespace Game
{
	/// <summary>
	/// Advances the menus' tick-in animation once every Sdars.TICK milliseconds.
	/// </summary>
	class SdarsProcessor
	{
		private long lastTick = 0L;

		public void Process()
		{
			long currentTime = ProgramUtil.GetMillis();
			if (currentTime >= lastTick + Sdars.TICK)
			{
				Sdars.Tick();
				lastTick = currentTime;
			}
		}
	}
}
