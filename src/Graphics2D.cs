using System;
using System.Text;

namespace Game
{
    /// <summary>
    /// The screen buffer and the members that draw into it and present it. Every draw clips
    /// silently at the screen's edges. Characters and text keep the background of the cells they
    /// cover; boxes set it.
    /// </summary>
    internal static class Graphics2D
    {
        /// <summary>
        /// The screen, x first.
        /// </summary>
        public static Cell[,] screen = new Cell[ProgramState.screenWidth, ProgramState.screenHeight];

        /// <summary>
        /// The foreground of a hotkey letter while highlightCharacterMode is off.
        /// </summary>
        private const short HIGHLIGHT_COLOUR = 14;
        /// <summary>
        /// Arrows clockwise from up in 45 degree steps, and the same counter-clockwise.
        /// </summary>
        private const string ARROWS = "↑↗→↘↓↙←↖";
        private const string ARROWS_COUNTER_CLOCKWISE = "↑↖←↙↓↘→↗";
        /// <summary>
        /// ANSI colour offsets of colours 0-7, whose ConsoleColor numbering swaps red and blue.
        /// </summary>
        private static readonly int[] ANSI_COLOURS = { 0, 4, 2, 6, 1, 5, 3, 7 };
        private const string LINE_BREAK = "<br/>";
        private const int MARQUEE_STEP_MILLIS = 150;

        /// <summary>
        /// Wipes the screen to blanks on ProgramState.wipeColour.
        /// </summary>
        public static void Clear()
        {
            for (int x = 0; x < ProgramState.screenWidth; x++)
            {
                for (int y = 0; y < ProgramState.screenHeight; y++)
                {
                    screen[x, y] = new Cell { Character = ' ', FrontColour = 15, BackColour = ProgramState.wipeColour };
                }
            }
        }

        /// <summary>
        /// Writes the screen to the console, clipped to the console window. Windows consoles get
        /// the colours through the Console properties, run by run; elsewhere (and whenever output
        /// is redirected) the frame goes out as one string with ANSI colour codes.
        /// </summary>
        public static void Flush()
        {
            int width = ProgramState.screenWidth, height = ProgramState.screenHeight;
            if (!Console.IsOutputRedirected)
            {
                width = Math.Min(width, Console.WindowWidth);
                height = Math.Min(height, Console.WindowHeight);
            }
            bool useConsoleColours = ProgramState.isWindows && !Console.IsOutputRedirected;
            if (ProgramState.refreshLinuxTerminalOnDraw && !ProgramState.isWindows)
            {
                Console.Clear();
            }

            StringBuilder text = new StringBuilder();
            for (int y = 0; y < height; y++)
            {
                if (useConsoleColours) { Console.SetCursorPosition(0, y); }
                else { text.Append("\u001b[").Append(y + 1).Append(";1H"); }

                int x = 0;
                while (x < width)
                {
                    short front = screen[x, y].FrontColour, back = screen[x, y].BackColour;
                    if (!useConsoleColours)
                    {
                        text.Append("\u001b[").Append((front > 7 ? 90 : 30) + ANSI_COLOURS[front & 7]).Append(';').Append((back > 7 ? 100 : 40) + ANSI_COLOURS[back & 7]).Append('m');
                    }
                    // A run is every following cell with the same two colours. A terminal does not
                    // print '\0' (a cell never drawn, or a character missing from a table), so it
                    // goes out as a blank.
                    for (; x < width && screen[x, y].FrontColour == front && screen[x, y].BackColour == back; x++)
                    {
                        text.Append(screen[x, y].Character == '\0' ? ' ' : screen[x, y].Character);
                    }
                    if (useConsoleColours)
                    {
                        Console.ForegroundColor = (ConsoleColor)front;
                        Console.BackgroundColor = (ConsoleColor)back;
                        Console.Write(text.ToString());
                        text.Clear();
                    }
                }
            }

            if (useConsoleColours) { Console.ResetColor(); }
            else { Console.Write(text.Append("\u001b[0m").ToString()); }
        }

