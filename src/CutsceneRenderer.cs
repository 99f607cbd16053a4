namespace Game
{
	/// <summary>
	/// Draws the current cutscene slide: its three pictures side by side and its three lines of
	/// text below them.
	/// </summary>
	class CutsceneRenderer
	{
		public void Draw()
		{
			CutsceneSlide[] slides = Resource.cutscenes[GameState.cutsceneIndex].slides;

			if (GameState.cutsceneSlide < slides.Length)
			{
				CutsceneSlide slide = slides[GameState.cutsceneSlide];
				int third = ProgramState.screenWidth / 3;

				ImageDrawUtil.DrawImage(slide.image1, 0, 8);
				ImageDrawUtil.DrawImage(slide.image2, third, 8);
				ImageDrawUtil.DrawImage(slide.image3, third * 2, 8);
				Graphics2D.DrawCentreText(slide.topLine, ProgramState.midScreenX, ProgramState.screenHeight - 12);
				Graphics2D.DrawCentreText(slide.middleLine, ProgramState.midScreenX, ProgramState.screenHeight - 11);
				Graphics2D.DrawCentreText(slide.bottomLine, ProgramState.midScreenX, ProgramState.screenHeight - 10);
			}
		}
	}
}
