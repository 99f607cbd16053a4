/*
 * Drives the intro sequence each frame: any key skips straight to the menu, and otherwise a 10 ms
 * tick reveals slide text, moves puppets, changes slides and paints the dissolve fades, while a
 * separate 50 ms timer toggles the vibrate flag. Slide and fade progress live in GameState
 * (introSlide, introFade, introFrame, fadeImage), and the per-tick counters stay in this instance.
 * Once introSlide passes the last slide, the tick switches to the menu with the battle track, the
 * same result as a key press.
 */
using System;

namespace Game
{
    class IntroProcessor
    {
        /// <summary>
        /// Counts ticks toward the next revealed character; every third tick adds one to the
        /// slide's textLength, so text appears at about one character per 30 ms. It is not reset
        /// when the slide changes.
        /// </summary>
        private byte textUnfurlCount = 0;
        private short fadeDisplayCounter = 0;
        private short slideDisplayCounter = 0;
        private long lastTick = 0;
        private long lastVibrateUpdate = 0;

        private Beeper beeper;
        private Input input;
        private Random random = new Random();

        public IntroProcessor(Input input, Beeper beeper)
        {
            this.beeper = beeper;
            this.input = input;
        }

        public void Process()
        {
            ProcessInput();
            // Input is checked before the timers, and the timers still run in this frame even
            // after a key has switched the mode.
            ProcessTimers();
        }
        
        private void ProcessInput()
        {
            if (input.GetAnyKey())
            {
                beeper.BeepAcknowledge();
                ProgramState.musicTrack = (byte)Resource.MusicTrack.Battle;
                ProgramState.mode = Resource.Program.Menu;
            }
        }

        private void ProcessTimers()
        {
            long millis = ProgramUtil.GetMillis();

            // lastTick is set to the current time rather than advanced by 10, so a slow frame
            // yields one tick, not several catch-up ticks.
            if (millis >= lastTick + 10)
            {
                fadeDisplayCounter++;
                slideDisplayCounter++;
                GameState.introFrame++;

                if (GameState.introSlide >= Resource.introSlides.Length)
                {
                    ProgramState.musicTrack = (byte)Resource.MusicTrack.Battle;
                    ProgramState.mode = Resource.Program.Menu;
                }
                else
                {
                    Slide slide = Resource.introSlides[GameState.introSlide];

                    textUnfurlCount++;
                    if (textUnfurlCount >= 3)
                    {
                        slide.textLength++;
                        textUnfurlCount = 0;
                    }

                    if (slide.slidePuppets != null)
                    {
                        foreach (SlidePuppet slidePuppet in slide.slidePuppets)
                        {
                            // Velocities within ±0.01 count as zero and leave the position
                            // unchanged.
                            if (slidePuppet.vx < -0.01f || slidePuppet.vx > 0.01f)
                            {
                                slidePuppet.x += slidePuppet.vx;
                            }

                            if (slidePuppet.vy < -0.01f || slidePuppet.vy > 0.01f)
                            {
                                slidePuppet.y += slidePuppet.vy;
                            }
                        }
                    }

                    // The test is strictly greater, so a slide with displayFor 100 stays up for
                    // 101 ticks, at least about 1010 ms, before introSlide moves on.
                    if (slideDisplayCounter > slide.displayFor)
                    {
                        slideDisplayCounter = 0;
                        GameState.introSlide++;
                    }

                    // Fades run on their own counter and index, apart from the slides; once
                    // introFade passes the last entry, no more cells are painted.
                    if (GameState.introFade < Resource.introFades.GetLength(0))
                    {
                        Fade fade = Resource.introFades[GameState.introFade];

                        if (fade.fadeDirection)
                        {
                            // Each tick paints 300 random cells of the quarter-screen tile that
                            // the renderer repeats, black or white depending on fadeDirection, so
                            // the fade builds up gradually.
                            for (int i = 0; i < 300; i++)
                            {
                                GameState.fadeImage[random.Next(ProgramState.midScreenX), random.Next(ProgramState.midScreenY)] = GameState.Tile.Black;
                            }
                        }
                        else
                        {
                            for (int i = 0; i < 300; i++)
                            {
                                GameState.fadeImage[random.Next(ProgramState.midScreenX), random.Next(ProgramState.midScreenY)] = GameState.Tile.White;
                            }
                        }

                        if (fadeDisplayCounter > fade.displayFor)
                        {
                            fadeDisplayCounter = 0;
                            GameState.introFade++;
                        }
                    }
                }

                lastTick = millis;
            }

            // Runs on every call regardless of the 10 ms tick, flipping vibrate about 20 times a
            // second.
            if(millis >= lastVibrateUpdate + 50)
            {
                GameState.vibrate = !GameState.vibrate;
                lastVibrateUpdate = millis;
            }
        }
    }
}