        private static bool OnScreen(int x, int y)
        {
            return x >= 0 && y >= 0 && x < ProgramState.screenWidth && y < ProgramState.screenHeight;
        }

        private static int Length(string text)
        {
            return text == null ? 0 : text.Length;
        }

        public static void DrawCharacter(char character, int x, int y)
        {
            DrawCharacter(15, character, x, y);
        }

        /// <summary>
        /// Sets the character and its colour; the cell keeps its background.
        /// </summary>
        public static void DrawCharacter(short frontColour, char character, int x, int y)
        {
            if (OnScreen(x, y))
            {
                screen[x, y].Character = character;
                screen[x, y].FrontColour = frontColour;
            }
        }

        public static void DrawCharacter(short frontColour, short backColour, char character, int x, int y)
        {
            if (OnScreen(x, y))
            {
                screen[x, y] = new Cell { Character = character, FrontColour = frontColour, BackColour = backColour };
            }
        }

        public static void DrawCharacterRaw(short frontColour, char character, int x, int y)
        {
            DrawCharacter(frontColour, character, x, y);
        }

        public static void SetBackgroundRaw(short backColour, int x, int y)
        {
            if (OnScreen(x, y))
            {
                screen[x, y].BackColour = backColour;
            }
        }

        /// <summary>
        /// A reflection: the character in dark grey.
        /// </summary>
        public static void DrawShadowCharacter(char character, int x, int y)
        {
            DrawCharacter(8, character, x, y);
        }

        public static void DrawText(string text, int x, int y, char hotkey = ' ')
        {
            DrawHotkeyText(text, 15, x, y, hotkey);
        }

        /// <summary>
        /// The last character lands on column x.
        /// </summary>
        public static void DrawRightText(string text, int x, int y, char hotkey = ' ')
        {
            DrawHotkeyText(text, 15, x - Length(text) + 1, y, hotkey);
        }

        public static void DrawCentreText(string text, int x, int y, char hotkey = ' ')
        {
            DrawHotkeyText(text, 15, x - Length(text) / 2, y, hotkey);
        }

        public static void DrawColouredText(string text, short colour, int x, int y)
        {
            DrawHotkeyText(text, colour, x, y, ' ');
        }

        public static void DrawColouredRightText(string text, short colour, int x, int y)
        {
            DrawHotkeyText(text, colour, x - Length(text) + 1, y, ' ');
        }

        /// <summary>
        /// Draws text from x, highlighting the first letter that matches the hotkey regardless of
        /// case: in HIGHLIGHT_COLOUR, or in inverse video when highlightCharacterMode is on. A key
        /// of ' ' (Space, or no key) highlights nothing, and neither does a key missing from the
        /// text.
        /// </summary>
        private static void DrawHotkeyText(string text, short colour, int x, int y, char hotkey)
        {
            if (text == null) { return; }
            int hotkeyIndex = hotkey == ' ' ? -1 : text.ToLowerInvariant().IndexOf(char.ToLowerInvariant(hotkey));
            for (int i = 0; i < text.Length; i++)
            {
                if (i == hotkeyIndex && OnScreen(x + i, y))
                {
                    if (ProgramState.highlightCharacterMode) { DrawCharacter(screen[x + i, y].BackColour, colour, text[i], x + i, y); }
                    else { DrawCharacter(HIGHLIGHT_COLOUR, text[i], x + i, y); }
                }
                else
                {
                    DrawCharacter(colour, text[i], x + i, y);
                }
            }
        }

        /// <summary>
        /// Lines are separated by "&lt;br/&gt;" and drawn one under the other from y.
        /// </summary>
        public static void DrawMultilineText(string text, int x, int y)
        {
            if (text == null) { return; }
            string[] lines = text.Split(LINE_BREAK);
            for (int i = 0; i < lines.Length; i++)
            {
                DrawText(lines[i], x, y + i);
            }
        }

