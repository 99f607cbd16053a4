/*
 * Draws the main menu in layers, each later layer over the earlier: the star field and orbiting
 * planet, the title, the button bar, then a window and finally the saving indicator and message
 * line. The window's box grows with windowScale, but its contents are placed from the fixed
 * full-size corner and only drawn once the scale reaches 1, so text never spills out of a
 * half-open box. menuMode picks the window, 1 to 5, and 0 shows none. The play and options
 * windows, and the credits and delete texts through DrawWindowText, share a layout: title at the
 * top, body two rows down, keys three rows above the bottom.
 */
using System;
using System.Threading.Tasks;

namespace Game
{
    /// <summary>
    /// Draws the menu from the state that MenuProcessor keeps: the moving background, the title
    /// and the button bar, the window of the current menuMode, and the message line.
    /// </summary>
    internal class MenuRenderer
    {
        /// <summary>
        /// The full window size. Each window's key line sits at y + WINDOW_HEIGHT - 3, and the play
        /// list's row count is derived from the height.
        /// </summary>
        private const int WINDOW_WIDTH = 72;
        private const int WINDOW_HEIGHT = 30;

        public void Draw()
        {
            this.DrawBackground();
            this.DrawTitle();
            this.DrawButtons();

            // The window grows with windowScale and shows its contents once it is full size.
            int width = (int)(WINDOW_WIDTH * GameState.windowScale);
            int height = (int)(WINDOW_HEIGHT * GameState.windowScale);
            // These use the full size, not the scaled one, so contents do not move while the box
            // grows; with midScreenX 60, x is 24 and contents start at column 26.
            int x = ProgramState.midScreenX - WINDOW_WIDTH / 2;
            int y = ProgramState.midScreenY - WINDOW_HEIGHT / 2;

            // The size check keeps a tiny scale from drawing a flat box; windowScale 0.02 gives
            // width 1 and height 0, so nothing is drawn.
            if (ProgramState.menuMode > 0 && width > 1 && height > 1)
            {
                Graphics2D.DrawRoundedBox(ProgramState.neutralInterfaceColour, ProgramState.midScreenX - width / 2, ProgramState.midScreenY - height / 2, ProgramState.midScreenX + width / 2, ProgramState.midScreenY + height / 2);
            }

            // Contents appear only at full scale, after the box has finished growing.
            if (GameState.windowScale >= 1)
            {
                switch (ProgramState.menuMode)
                {
                    case 1:
                        this.DrawPlay(x + 2, y + 1);
                        break;
                    case 2:
                        this.DrawGeneration(x + 2, y + 1);
                        break;
                    case 3:
                        this.DrawWindowText("creditsTitle", ProgramState.language.GetText("creditsText"), "creditsKeys", x + 2, y + 1);
                        break;
                    case 4:
                        this.DrawOptions(x + 2, y + 1);
                        break;
                    case 5:
                        // The delete window reads the highlighted entry, so highlightedCosmos must
                        // index an existing cosmos while menuMode is 5.
                        this.DrawWindowText("deleteTitle", ProgramState.language.GetText("deleteConfirm", GameState.cosmosInfos[GameState.highlightedCosmos].PrettyName), "deleteKeys", x + 2, y + 1);
                        break;
                }
            }

            this.DrawStatus();
        }

        /// <summary>
        /// The star field scrolls right with menuStarsX, and the menu planet circles its sun,
        /// passing behind it on the far half of its orbit. The scale grows with menuZoom.
        /// </summary>
        private void DrawBackground()
        {
            int fieldWidth = GameState.stars.GetLength(0);

            for (int x = 0; x < ProgramState.screenWidth; x++)
            {
                for (int y = 0; y < ProgramState.screenHeight; y++)
                {
                    // The double modulo keeps the column in range when x - menuStarsX is negative:
                    // with a field 200 wide, x 3 and menuStarsX 10, -7 % 200 is -7, and (-7 + 200)
                    // % 200 gives 193.
                    byte star = GameState.stars[((x - ProgramState.menuStarsX) % fieldWidth + fieldWidth) % fieldWidth, y];
                    if (star > 0)
                    {
                        Graphics2D.DrawCharacter(star == 1 ? (short)15 : star == 2 ? (short)7 : (short)8, '·', x, y);
                    }
                }
            }

            Graphics2D.DrawCharacter('\\', GameState.shootingStarX, GameState.shootingStarY);

            // Orbit coordinates become screen offsets, z used as screen y; planet.x 10 at menuZoom
            // 1.5 gives scale 3 and puts the planet 30 columns right of centre.
            float scale = ProgramState.menuZoom * 2;
            Entity planet = GameState.menuPlanet;
            int planetX = ProgramState.midScreenX + (int)(planet.x * scale);
            int planetY = ProgramState.midScreenY + (int)(planet.z * scale);

            // Drawn before the centre so the centre covers it; z exactly 0 counts as the near half
            // and is drawn after.
            if (planet.z < 0)
            {
                SpaceDrawUtil.DrawPlanet(planet, planetX, planetY, false, true, true, scale);
            }

            SpaceDrawUtil.DrawCentre(GameState.menuSystem.type, ProgramState.midScreenX, ProgramState.midScreenY, true, scale);

            if (planet.z >= 0)
            {
                SpaceDrawUtil.DrawPlanet(planet, planetX, planetY, false, true, true, scale);
            }
        }

