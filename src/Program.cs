using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Game
{
    /// <summary>
    /// Starts the program and runs the frame loop: each frame processes the current mode, draws it
    /// into the screen buffer and flushes that to the console.
    /// </summary>
    class Program
    {
        /// <summary>
        /// ProgramState.flash toggles after this many milliseconds.
        /// </summary>
        private const int FLASH_TIME = 400;

        public static Input input;
        public static Beeper beeper;
        private static IntroProcessor introProcessor;
        private static IntroRenderer introRenderer;
        private static SplashRenderer splashRenderer;
        private static MenuProcessor menuProcessor;
        private static MenuRenderer menuRenderer;
        private static GameProcessor gameProcessor;
        private static OverviewRenderer overviewRenderer;
        private static InteriorRenderer interiorRenderer;
        private static OverlayRenderer overlayRenderer;
        private static CutsceneProcessor cutsceneProcessor;
        private static CutsceneRenderer cutsceneRenderer;
        private static long lastFlash;

        static void Main()
        {
            Initialise();

            // ReadKey blocks for ever, so the input thread is a background one that dies with the
            // program. With no console to read from it is not started at all.
            if (!Console.IsInputRedirected)
            {
                new Thread(input.Start) { IsBackground = true }.Start();
            }

            // Only Windows has a beep with a frequency; elsewhere the beeper is never started.
            if (ProgramState.isWindows)
            {
                new Thread(beeper.Start) { IsBackground = true }.Start();
            }

            Console.OutputEncoding = Encoding.UTF8;
            Console.CursorVisible = false;
            Console.Clear();

            while (ProgramState.mode != Resource.Program.Quit)
            {
                Frame();
                Graphics2D.Flush();
                Thread.Sleep(Sdars.TICK);
            }

            beeper.running = false;
            Console.ResetColor();
            Console.Clear();
            Console.CursorVisible = true;
        }

        /// <summary>
        /// Everything the first frame needs, in order: the platform, the languages found beside
        /// the program, the resources, and the processors and renderers. The screen size is
        /// already set by ProgramState's own initialisers, before GameState is first touched.
        /// </summary>
        public static void Initialise()
        {
            ProgramState.isWindows = OperatingSystem.IsWindows();
            ProgramState.availableLanguages.Clear();

            foreach (string file in Directory.GetFiles(AppContext.BaseDirectory, "*.lang"))
            {
                ProgramState.availableLanguages.Add(Path.GetFileNameWithoutExtension(file));
            }

            ProgramState.availableLanguages.Sort();
            ProgramState.languageSelector = (byte)Math.Max(0, ProgramState.availableLanguages.IndexOf("english"));
            ReadUtil.LoadConfig();
            InitialisationUtil.SwitchLanguage(ProgramState.availableLanguages[ProgramState.languageSelector]);
            Resource.Initialise();
            // SpaceDrawUtil and CosmosRenderer read the cosmos name's length as they start.
            GameState.cosmosName = "";
            // The planet that circles the sun behind the menu.
            GameState.menuPlanet = new Entity("", 3, 1, 40, 0, 0);
            GameState.menuSystem = new System("", 12, 0, 0, 0);
            GameState.menuSystem.entities = new Entity[] { GameState.menuPlanet };

            input = new Input();
            beeper = new Beeper();
            introProcessor = new IntroProcessor(input, beeper);
            introRenderer = new IntroRenderer();
            splashRenderer = new SplashRenderer();
            menuProcessor = new MenuProcessor(input, beeper);
            menuRenderer = new MenuRenderer();
            gameProcessor = new GameProcessor(input, beeper);
            overviewRenderer = new OverviewRenderer();
            interiorRenderer = new InteriorRenderer();
            overlayRenderer = new OverlayRenderer();
            cutsceneProcessor = new CutsceneProcessor(input);
            cutsceneRenderer = new CutsceneRenderer();
            ProgramState.mode = Resource.Program.Splash;
            ProgramState.creditsSplashPosition = 0;
        }

        /// <summary>
        /// One frame: process the mode, clear the latched keys, clear the buffer to the wipe colour,
        /// draw the mode, then toggle the flash on its timer.
        /// </summary>
        public static void Frame()
        {
            beeper.on = ProgramState.beeperOn && ProgramState.isWindows;

            // A key read while the frame is processed waits for the reset below (Input.Start
            // holds the same lock), so it is kept for the next frame instead of being wiped.
            Monitor.Enter(input);
            switch (ProgramState.mode)
            {
                case Resource.Program.Splash:
                    // The splash moves one column a frame and crosses the whole screen, then the
                    // intro starts.
                    ProgramState.creditsSplashPosition++;
                    if (ProgramState.creditsSplashPosition >= ProgramState.screenWidth)
                    {
                        ProgramState.mode = Resource.Program.Intro;
                    }
                    break;
                case Resource.Program.Intro:
                    introProcessor.Process();
                    break;
                case Resource.Program.Saving:
                case Resource.Program.Menu:
                    menuProcessor.Process();
                    // A save started from the game shows the menu until it has finished, then
                    // goes on to the mode that the save asked for.
                    if (ProgramState.mode == Resource.Program.Saving && ProgramState.savingTick <= 0 && (WriteUtil.saveThread.IsCompleted || WriteUtil.saveThread.Status == TaskStatus.Created))
                    {
                        ProgramState.mode = ProgramState.transitionToMode;
                    }
                    break;
                case Resource.Program.Game:
                    gameProcessor.Process();
                    break;
                case Constant.MODE_CUTSCENE:
                    cutsceneProcessor.Process();
                    break;
            }

            // The keys are cleared as soon as they have been read, so that a key that comes while
            // the frame is drawn is kept for the next frame.
            input.Reset();
            Monitor.Exit(input);
            Graphics2D.Clear();

            switch (ProgramState.mode)
            {
                case Resource.Program.Splash:
                    splashRenderer.Draw();
                    break;
                case Resource.Program.Intro:
                    introRenderer.Draw();
                    break;
                case Resource.Program.Saving:
                case Resource.Program.Menu:
                    menuRenderer.Draw();
                    break;
                case Resource.Program.Game:
                    // The game draws its view, then what no view draws for itself.
                    if (GameState.perspective == 1)
                    {
                        interiorRenderer.Draw();
                    }
                    else
                    {
                        overviewRenderer.Draw();
                    }
                    overlayRenderer.Draw();
                    break;
                case Constant.MODE_CUTSCENE:
                    cutsceneRenderer.Draw();
                    break;
            }

            ProgramState.keyLock = false;

            if (ProgramUtil.GetMillis() >= lastFlash + FLASH_TIME)
            {
                ProgramState.flash = !ProgramState.flash;
                lastFlash = ProgramUtil.GetMillis();
            }
        }
    }
}