        /// <summary>
        /// Scrolls the text from right to left through the cells x1 to x2 of row y, one cell every
        /// MARQUEE_STEP_MILLIS, entering and leaving the window completely before it starts again.
        /// </summary>
        public static void DrawMarquee(string text, int x1, int y, int x2)
        {
            if (text == null) { return; }
            int width = x2 - x1 + 1;
            int offset = (int)(ProgramUtil.GetMillis() / MARQUEE_STEP_MILLIS % (text.Length + width));
            for (int i = 0; i < width; i++)
            {
                int index = i + offset - width;
                if (index >= 0 && index < text.Length)
                {
                    DrawCharacter(15, text[index], x1 + i, y);
                }
            }
        }

        /// <summary>
        /// A filled rectangle, corners inclusive: blanks on the colour.
        /// </summary>
        public static void DrawBox(short colour, int x1, int y1, int x2, int y2)
        {
            for (int x = Math.Max(x1, 0); x <= Math.Min(x2, ProgramState.screenWidth - 1); x++)
            {
                for (int y = Math.Max(y1, 0); y <= Math.Min(y2, ProgramState.screenHeight - 1); y++)
                {
                    screen[x, y] = new Cell { Character = ' ', FrontColour = colour, BackColour = colour };
                }
            }
        }

        public static void DrawBox(int colour, int x1, int y1, int x2, int y2)
        {
            DrawBox((short)colour, x1, y1, x2, y2);
        }

        public static void DrawBox(ConsoleColor colour, int x1, int y1, int x2, int y2)
        {
            DrawBox((short)colour, x1, y1, x2, y2);
        }

        /// <summary>
        /// A filled rectangle whose four corner cells are quarter blocks over the background
        /// that was there, so the corners look rounded.
        /// </summary>
        public static void DrawRoundedBox(short colour, int x1, int y1, int x2, int y2)
        {
            DrawBox(colour, x1 + 1, y1, x2 - 1, y2);
            DrawBox(colour, x1, y1 + 1, x1, y2 - 1);
            DrawBox(colour, x2, y1 + 1, x2, y2 - 1);
            DrawCharacter(colour, '▗', x1, y1);
            DrawCharacter(colour, '▖', x2, y1);
            DrawCharacter(colour, '▝', x1, y2);
            DrawCharacter(colour, '▘', x2, y2);
        }

        public static void DrawRoundedBox(int colour, int x1, int y1, int x2, int y2)
        {
            DrawRoundedBox((short)colour, x1, y1, x2, y2);
        }

        public static void DrawRoundedBox(ConsoleColor colour, int x1, int y1, int x2, int y2)
        {
            DrawRoundedBox((short)colour, x1, y1, x2, y2);
        }

        /// <summary>
        /// A rounded box from (x, y) to (x + length + 3, y + 2) with the text at (x + 2, y + 1).
        /// Every style draws the same button.
        /// </summary>
        public static void DrawButton(string text, short colour, int x, int y, int style = 0, char hotkey = ' ')
        {
            DrawRoundedBox(colour, x, y, x + Length(text) + 3, y + 2);
            DrawText(text, x + 2, y + 1, hotkey);
        }

        public static void DrawButton(string text, ConsoleColor colour, int x, int y, int style = 0, char hotkey = ' ')
        {
            DrawButton(text, (short)colour, x, y, style, hotkey);
        }

        /// <summary>
        /// A button holding several "&lt;br/&gt;"-separated lines, with pad blank columns on
        /// either side of the longest line and one blank row above and below.
        /// </summary>
        public static void DrawMultilineButton(string text, short colour, int x, int y, int pad)
        {
            string[] lines = (text ?? "").Split(LINE_BREAK);
            int width = 0;
            foreach (string line in lines)
            {
                width = Math.Max(width, line.Length);
            }
            DrawRoundedBox(colour, x, y, x + width + 2 * pad - 1, y + lines.Length + 1);
            DrawMultilineText(text, x + pad, y + 1);
        }

