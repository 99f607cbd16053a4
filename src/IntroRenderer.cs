/*
 * Draws the current intro slide, or nothing once introSlide is past the last slide. Each frame the
 * off-screen buffer is wiped to the slide's colour, its puppets are buffered and the buffer drawn,
 * a 16-cell border is boxed over the edges, the slide's three text lines are revealed as typed
 * text, and the fade image is drawn over the screen in four quadrants.
 */
namespace Game
{
	class IntroRenderer
	{
		public void Draw()
		{
			if (GameState.introSlide < Resource.introSlides.Length)
			{
				Slide slide = Resource.introSlides[GameState.introSlide];

				ImageDrawUtil.WipeBuffer(GameState.bufferedIntroImage, slide.wipeColour);

				if (slide.slidePuppets != null)
				{
					foreach (SlidePuppet puppet in slide.slidePuppets)
					{
						// A vibrating puppet is shifted one cell right or left depending on
						// GameState.vibrate, and every puppet's y is doubled when buffered.
						ImageDrawUtil.BufferImage(
							GameState.bufferedIntroImage,
							puppet.image,
							(int)puppet.x + (puppet.vibrate ? (GameState.vibrate ? 1 : -1) : 0),
							(int)puppet.y * 2);
					}
				}

				ImageDrawUtil.DrawImage(GameState.bufferedIntroImage, 0, 0);

				Graphics2D.DrawBox(0, 0, 0, 16, ProgramState.screenHeight);
				Graphics2D.DrawBox(0, ProgramState.screenWidth - 16, 0, ProgramState.screenWidth, ProgramState.screenHeight);
				Graphics2D.DrawBox(0, 16, 0, ProgramState.screenWidth - 16, 16);
				Graphics2D.DrawBox(0, 16, ProgramState.screenHeight - 16, ProgramState.screenWidth - 16, ProgramState.screenHeight);

				// textLength counts characters revealed across the three lines in turn: with line
				// lengths 10 and 8 and textLength 14, the top line shows in full, the middle shows
				// 4 characters and the bottom stays hidden until textLength passes 18.
				if (slide.topLine.Length > 0)
				{
					if (slide.textLength < slide.topLineLength)
					{
						Graphics2D.DrawText(slide.topLine.Substring(0, slide.textLength), slide.textX, slide.textY);
					}
					else
					{
						Graphics2D.DrawText(slide.topLine, slide.textX, slide.textY);
					}
				}

				if (slide.middleLine.Length > 0 && slide.textLength > slide.topLineLength)
				{
					if (slide.textLength - slide.topLineLength < slide.middleLineLength)
					{
						Graphics2D.DrawText(slide.middleLine.Substring(0, slide.textLength - slide.topLineLength), slide.textX, slide.textY + 1);
					}
					else
					{
						Graphics2D.DrawText(slide.middleLine, slide.textX, slide.textY + 1);
					}
				}

				if (slide.bottomLine.Length > 0 && slide.textLength > slide.topLineLength + slide.middleLineLength)
				{
					if (slide.textLength - slide.topLineLength - slide.middleLineLength < slide.bottomLineLength)
					{
						Graphics2D.DrawText(slide.bottomLine.Substring(0, slide.textLength - slide.topLineLength - slide.middleLineLength), slide.textX, slide.textY + 2);
					}
					else
					{
						Graphics2D.DrawText(slide.bottomLine, slide.textX, slide.textY + 2);
					}
				}

				ImageDrawUtil.DrawImage(GameState.fadeImage, 0, 0);
				ImageDrawUtil.DrawImage(GameState.fadeImage, ProgramState.midScreenX, 0);
				ImageDrawUtil.DrawImage(GameState.fadeImage, 0, ProgramState.midScreenY);
				ImageDrawUtil.DrawImage(GameState.fadeImage, ProgramState.midScreenX, ProgramState.midScreenY);
			}
		}
	}
}
