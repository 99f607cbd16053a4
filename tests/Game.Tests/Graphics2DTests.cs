/*
 * Draws into Graphics2D.screen, the cell buffer the screens render from, and reads cells back to
 * check characters and colours. The constructor resets the wipe colour and the highlight mode
 * before clearing, so every test starts from a blank buffer in colour mode. W and H are read once
 * from ProgramState, when the class is first used.
 */
using System.Text;
using Game;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The drawing rules the screens rest on: alignment, clipping at the screen's edges, the
    /// hotkey highlight and the menus' layout.
    /// </summary>
    public class Graphics2DTests
    {
        private static readonly int W = ProgramState.screenWidth, H = ProgramState.screenHeight;

        public Graphics2DTests()
        {
            ProgramState.wipeColour = 0;
            ProgramState.highlightCharacterMode = false;
            Graphics2D.Clear();
        }

        /// <summary>
        /// Reads length characters across row y from x; it does no bounds checks, so callers keep
        /// to the screen.
        /// </summary>
        private static string Text(int x, int y, int length)
        {
            StringBuilder text = new StringBuilder();
            for (int i = x; i < x + length; i++)
            {
                text.Append(Graphics2D.screen[i, y].Character);
            }
            return text.ToString();
        }

        [Fact]
        public void RightTextEndsOnXAndCentreTextStartsHalfItsLengthBefore()
        {
            // Right text ends on x: "abcd" at 20 fills columns 17 to 20.
            Graphics2D.DrawRightText("abcd", 20, 1);
            // Centre text starts half its length before x: "abcd" at 20 fills columns 18 to 21.
            Graphics2D.DrawCentreText("abcd", 20, 2);

            Assert.Equal(" abcd ", Text(16, 1, 6));
            Assert.Equal(" abcd ", Text(17, 2, 6));
        }

        [Fact]
        public void DrawsPastTheEdgesAreClippedAndDoNotWrap()
        {
            // Only 'x' fits in the last column; the rest is dropped, not wrapped onto row 1.
            Graphics2D.DrawText("xyz", W - 1, 0);
            // Right text ending at 1 would start at -1, so 'a' is clipped and "bc" lands in
            // columns 0 and 1.
            Graphics2D.DrawRightText("abc", 1, 3);
            Graphics2D.DrawText("q", 3, H);
            Graphics2D.DrawText("q", 3, -1);
            // A line from -10 to W + 10 covers the whole of row 5 and nothing outside it.
            Graphics2D.DrawLine(15, -10, 5, W + 10, 5);
            // A box running off the bottom-right corner draws only its cells on screen.
            Graphics2D.DrawRoundedBox(4, W - 3, H - 2, W + 5, H + 5);
            Graphics2D.DrawButton("off", 4, -3, H - 1);

            Assert.Equal('x', Graphics2D.screen[W - 1, 0].Character);
            Assert.Equal(' ', Graphics2D.screen[0, 1].Character);
            Assert.Equal("bc ", Text(0, 3, 3));
            Assert.Equal(new string('─', W), Text(0, 5, W));
            // The corner's quarter block sits on the background colour, while the clipped box's
            // inside still reaches the screen's last cell in colour 4.
            Assert.Equal('▗', Graphics2D.screen[W - 3, H - 2].Character);
            Assert.Equal(0, Graphics2D.screen[W - 3, H - 2].BackColour);
            Assert.Equal(4, Graphics2D.screen[W - 1, H - 1].BackColour);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TheHotkeyIsHighlightedInColourOrInInverseVideo(bool inverse)
        {
            ProgramState.highlightCharacterMode = inverse;
            Graphics2D.DrawBox(1, 0, 0, 10, 1);
            // The hotkey 'A' matches the lowercase 'a' of "Leave", the cell at column 2.
            Graphics2D.DrawText("Leave", 0, 0, 'A');
            // With a space as the hotkey, the letters of "a a" keep the box's plain colours.
            Graphics2D.DrawText("a a", 0, 1, ' ');

            Cell key = Graphics2D.screen[2, 0], other = Graphics2D.screen[1, 0];
            Assert.Equal("Leave", Text(0, 0, 5));
            Assert.Equal(15, other.FrontColour);
            Assert.Equal(1, other.BackColour);
            // In inverse mode the key cell swaps the box's colours, 15 on 1 becoming 1 on 15; in
            // colour mode its background stays 1 and only its text colour changes.
            Assert.Equal(inverse ? 15 : 1, key.BackColour);
            Assert.True(inverse ? key.FrontColour == 1 : key.FrontColour != 15);
            Assert.Equal(15, Graphics2D.screen[0, 1].FrontColour);
            Assert.Equal(1, Graphics2D.screen[0, 1].BackColour);
        }

        [Fact]
        public void MenusEndAboveYAndTickInEntryByEntry()
        {
            ProgramState.language = new Language("english");
            ProgramState.uiAnimation = true;
            // Menus animate from the Sdars tick counter, so it is reset before the ticks are set
            // by hand.
            Sdars.Reset();
            Sdars.lastAction = 0;
            SdarsButton[] menu = Sdars.SHOP_GENERAL_MENU;
            string first = ProgramState.language.GetText(menu[0].Label);
            string last = ProgramState.language.GetText(menu[menu.Length - 1].Label);

            // At tick 1 only the first entry has appeared: a menu ending above H starts at row H
            // minus its length, and row H - 1 is still blank.
            Sdars.ticks = 1;
            SdarsDrawUtil.DrawMenu(menu, 0, H, false, false);
            Assert.Equal(first, Text(2, H - menu.Length, first.Length));
            Assert.Equal(' ', Graphics2D.screen[2, H - 1].Character);

            Sdars.ticks = Sdars.MAX_TICKS;
            SdarsDrawUtil.DrawMenu(menu, 0, H, false, false);
            // Drawn against the right edge at W - 1, the last row is filled up to W - 2 in the
            // action colour, and the column at x itself stays on background.
            SdarsDrawUtil.DrawMenu(menu, W - 1, H, false, true);
            Assert.Equal(last, Text(2, H - 1, last.Length));
            Assert.Equal((short)ProgramState.actionInterfaceColour, Graphics2D.screen[W - 2, H - 1].BackColour);
            Assert.Equal(0, Graphics2D.screen[W - 1, H - 1].BackColour);
        }
    }
}
