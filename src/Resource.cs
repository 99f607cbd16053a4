namespace Game
{
    /// <summary>
    /// The program's resources: the intro's slides and fades, the art, and the names of the
    /// program modes and music tracks. No file holds the art, so every picture is a blank
    /// placeholder that the drawing members skip.
    /// </summary>
    class Resource
    {
        /// <summary>
        /// The values of ProgramState.mode.
        /// </summary>
        public static class Program
        {
            public const byte Quit = 0;
            public const byte Saving = 1;
            public const byte Splash = 2;
            public const byte Intro = 3;
            public const byte Menu = 4;
            public const byte Game = 5;
        }

        public enum MusicTrack
        {
            Battle
        }

        /// <summary>
        /// The slides are changed as they play (typed text, moving puppets), so Initialise builds
        /// them anew for each run.
        /// </summary>
        public static Slide[] introSlides;
        public static Fade[] introFades;
        /// <summary>
        /// The cutscenes, by GameState.cutsceneIndex.
        /// </summary>
        public static Cutscene[] cutscenes;
        /// <summary>
        /// Pictures by id: 0-255 the tiles and items, 256-258 the ships the ship factory builds.
        /// </summary>
        public static short[][,] items = new short[259][,];
        public static short[,] tv, bridgeScene, planetSkybox;
        public static WallTexture[] wallTextures;

        /// <summary>
        /// Builds the intro from the current language, after a black pause, and the buffers that
        /// it is drawn through. No fade is listed: the fade image is only ever painted, so a fade
        /// would cover every slide that follows it.
        /// </summary>
        public static void Initialise()
        {
            introSlides = new Slide[]
            {
                new Slide(100),
                TextSlide("intro0"),
                TextSlide("intro1"),
                TextSlide("intro2"),
                TextSlide("intro3"),
                new Slide(100)
            };
            introFades = new Fade[0];
            cutscenes = new Cutscene[2];
            cutscenes[Constant.CUTSCENE_CYSTARS] = new Cutscene(new CutsceneSlide[] { CutsceneTextSlide("cutsceneCystars0"), CutsceneTextSlide("cutsceneCystars1"), CutsceneTextSlide("cutsceneCystars2") });
            cutscenes[Constant.CUTSCENE_FUNNEL] = new Cutscene(new CutsceneSlide[] { CutsceneTextSlide("cutsceneFunnel0"), CutsceneTextSlide("cutsceneFunnel1"), CutsceneTextSlide("cutsceneFunnel2") });
            GameState.bufferedIntroImage = new short[ProgramState.screenWidth, ProgramState.screenHeight * 2];
            GameState.fadeImage = new short[ProgramState.midScreenX, ProgramState.midScreenY];
            ImageDrawUtil.WipeBuffer(GameState.fadeImage, Colour.blank);
            wallTextures = new WallTexture[] { new WallTexture(false), new WallTexture(true), new WallTexture(false), new WallTexture(false), new WallTexture(false), new WallTexture(false), new WallTexture(false) };
        }

        /// <summary>
        /// A slide of up to three lines, typed in below the picture.
        /// </summary>
        private static Slide TextSlide(string key)
        {
            string[] lines = Lines(key);
            return new Slide(0, lines[0], lines[1], lines[2], 18, ProgramState.screenHeight - 12, 600);
        }

        private static CutsceneSlide CutsceneTextSlide(string key)
        {
            string[] lines = Lines(key);
            return new CutsceneSlide(0, lines[0], lines[1], lines[2], 400);
        }

        /// <summary>
        /// The first three lines of a text, split at its line breaks; missing ones are empty.
        /// </summary>
        private static string[] Lines(string key)
        {
            string[] lines = ProgramState.language.GetText(key).Split("<br/>");
            return new string[] { lines[0], lines.Length > 1 ? lines[1] : "", lines.Length > 2 ? lines[2] : "" };
        }
    }
}
