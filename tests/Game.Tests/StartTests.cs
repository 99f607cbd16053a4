/*
 * Drives the game's frame loop and reads the drawn screen back as text to check how the start of
 * the game behaves. Row joins the characters of one screen row, and Screen stacks all the rows
 * with line breaks. Each test calls Program.Initialise before running any frames, and the base
 * class points saves at a temporary folder.
 */
using System;
using System.Text;
using Game;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The start (job 1): the splash and the intro as the frame loop runs them, and a key that
    /// leaves the intro for the menu.
    /// </summary>
    public class StartTests : TempSaveFolder
    {
        internal static string Row(int y)
        {
            StringBuilder row = new StringBuilder();
            for (int x = 0; x < ProgramState.screenWidth; x++)
            {
                row.Append(Graphics2D.screen[x, y].Character);
            }
            return row.ToString();
        }

        internal static string Screen()
        {
            StringBuilder screen = new StringBuilder();
            for (int y = 0; y < ProgramState.screenHeight; y++)
            {
                screen.AppendLine(Row(y));
            }
            return screen.ToString();
        }

        [Fact]
        public void SplashCrossesTheScreenThenTheIntroStarts()
        {
            Program.Initialise();
            // After midScreenX frames the splash is still showing, with the first credits line on
            // the row just above the middle.
            for (int i = 0; i < ProgramState.midScreenX; i++)
            {
                Program.Frame();
            }

            Assert.Equal(Resource.Program.Splash, ProgramState.mode);
            Assert.Contains(ProgramState.language.GetText("credits1"), Row(ProgramState.midScreenY - 1));

            // A further screenWidth frames carry the splash past the edge of the screen, which
            // hands over to the intro.
            for (int i = 0; i < ProgramState.screenWidth; i++)
            {
                Program.Frame();
            }

            Assert.Equal(Resource.Program.Intro, ProgramState.mode);
        }

        [Fact]
        public void IntroTypesItsTextAndAKeyLeavesForTheMenu()
        {
            Program.Initialise();
            ProgramState.mode = Resource.Program.Intro;
            GameState.introSlide = 1;
            Slide slide = Resource.introSlides[1];
            // Setting textLength to topLineLength means a single frame shows the whole top line
            // instead of waiting for it to be typed out.
            slide.textLength = slide.topLineLength;
            Program.Frame();

            Assert.Contains(slide.topLine, Screen());

            // A space key fed as input is read on the next frame and leaves the intro.
            Program.input.Feed((int)ConsoleKey.Spacebar, ' ');
            Program.Frame();

            Assert.Equal(Resource.Program.Menu, ProgramState.mode);
        }
    }
}