        private void DrawTitle()
        {
            int y = (int)ProgramState.menuTitlePosition;
            string title = ProgramState.language.GetText("menuTitle");

            // The frame reaches three columns past each half of the title and one row above and
            // below it.
            Graphics2D.DrawRoundedBox(ProgramState.neutralInterfaceColour, ProgramState.midScreenX - title.Length / 2 - 3, y - 1, ProgramState.midScreenX + title.Length / 2 + 3, y + 1);
            Graphics2D.DrawCentreText(title, ProgramState.midScreenX, y);
        }

        /// <summary>
        /// The bar of menu keys, centred, sliding up from below the screen.
        /// </summary>
        private void DrawButtons()
        {
            string[] labels = { "menuPlay", "menuGenerate", "menuCredits", "menuOptions", "menuCommunity", "menuQuit" };
            // Keys match labels by index, so both arrays must keep the same order and length.
            char[] keys = { 'p', 'g', 'c', 'o', 'd', 'q' };
            int width = 0;

            for (int i = 0; i < labels.Length; i++)
            {
                // The community link is not offered on Unity.
                labels[i] = i == 4 && ProgramState.isUnity ? "" : ProgramState.language.GetText(labels[i]);
                // Each shown button takes its label length plus 5 columns, and a hidden one takes
                // none, so the bar stays centred; labels of 4 and 6 letters give width 20 and a
                // start 10 columns left of centre.
                width += labels[i].Length > 0 ? labels[i].Length + 5 : 0;
            }

            int x = ProgramState.midScreenX - width / 2;
            for (int i = 0; i < labels.Length; i++)
            {
                if (labels[i].Length > 0)
                {
                    Graphics2D.DrawButton(labels[i], ProgramState.actionInterfaceColour, x, (int)ProgramState.menuButtonPosition, 0, keys[i]);
                    x += labels[i].Length + 5;
                }
            }
        }

        private void DrawPlay(int x, int y)
        {
            Graphics2D.DrawText(ProgramState.language.GetText("playTitle"), x, y);

            if (ProgramState.loading)
            {
                Graphics2D.DrawText(ProgramState.language.GetText("loading"), x, y + 2);
            }
            else if (GameState.cosmosInfos == null || GameState.cosmosInfos.Length == 0)
            {
                Graphics2D.DrawText(ProgramState.language.GetText("playEmpty"), x, y + 2);
            }
            else
            {
                // The list scrolls so that the highlighted cosmos stays in view.
                int rows = WINDOW_HEIGHT - 6;
                int first = Math.Max(0, GameState.highlightedCosmos - rows + 1);

                for (int i = first; i < GameState.cosmosInfos.Length && i < first + rows; i++)
                {
                    this.DrawChoice(GameState.cosmosInfos[i].PrettyName, i == GameState.highlightedCosmos, x, y + 2 + i - first);
                }
            }

            Graphics2D.DrawText(ProgramState.language.GetText("playKeys"), x, y + WINDOW_HEIGHT - 3);
        }

        private void DrawGeneration(int x, int y)
        {
            Graphics2D.DrawText(ProgramState.language.GetText("generateTitle"), x, y);
            Graphics2D.DrawText(ProgramState.language.GetText("generateName", GameState.desiredCosmosName), x, y + 2);
            Graphics2D.DrawText(ProgramState.language.GetText("generateSpecies", ProgramState.language.GetText(GameState.doggos ? "speciesDoggos" : "speciesCattos")), x, y + 3);

            if (GameState.cosmosReadout != null)
            {
                Graphics2D.DrawMultilineText(GameState.cosmosReadout, x, y + 5);
            }

            // While generation runs the done line is hidden, even if justGenerated is still set.
            if (WriteUtil.generationThread.Status == TaskStatus.Running)
            {
                Graphics2D.DrawText(ProgramState.language.GetText("generating"), x, y + WINDOW_HEIGHT - 5);
            }
            else if (GameState.justGenerated)
            {
                Graphics2D.DrawText(ProgramState.language.GetText("generateDone"), x, y + WINDOW_HEIGHT - 5);
            }

            Graphics2D.DrawText(ProgramState.language.GetText("generateKeys"), x, y + WINDOW_HEIGHT - 3);
        }