        public static void DrawMultilineButton(string text, ConsoleColor colour, int x, int y, int pad)
        {
            DrawMultilineButton(text, (short)colour, x, y, pad);
        }

        /// <summary>
        /// A line with both ends included, in a glyph that follows its slope. Odd styles draw it
        /// dotted, so the two halves of a link (styles 0 and 1) tell its direction.
        /// </summary>
        public static void DrawLine(short colour, int x1, int y1, int x2, int y2, byte style = 0)
        {
            int dx = Math.Abs(x2 - x1), dy = Math.Abs(y2 - y1);
            char glyph = style % 2 == 1 ? '·' : dx >= 2 * dy ? '─' : dy >= 2 * dx ? '│' : (x2 - x1) * (y2 - y1) > 0 ? '\\' : '/';
            DrawLineOf(glyph, colour, x1, y1, x2, y2);
        }

        public static void DrawThickLine(short colour, int x1, int y1, int x2, int y2)
        {
            DrawLineOf('█', colour, x1, y1, x2, y2);
        }

        public static void DrawHorizontalLine(char character, short colour, int x1, int y, int x2)
        {
            DrawLineOf(character, colour, x1, y, x2, y);
        }

        /// <summary>
        /// Bresenham's line from (x1, y1) to (x2, y2), both included.
        /// </summary>
        private static void DrawLineOf(char character, short colour, int x1, int y1, int x2, int y2)
        {
            int dx = Math.Abs(x2 - x1), dy = -Math.Abs(y2 - y1);
            int stepX = x1 < x2 ? 1 : -1, stepY = y1 < y2 ? 1 : -1;
            int error = dx + dy;
            while (true)
            {
                DrawCharacter(colour, character, x1, y1);
                if (x1 == x2 && y1 == y2) { return; }
                int doubleError = 2 * error;
                if (doubleError >= dy) { error += dy; x1 += stepX; }
                if (doubleError <= dx) { error += dx; y1 += stepY; }
            }
        }

        /// <summary>
        /// Directions 0-3 clockwise from up.
        /// </summary>
        public static char GetArrow4(byte direction)
        {
            return ARROWS[direction % 4 * 2];
        }

        /// <summary>
        /// Directions 0-7 clockwise from up in 45 degree steps.
        /// </summary>
        public static char GetArrow8(byte direction)
        {
            return ARROWS[direction % 8];
        }

        /// <summary>
        /// Directions 0-12 clockwise from up in 30 degree steps (12 is up again), shown by the
        /// nearest of the eight arrows.
        /// </summary>
        public static char GetArrow12(byte direction)
        {
            return ARROWS[(direction % 12 * 30 + 22) / 45 % 8];
        }

        /// <summary>
        /// Degrees counter-clockwise from up: 0 up, 90 left, 180 down, 270 right.
        /// </summary>
        public static char GetArrowDirection(int degrees)
        {
            return ARROWS_COUNTER_CLOCKWISE[(degrees % 360 + 360 + 22) / 45 % 8];
        }

        /// <summary>
        /// Four pointers around the cell (x, y), which the caller draws.
        /// </summary>
        public static void DrawPanMarker(int x, int y)
        {
            DrawCharacter(15, '►', x - 1, y);
            DrawCharacter(15, '◄', x + 1, y);
            DrawCharacter(15, '▼', x, y - 1);
            DrawCharacter(15, '▲', x, y + 1);
        }

        /// <summary>
        /// Covers the 59 by 14 database page again; DatabaseProcessor then clears the mask cell by
        /// cell so the page fades in.
        /// </summary>
        public static void RefreshDatabaseFade()
        {
            GameState.databaseFadeImage = new bool[59, 14];
            for (int x = 0; x < 59; x++)
            {
                for (int y = 0; y < 14; y++)
                {
                    GameState.databaseFadeImage[x, y] = true;
                }
            }
        }
    }
}
