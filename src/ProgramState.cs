using System;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// The program's own state, apart from the game: the screen, the options, the current mode and
	/// the text in use. Every member is static, like GameState.
	/// </summary>
	class ProgramState
	{
		/// <summary>
		/// The screen has one fixed size that every screen's fixed coordinates fit. These are set
		/// here, before GameState is first touched, because its star field is sized from them.
		/// </summary>
		public static int screenWidth = 128, screenHeight = 64;
		public static int midScreenX = screenWidth / 2, midScreenY = screenHeight / 2, halfMidScreenY = screenHeight / 4;

		public const int INVENTORY_SIZE = 30;
		public const int CREW_SIZE = 6;
		public const int MAX_GRAVITY_PARTICLES = 100;
		public const int MAX_SHIP_PARTICLES = 200;
		public const int MAX_CAPTAINS_LOG_LINES = 100;
		public const int BRIDGE_CHAT_ARRAY_SIZE = 6;

		/// <summary>
		/// mode: 0 quit, 1 the menu while a save runs, 2 the splash, 3 the intro, 4 the menu, 5 the
		/// game, 6 a cutscene. transitionToMode is the mode a save in mode 1 leads to.
		/// </summary>
		public static byte mode = 2, transitionToMode = 4, menuMode, musicTrack, transitionStage;
		public static bool isWindows, isUnity, flash, keyLock, showUi = true, showDebug, loading, typing, optionsModified;
		public static int creditsSplashPosition, transitionDoor, optionsChoice, menuStarsX, messageQuantity;
		/// <summary>
		/// The menu's title slides down into place and its buttons up from below the screen.
		/// </summary>
		public static float menuZoom, menuTitlePosition = -4, menuButtonPosition = screenHeight + 2;
		public static short savingTick, wipeColour;
		public static byte lastMessageResource;
		public static long lastAutosaveUpdate;
		public static string typedString = "";

		/// <summary>
		/// The message line: the last message or warning and when it was set.
		/// </summary>
		public static string message;
		public static bool messageIsWarning;
		public static long messageTime;

		/// <summary>
		/// The options, as the config file stores them. autosaveInterval is in milliseconds; 10000
		/// or less means autosave is off.
		/// </summary>
		public static long autosaveInterval = 600000;
		public static bool obfuscatePlayerData, uiAnimation = true, drawBackgroundEntities = true, beeperOn, refreshLinuxTerminalOnDraw, highlightCharacterMode;
		public static byte transitionCinematicsMode = 1, musicMode, languageSelector;
		public static ConsoleColor neutralInterfaceColour = ConsoleColor.DarkBlue, actionInterfaceColour = ConsoleColor.DarkCyan;

		/// <summary>
		/// The folder for the saves and the config: SPACE_GAME_DIR when set, else "space-game" in
		/// the user's application data.
		/// </summary>
		public static string saveFolder = Environment.GetEnvironmentVariable("SPACE_GAME_DIR") ?? global::System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "space-game");

		public static Language language;
		public static List<string> availableLanguages = new List<string>();
	}
}