        /// <summary>
        /// The options of this platform, each with its current value; the chosen one is
        /// highlighted.
        /// </summary>
        private void DrawOptions(int x, int y)
        {
            // The Unity list is chosen only when isWindows is also true; any platform that is not
            // Windows gets the Linux list.
            string[] options = ProgramState.isWindows ? (ProgramState.isUnity ? Constant.UNITY_OPTIONS : Constant.WINDOWS_OPTIONS) : Constant.LINUX_OPTIONS;

            Graphics2D.DrawText(ProgramState.language.GetText("optionsTitle"), x, y);

            for (int i = 0; i < options.Length; i++)
            {
                // The language key upper-cases the option's first letter: "uiAnimation" looks up
                // "optionUiAnimation". Each option string must be non-empty.
                string name = ProgramState.language.GetText("option" + char.ToUpper(options[i][0]) + options[i].Substring(1));
                this.DrawChoice(name, i == ProgramState.optionsChoice, x, y + 2 + i * 2);
                // Options sit two rows apart, each value in a column 40 to the right of the names.
                Graphics2D.DrawText(this.GetOptionValue(options[i]), x + 40, y + 2 + i * 2);
            }

            Graphics2D.DrawText(ProgramState.language.GetText("optionsKeys"), x, y + WINDOW_HEIGHT - 3);
        }

        private string GetOptionValue(string option)
        {
            switch (option)
            {
                case "language":
                    return ProgramState.language.GetText("languageName");
                case "autosave":
                    // Intervals up to 10000 show as off; larger ones are divided by 60000 with
                    // integer division, so 300000 shows 5.
                    return ProgramState.autosaveInterval > 10000 ? ProgramState.language.GetText("autosaveEvery", ProgramState.autosaveInterval / 60000) : ProgramState.language.GetText("off");
                case "obfuscateSave":
                    return this.OnOff(ProgramState.obfuscatePlayerData);
                case "transitionCinematicsMode":
                    // Mode numbers map to the keys level0, level1 and so on; music mode uses the
                    // same keys.
                    return ProgramState.language.GetText("level" + ProgramState.transitionCinematicsMode);
                case "uiAnimation":
                    return this.OnOff(ProgramState.uiAnimation);
                case "drawBackgroundEntities":
                    return this.OnOff(ProgramState.drawBackgroundEntities);
                case "interfaceBeep":
                    return this.OnOff(ProgramState.beeperOn);
                case "linuxWindowRefresh":
                    return this.OnOff(ProgramState.refreshLinuxTerminalOnDraw);
                case "musicMode":
                    return ProgramState.language.GetText("level" + ProgramState.musicMode);
                case "neutralInterfaceColour":
                    return ProgramState.neutralInterfaceColour.ToString();
                case "actionInterfaceColour":
                    return ProgramState.actionInterfaceColour.ToString();
                // Any option not named above shows highlightCharacterMode.
                default:
                    return this.OnOff(ProgramState.highlightCharacterMode);
            }
        }

        private string OnOff(bool on)
        {
            return ProgramState.language.GetText(on ? "on" : "off");
        }

        private void DrawChoice(string text, bool highlighted, int x, int y)
        {
            if (highlighted)
            {
                // The highlight bar runs from x - 1 to x + 36, 38 columns; the marker takes its
                // first cell and the text starts two columns later.
                Graphics2D.DrawBox(ProgramState.actionInterfaceColour, x - 1, y, x + 36, y);
                Graphics2D.DrawText("►", x - 1, y);
            }

            Graphics2D.DrawText(text, x + 1, y);
        }

        private void DrawWindowText(string title, string text, string keys, int x, int y)
        {
            Graphics2D.DrawText(ProgramState.language.GetText(title), x, y);
            Graphics2D.DrawMultilineText(text, x, y + 2);
            Graphics2D.DrawText(ProgramState.language.GetText(keys), x, y + WINDOW_HEIGHT - 3);
        }

        /// <summary>
        /// The saving indicator while a save runs or its tick lasts, and the message line.
        /// </summary>
        private void DrawStatus()
        {
            // savingTick keeps the indicator up after the save task has ended; either condition
            // alone shows it.
            if (ProgramState.savingTick > 0 || WriteUtil.saveThread.Status == TaskStatus.Running)
            {
                Graphics2D.DrawRightText(ProgramState.language.GetText("saving"), ProgramState.screenWidth - 3, 1);
                UiDrawUtil.DrawSpinner(ProgramState.screenWidth - 2, 1);
            }

            // The message line sits six rows above the bottom, clear of the button bar.
            UiDrawUtil.DrawMessage(ProgramState.screenHeight - 6);
        }
    }
}
