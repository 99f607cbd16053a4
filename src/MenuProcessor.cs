/*
 * Drives the main menu one frame at a time. Process first sends the key flags from Input to the
 * handler for the current ProgramState.menuMode screen, then applies the global quit key, then
 * advances the timed animations and the background task bookkeeping. The screens are numbered 0
 * menu bar, 1 cosmos list, 2 generation, 3 credits, 4 options and 5 delete confirmation, and the
 * Choose methods switch between them, mostly resetting GameState.windowScale to 0 so the timer
 * code can grow it back towards 1. Nearly all state lives in the static ProgramState, GameState
 * and WriteUtil, and this class owns only its timestamps. Generation takes two steps: ProcessIo
 * swaps a finished generation task for a fresh unstarted one, and Generate starts that task when g
 * is pressed.
 */
using System;
using System.Threading.Tasks;
namespace Game
{

    /// <summary>
    /// Processes the logic in the game's menu to ensure smooth gameplay.
    /// </summary>
    internal class MenuProcessor
    {
        /// <summary>
        /// Shared by every instance and used only by GenerateCosmosName, so successive name rolls
        /// in one run come from a single sequence.
        /// </summary>
        private static readonly Random random = new Random();
        /// <summary>
        /// Each last* field holds the GetMillis reading from when its timer last fired. Starting at
        /// 0 means every timer fires on the first call once the clock is past its interval.
        /// lastStarTime paces ProcessMenuMovement, not the star scroll, which ProcessCosmos
        /// advances.
        /// </summary>
        private long lastStarTime = 0;
        private long lastGenerationTime = 0;
        private long lastSystemUpdate = 0;
        private long lastCloudsUpdate = 0;
        private long lastWindowUpdate = 0;
        private long lastShootingStarUpdate = 0;

        /// <summary>
        /// Both references are kept for the object's lifetime, and the flags on input are read
        /// again on every Process call.
        /// </summary>
        private Beeper beeper;
        private Input input;

        public MenuProcessor(Input input, Beeper beeper)
        {
            this.input = input;
            this.beeper = beeper;
        }

        /// <summary>
        /// Runs one menu frame. Screen input is handled before the global quit check, so on the
        /// five screens that treat q as back, that handler has already run when ChooseQuit is
        /// reached in the same call. Any windowScale reset made by input is then picked up by
        /// ProcessWindowScaling in this same call.
        /// </summary>
        public void Process()
        {
            this.ProcessMenuInput();
            this.ProcessGeneralInput();
            this.ProcessTimers();
        }

        private void ProcessGeneralInput()
        {
            // Applies on every screen. Even where the screen handler has just used q to go back,
            // ChooseQuit still runs, so one q press can both change menuMode and, unless a save
            // task is running, set ProgramState.mode to 0.
            if (this.input.qKey)
            {
                this.ChooseQuit();
            }
        }

        private void ProcessMenuInput()
        {
            // A menuMode outside 0 to 5 matches no case, so no screen input is handled, although q
            // and the timers still are.
            switch (ProgramState.menuMode)
            {
                case 0:
                    this.ProcessMenuBarInput();
                    break;

                case 1:
                    this.ProcessPlayInput();
                    break;

                case 2:
                    this.ProcessGenerationInput();
                    break;

                case 3:
                    this.ProcessCreditsInput();
                    break;

                case 4:
                    this.ProcessOptionsInput();
                    break;

                case 5:
                    this.ProcessConfirmDeleteInput();
                    break;
            }
        }

        private void ProcessMenuBarInput()
        {
            // Because of the else-if chain, only the first held key in the order p, g, c, o, d
            // takes effect in one call.
            if (this.input.pKey)
            {
                this.ChoosePlay();
            }
            else if (this.input.gKey)
            {
                this.ChooseGeneration();
            }
            else if (this.input.cKey)
            {
                this.ChooseCredits();
            }
            else if (this.input.oKey)
            {
                this.ChooseOptions();
            }
            else if (this.input.dKey && !ProgramState.isUnity)
            {
                // Opens the link text that the language table holds for this key. Under Unity the
                // d key does nothing on this screen.
                this.beeper.BeepAcknowledge();
                ProgramUtil.OpenLink(ProgramState.language.GetText("discordLink"));
            }
        }

        private void ProcessPlayInput()
        {
            // The back keys and the navigation checks below are separate ifs, so a back key and an
            // arrow pressed together both take effect in one call.
            if ((this.input.lKey || this.input.escapeKey || this.input.qKey || this.input.xKey))
            {
                this.beeper.BeepAcknowledge();
                ProgramState.menuMode = 0;
            }

            // Moving up from index 0 wraps to the last cosmos; with 4 cosmoses, up from 0 gives 3.
            // With an empty list this sets the index to -1.
            if ((this.input.upKey || this.input.wKey))
            {
                this.beeper.BeepAcknowledge();
                if (GameState.highlightedCosmos > 0)
                {
                    GameState.highlightedCosmos--;
                }
                else
                {
                    GameState.highlightedCosmos = GameState.cosmosInfos.Length - 1;
                }
            }

            // Moving down from the last index wraps to 0; with 4 cosmoses, 3 becomes 0. With an
            // empty list the test against -1 fails and the index is set to 0.
            if ((this.input.downKey || this.input.sKey))
            {
                this.beeper.BeepAcknowledge();
                if (GameState.highlightedCosmos < GameState.cosmosInfos.Length - 1)
                {
                    GameState.highlightedCosmos++;
                }
                else
                {
                    GameState.highlightedCosmos = 0;
                }
            }

            // Both p and t check the list length because both index cosmosInfos with
            // highlightedCosmos, which is -1 or 0 when the list is empty.
            if ((this.input.pKey && GameState.cosmosInfos.Length != 0))
            {
                // Loads by PrettyName, the same field the r key on the generation screen compares
                // against when it rerolls a name.
                this.ChooseCosmos(GameState.cosmosInfos[GameState.highlightedCosmos].PrettyName);
            }
            else if (this.input.gKey)
            {
                this.ChooseGeneration();
            }
            else if ((this.input.tKey && GameState.cosmosInfos.Length != 0))
            {
                this.ChooseDelete();
            }
        }

        private void ProcessGenerationInput()
        {
            // While the save or the generation task has status Running, every other key on this
            // screen is refused, the back keys included, and any key only shows a warning.
            if ((WriteUtil.saveThread.Status == TaskStatus.Running) || (WriteUtil.generationThread.Status == TaskStatus.Running))
            {
                if (this.input.GetAnyKey())
                {
                    ProgramUtil.SetWarning(ProgramState.language.GetText("warnSaving"));
                }
            }
            else
            {
                if ((this.input.lKey || this.input.escapeKey || this.input.qKey || this.input.xKey))
                {
                    this.beeper.BeepAcknowledge();
                    ProgramState.menuMode = 0;
                }

                // ProcessIo lowers savingTick by one every 100 ms, so g is ignored until it
                // reaches 0.
                if (this.input.gKey)
                {
                    if (ProgramState.savingTick <= 0)
                    {
                        // The save check repeats the outer branch's. Only a generation task that
                        // has not been started yet can be started; a finished one waits for
                        // ProcessIo to replace it.
                        if ((WriteUtil.saveThread.Status != TaskStatus.Running) && (WriteUtil.generationThread.Status == TaskStatus.Created))
                        {
                            this.Generate(GameState.desiredCosmosName);
                        }
                    }
                }
                else if (this.input.pKey)
                {
                    this.ChoosePlay();
                }
                else if (this.input.rKey)
                {
                    // Rescans the cosmos files on each press, so the clash check uses what is on
                    // disk now rather than GameState.cosmosInfos, which ChoosePlay fills.
                    global::System.IO.FileInfo[] files = ReadUtil.GetCosmoses();
                    CosmosInfo[] cosmosInfos = new CosmosInfo[files.Length];

                    int fileCounter = 0;
                    foreach (global::System.IO.FileInfo file in files)
                    {
                        cosmosInfos[fileCounter] = ReadUtil.GetCosmosInfo(file.FullName, file.Name);
                        fileCounter++;
                    }

                    // Rolls names until one differs from every existing PrettyName, capped at 9999
                    // rolls so a name space with no free name cannot loop forever. String Equals
                    // is ordinal here, so names that differ only in case do not clash.
                    bool nameBeingUsed = true;
                    int counter = 0;
                    while (nameBeingUsed && counter < 9999)
                    {
                        GameState.desiredCosmosName = GenerateCosmosName();

                        // Cleared before each scan; any match sets it back to true. The scan does
                        // not stop early, so every existing name is checked on each roll.
                        nameBeingUsed = false;
                        foreach (CosmosInfo cosmosInfo in cosmosInfos)
                        {
                            if (GameState.desiredCosmosName.Equals(cosmosInfo.PrettyName))
                            {
                                nameBeingUsed = true;
                            }

                        }

                        counter++;
                    }

                    // The name is still in use only if no free one came in 9999 attempts.
                    if (nameBeingUsed)
                    {
                        ProgramUtil.SetWarning(ProgramState.language.GetText("warnCosmosClash"));
                    }
                }
                else if (this.input.dKey)
                {
                    // d and c set GameState.doggos to true and false. They come after g, p and r
                    // in the chain, so those keys win when held together.
                    GameState.doggos = true;
                }
                else if (this.input.cKey)
                {
                    GameState.doggos = false;
                }
            }
        }

        /// <summary>
        /// Builds a name from a prefix and a suffix joined with no space, then a space and a galaxy
        /// type name, each picked with Random.Next(length). No clash check is done here; the r key
        /// handler does that. Each array needs at least one entry, since Next(0) returns 0 and
        /// indexing an empty array throws.
        /// </summary>
        private static string GenerateCosmosName()
        {
            string cosmosName = GenerationConstant.COSMOS_NAME_PREFIXES[random.Next(GenerationConstant.COSMOS_NAME_PREFIXES.Length)] +
                                GenerationConstant.COSMOS_NAME_SUFFIXES[random.Next(GenerationConstant.COSMOS_NAME_SUFFIXES.Length)];

            cosmosName = cosmosName + " " +
                         GenerationConstant.GALAXY_TYPE_NAMES[random.Next(GenerationConstant.GALAXY_TYPE_NAMES.Length)];

            return cosmosName;
        }

        private void ProcessOptionsInput()
        {
            // The option list depends on the platform. Windows with Unity uses UNITY_OPTIONS,
            // other Windows runs use WINDOWS_OPTIONS, and any non-Windows run uses LINUX_OPTIONS
            // whatever isUnity says. optionsChoice indexes this array, so it has to stay below its
            // length.
            string[] availableOptions;
            if (ProgramState.isWindows)
            {
                if (ProgramState.isUnity)
                {
                    availableOptions = Constant.UNITY_OPTIONS;
                }
                else
                {
                    availableOptions = Constant.WINDOWS_OPTIONS;
                }
            }
            else
            {
                availableOptions = Constant.LINUX_OPTIONS;
            }

            // Leaving writes the config only if a left or right press came after ChooseOptions
            // cleared optionsModified; up and down alone do not set the flag.
            if ((this.input.oKey || this.input.lKey || this.input.escapeKey || this.input.qKey || this.input.xKey))
            {
                this.beeper.BeepAcknowledge();
                if (ProgramState.optionsModified)
                {
                    WriteUtil.SaveConfig();
                }

                ProgramState.menuMode = 0;
            }

            // Up, down, left and right form one else-if chain, so only one of them acts per call.
            // Up and down wrap across the two ends of the option list.
            if ((this.input.upKey || this.input.wKey))
            {
                this.beeper.BeepMessage();
                if (ProgramState.optionsChoice > 0)
                {
                    ProgramState.optionsChoice--;
                }
                else
                {
                    ProgramState.optionsChoice = availableOptions.Length - 1;
                }
            }
            else if ((this.input.downKey || this.input.sKey))
            {
                this.beeper.BeepMessage();
                if (ProgramState.optionsChoice < availableOptions.Length - 1)
                {
                    ProgramState.optionsChoice++;
                }
                else
                {
                    ProgramState.optionsChoice = 0;
                }
            }
            else if ((this.input.leftKey || this.input.aKey))
            {
                this.beeper.BeepMessage();
                // The option name at optionsChoice picks the setting to change. A name with no
                // case here still sets optionsModified below.
                switch (availableOptions[ProgramState.optionsChoice])
                {
                    case "language":
                        // The language index wraps: left from index 0 goes to the last language.
                        // The count guard skips an empty list, and SwitchLanguage applies the new
                        // language at once.
                        if (ProgramState.availableLanguages.Count > 0)
                        {
                            if (ProgramState.languageSelector > 0)
                            {
                                ProgramState.languageSelector--;
                            }
                            else
                            {
                                ProgramState.languageSelector = (byte)(ProgramState.availableLanguages.Count - 1);
                            }

                            InitialisationUtil.SwitchLanguage(ProgramState.availableLanguages[ProgramState.languageSelector]);
                        }

                        break;

                    case "autosave":
                        // Flips between two values that add up to 610000: a value v becomes 610000
                        // - v. The right-hand case does the same, so either key toggles it, and a
                        // second press brings back v.
                        ProgramState.autosaveInterval = 610000 - ProgramState.autosaveInterval;
                        break;

                    case "obfuscateSave":
                        ProgramState.obfuscatePlayerData = !ProgramState.obfuscatePlayerData;
                        break;

                    case "transitionCinematicsMode":
                        // Clamped rather than wrapped: left stops at 0 and right stops at 2, so
                        // the value stays between 0 and 2.
                        if (ProgramState.transitionCinematicsMode > 0)
                        {
                            ProgramState.transitionCinematicsMode--;
                        }

                        break;

                    case "uiAnimation":
                        ProgramState.uiAnimation = !ProgramState.uiAnimation;
                        break;

                    case "drawBackgroundEntities":
                        ProgramState.drawBackgroundEntities = !ProgramState.drawBackgroundEntities;
                        break;

                    case "interfaceBeep":
                        ProgramState.beeperOn = !ProgramState.beeperOn;
                        break;

                    case "linuxWindowRefresh":
                        ProgramState.refreshLinuxTerminalOnDraw = !ProgramState.refreshLinuxTerminalOnDraw;
                        break;

                    case "musicMode":
                        // Uses the same 0 to 2 clamp as transitionCinematicsMode, with the
                        // right-hand case stopping at 2.
                        if (ProgramState.musicMode > 0)
                        {
                            ProgramState.musicMode--;
                        }

                        break;

                    case "neutralInterfaceColour":
                        // Left steps backwards round a ring of ten colours: Black, DarkBlue,
                        // DarkGreen, DarkCyan, DarkMagenta, DarkYellow, DarkGray, Blue, Green,
                        // Cyan. Black, and any colour outside the ring such as Red, falls to
                        // default and becomes Cyan, which closes the loop.
                        switch (ProgramState.neutralInterfaceColour)
                        {
                            case ConsoleColor.DarkBlue:
                                ProgramState.neutralInterfaceColour = ConsoleColor.Black;
                                break;
                            case ConsoleColor.DarkGreen:
                                ProgramState.neutralInterfaceColour = ConsoleColor.DarkBlue;
                                break;
                            case ConsoleColor.DarkCyan:
                                ProgramState.neutralInterfaceColour = ConsoleColor.DarkGreen;
                                break;
                            case ConsoleColor.DarkMagenta:
                                ProgramState.neutralInterfaceColour = ConsoleColor.DarkCyan;
                                break;
                            case ConsoleColor.DarkYellow:
                                ProgramState.neutralInterfaceColour = ConsoleColor.DarkMagenta;
                                break;
                            case ConsoleColor.DarkGray:
                                ProgramState.neutralInterfaceColour = ConsoleColor.DarkYellow;
                                break;
                            case ConsoleColor.Blue:
                                ProgramState.neutralInterfaceColour = ConsoleColor.DarkGray;
                                break;
                            case ConsoleColor.Green:
                                ProgramState.neutralInterfaceColour = ConsoleColor.Blue;
                                break;
                            case ConsoleColor.Cyan:
                                ProgramState.neutralInterfaceColour = ConsoleColor.Green;
                                break;
                            default:
                                ProgramState.neutralInterfaceColour = ConsoleColor.Cyan;
                                break;
                        }
                        break;

                    case "actionInterfaceColour":
                        // The same backward ring as the neutral colour, applied to the action
                        // colour.
                        switch (ProgramState.actionInterfaceColour)
                        {
                            case ConsoleColor.DarkBlue:
                                ProgramState.actionInterfaceColour = ConsoleColor.Black;
                                break;
                            case ConsoleColor.DarkGreen:
                                ProgramState.actionInterfaceColour = ConsoleColor.DarkBlue;
                                break;
                            case ConsoleColor.DarkCyan:
                                ProgramState.actionInterfaceColour = ConsoleColor.DarkGreen;
                                break;
                            case ConsoleColor.DarkMagenta:
                                ProgramState.actionInterfaceColour = ConsoleColor.DarkCyan;
                                break;
                            case ConsoleColor.DarkYellow:
                                ProgramState.actionInterfaceColour = ConsoleColor.DarkMagenta;
                                break;
                            case ConsoleColor.DarkGray:
                                ProgramState.actionInterfaceColour = ConsoleColor.DarkYellow;
                                break;
                            case ConsoleColor.Blue:
                                ProgramState.actionInterfaceColour = ConsoleColor.DarkGray;
                                break;
                            case ConsoleColor.Green:
                                ProgramState.actionInterfaceColour = ConsoleColor.Blue;
                                break;
                            case ConsoleColor.Cyan:
                                ProgramState.actionInterfaceColour = ConsoleColor.Green;
                                break;
                            default:
                                ProgramState.actionInterfaceColour = ConsoleColor.Cyan;
                                break;
                        }
                        break;

                    case "highlightCharacterMode":
                        ProgramState.highlightCharacterMode = !ProgramState.highlightCharacterMode;
                        break;
                }

                // Set after every left or right press, even one that changed nothing, such as left
                // on musicMode when it is already 0.
                ProgramState.optionsModified = true;
            }
            else if ((this.input.rightKey || this.input.dKey))
            {
                this.beeper.BeepMessage();
                switch (availableOptions[ProgramState.optionsChoice])
                {
                    // Right moves the language index forward and wraps from the last language back
                    // to 0.
                    case "language":
                        if (ProgramState.availableLanguages.Count > 0)
                        {
                            if (ProgramState.languageSelector < ProgramState.availableLanguages.Count - 1)
                            {
                                ProgramState.languageSelector++;
                            }
                            else
                            {
                                ProgramState.languageSelector = 0;
                            }

                            InitialisationUtil.SwitchLanguage(ProgramState.availableLanguages[ProgramState.languageSelector]);
                        }
                        break;

                    case "autosave":
                        ProgramState.autosaveInterval = 610000 - ProgramState.autosaveInterval;
                        break;

                    case "obfuscateSave":
                        ProgramState.obfuscatePlayerData = !ProgramState.obfuscatePlayerData;
                        break;

                    case "transitionCinematicsMode":
                        if (ProgramState.transitionCinematicsMode < 2)
                        {
                            ProgramState.transitionCinematicsMode++;
                        }

                        break;

                    case "uiAnimation":
                        ProgramState.uiAnimation = !ProgramState.uiAnimation;
                        break;

                    case "drawBackgroundEntities":
                        ProgramState.drawBackgroundEntities = !ProgramState.drawBackgroundEntities;
                        break;

                    case "interfaceBeep":
                        ProgramState.beeperOn = !ProgramState.beeperOn;
                        break;

                    case "linuxWindowRefresh":
                        ProgramState.refreshLinuxTerminalOnDraw = !ProgramState.refreshLinuxTerminalOnDraw;
                        break;

                    case "musicMode":
                        if (ProgramState.musicMode < 2)
                        {
                            ProgramState.musicMode++;
                        }

                        break;

                    case "neutralInterfaceColour":
                        // Moves forward round the same ring: Cyan becomes Black, and Black, like
                        // any colour outside the ring, falls to default and becomes DarkBlue.
                        switch (ProgramState.neutralInterfaceColour)
                        {
                            case ConsoleColor.DarkBlue:
                                ProgramState.neutralInterfaceColour = ConsoleColor.DarkGreen;
                                break;
                            case ConsoleColor.DarkGreen:
                                ProgramState.neutralInterfaceColour = ConsoleColor.DarkCyan;
                                break;
                            case ConsoleColor.DarkCyan:
                                ProgramState.neutralInterfaceColour = ConsoleColor.DarkMagenta;
                                break;
                            case ConsoleColor.DarkMagenta:
                                ProgramState.neutralInterfaceColour = ConsoleColor.DarkYellow;
                                break;
                            case ConsoleColor.DarkYellow:
                                ProgramState.neutralInterfaceColour = ConsoleColor.DarkGray;
                                break;
                            case ConsoleColor.DarkGray:
                                ProgramState.neutralInterfaceColour = ConsoleColor.Blue;
                                break;
                            case ConsoleColor.Blue:
                                ProgramState.neutralInterfaceColour = ConsoleColor.Green;
                                break;
                            case ConsoleColor.Green:
                                ProgramState.neutralInterfaceColour = ConsoleColor.Cyan;
                                break;
                            case ConsoleColor.Cyan:
                                ProgramState.neutralInterfaceColour = ConsoleColor.Black;
                                break;
                            default:
                                ProgramState.neutralInterfaceColour = ConsoleColor.DarkBlue;
                                break;
                        }
                        break;

                    case "actionInterfaceColour":
                        // The forward ring for the action colour, matching the neutral one.
                        switch (ProgramState.actionInterfaceColour)
                        {
                            case ConsoleColor.DarkBlue:
                                ProgramState.actionInterfaceColour = ConsoleColor.DarkGreen;
                                break;
                            case ConsoleColor.DarkGreen:
                                ProgramState.actionInterfaceColour = ConsoleColor.DarkCyan;
                                break;
                            case ConsoleColor.DarkCyan:
                                ProgramState.actionInterfaceColour = ConsoleColor.DarkMagenta;
                                break;
                            case ConsoleColor.DarkMagenta:
                                ProgramState.actionInterfaceColour = ConsoleColor.DarkYellow;
                                break;
                            case ConsoleColor.DarkYellow:
                                ProgramState.actionInterfaceColour = ConsoleColor.DarkGray;
                                break;
                            case ConsoleColor.DarkGray:
                                ProgramState.actionInterfaceColour = ConsoleColor.Blue;
                                break;
                            case ConsoleColor.Blue:
                                ProgramState.actionInterfaceColour = ConsoleColor.Green;
                                break;
                            case ConsoleColor.Green:
                                ProgramState.actionInterfaceColour = ConsoleColor.Cyan;
                                break;
                            case ConsoleColor.Cyan:
                                ProgramState.actionInterfaceColour = ConsoleColor.Black;
                                break;
                            default:
                                ProgramState.actionInterfaceColour = ConsoleColor.DarkBlue;
                                break;
                        }
                        break;

                    case "highlightCharacterMode":
                        ProgramState.highlightCharacterMode = !ProgramState.highlightCharacterMode;
                        break;
                }

                ProgramState.optionsModified = true;
            }
        }

        private void ProcessCreditsInput()
        {
            // c both opens this screen from the menu bar and closes it here.
            if ((this.input.cKey || this.input.lKey || this.input.escapeKey || this.input.qKey || this.input.xKey))
            {
                this.beeper.BeepAcknowledge();
                ProgramState.menuMode = 0;
            }
        }

        private void ProcessConfirmDeleteInput()
        {
            // Cancelling returns to the cosmos list through ChoosePlay, which rescans the files
            // and clamps the highlight, rather than only setting menuMode.
            if ((this.input.cKey || this.input.lKey || this.input.escapeKey || this.input.qKey || this.input.xKey))
            {
                this.beeper.BeepAcknowledge();
                this.ChoosePlay();

                ProgramUtil.SetMessage(ProgramState.language.GetText("thatWasClose"));
            }
            else if (this.input.sKey)
            {
                this.beeper.BeepAcknowledge();

                // s confirms the deletion. The index is read before ChoosePlay rebuilds the list,
                // so it points into the list that was shown when t was pressed.
                WriteUtil.DeleteCosmos(GameState.cosmosInfos[GameState.highlightedCosmos].PrettyName);

                // Moving the highlight up keeps it on a neighbour: deleting index 2 of 3 leaves 2
                // entries and the index becomes 1. Deleting index 0 leaves it at 0, which then
                // shows the next cosmos.
                if (GameState.highlightedCosmos > 0)
                {
                    GameState.highlightedCosmos--;
                }

                // Only this rescan removes the deleted cosmos from GameState.cosmosInfos, and it
                // clamps the highlight again against the new length.
                this.ChoosePlay();
            }
        }

        private void ProcessTimers()
        {
            // One clock reading serves every timer, so all of them compare against the same moment
            // in this call.
            long currentTime = ProgramUtil.GetMillis();

            // The intervals are 100 ms for I/O, 30 ms for the menu movement, 30 ms for the orbit,
            // 100 ms for clouds, more than 20 ms for window scaling and 20 ms for shooting stars.
            // Each has its own timestamp, so they fire independently.
            this.ProcessIo(currentTime);
            this.ProcessMenuMovement(currentTime);
            this.ProcessCosmos(currentTime);
            this.ProcessClouds(currentTime);
            this.ProcessWindowScaling(currentTime);
            this.ProcessShootingStar(currentTime);
        }

        private void ProcessIo(long currentTime)
        {
            // At most one finished task is replaced per tick, the generation task first; if both
            // have completed, the save task is replaced on a later tick. The new generation task
            // is created but not started, and Generate starts it, which is why the g key needs
            // TaskStatus.Created.
            if (currentTime >= this.lastGenerationTime + 100)
            {
                if (WriteUtil.generationThread.IsCompleted)
                {
                    WriteUtil.generationThread = new Task(() => CosmosGenerator.Start());
                }
                else if (WriteUtil.saveThread.IsCompleted)
                {
                    WriteUtil.saveThread = WriteUtil.GetNewSaveThread();
                }

                // savingTick drops by one per tick and stops at 0, so a value of n holds off
                // generation for at least n ticks of 100 ms.
                if (ProgramState.savingTick > 0)
                {
                    ProgramState.savingTick--;
                }

                // Storing currentTime instead of adding 100 means a long stall fires once rather
                // than several times in a row to catch up; the same holds for every timer below.
                this.lastGenerationTime = currentTime;
            }
        }

        private void ProcessMenuMovement(long currentTime)
        {
            // Every 30 ms the menu intro moves one step towards its resting values. menuZoom gains
            // 0.01 up to 0.5, which takes 50 steps or about 1.5 s from 0. The title position grows
            // by 0.5 towards midScreenY - 12, and the button position shrinks by 0.5 towards
            // screenHeight - 4. Each value moves only while short of its target.
            if (currentTime >= this.lastStarTime + 30)
            {
                // Movement of the cosmos in the background when moving between screens.
                if (ProgramState.menuZoom < 0.5f)
                {
                    ProgramState.menuZoom += 0.01f;
                }

                // Movement of the title lockup.
                if (ProgramState.menuTitlePosition < (ProgramState.midScreenY - 12))
                {
                    ProgramState.menuTitlePosition += 0.5f;
                }

                // Movement of the buttons.
                if (ProgramState.menuButtonPosition > (ProgramState.screenHeight - 4))
                {
                    ProgramState.menuButtonPosition += -0.5f;
                }

                this.lastStarTime = currentTime;
            }
        }

        private void ProcessCosmos(long currentTime)
        {
            if (currentTime >= this.lastSystemUpdate + 30)
            {
                // Update the stars animation by having them moving to the right.
                ProgramState.menuStarsX++;

                // The planet is optional. When it is present it advances one degree per 30 ms
                // step, about 10.8 s for a full orbit, and the angle wraps to stay below 360.
                if (GameState.menuPlanet != null)
                {
                    GameState.menuPlanet.angle++;
                    if (GameState.menuPlanet.angle >= 360)
                    {
                        GameState.menuPlanet.angle -= 360;
                    }

                    // 0.017453292519943295 is pi/180, which turns degrees into radians. x swings
                    // over the full distance and z over half of it, tracing a flattened ellipse.
                    // For distance 20, angle 0 gives x 0 and z -10, and angle 90 gives x 20 and z
                    // 0, because the int cast truncates the tiny cosine remainder.
                    GameState.menuPlanet.x = (int)(Math.Sin(GameState.menuPlanet.angle * 0.017453292519943295) * GameState.menuPlanet.distance);
                    GameState.menuPlanet.z = (int)(-Math.Cos(GameState.menuPlanet.angle * 0.017453292519943295) * 0.5 * GameState.menuPlanet.distance);
                }

                this.lastSystemUpdate = currentTime;
            }
        }

        private void ProcessClouds(long currentTime)
        {
            if (currentTime >= this.lastCloudsUpdate + 100)
            {
                // Clouds are advanced every 100 ms, less often than the 30 ms orbit step.
                GameUtil.ProcessClouds(GameState.menuPlanet);

                this.lastCloudsUpdate = currentTime;
            }
        }

        private void ProcessWindowScaling(long currentTime)
        {
            // The strict > means at least 21 ms between steps. Each step adds 0.1 while
            // windowScale is below 1, so after a reset to 0 the scale grows back in roughly ten
            // steps, about a quarter of a second.
            if (currentTime > this.lastWindowUpdate + 20)
            {
                if (GameState.windowScale < 1)
                {
                    GameState.windowScale = GameState.windowScale + 0.1f;
                }

                this.lastWindowUpdate = currentTime;
            }
        }

        private void ProcessShootingStar(long currentTime)
        {
            if (currentTime >= this.lastShootingStarUpdate + 20)
            {
                // Shooting stars advance every 20 ms on every menu screen.
                GameUtil.ProcessShootingStar();

                this.lastShootingStarUpdate = currentTime;
            }
        }

        /// <summary>
        /// Rebuilds the cosmos list from disk each time the list screen opens, so it reflects any
        /// generation or deletion. loading is true only while this scan runs.
        /// </summary>
        private void ChoosePlay()
        {
            this.beeper.BeepAcknowledge();
            ProgramState.loading = true;
            GameState.windowScale = 0;

            global::System.IO.FileInfo[] files = ReadUtil.GetCosmoses();
            CosmosInfo[] cosmosInfos = new CosmosInfo[files.Length];

            int fileCounter = 0;
            foreach (global::System.IO.FileInfo file in files)
            {
                cosmosInfos[fileCounter] = ReadUtil.GetCosmosInfo(file.FullName, file.Name);
                fileCounter++;
            }

            // SortCosmosInfos is given the first and last index, 0 and Length - 1. An empty array
            // skips the call so the range 0 to -1 is never passed.
            if (cosmosInfos.Length != 0)
            {
                GameState.cosmosInfos = ReadUtil.SortCosmosInfos(cosmosInfos, 0, (cosmosInfos.Length - 1));
            }
            else
            {
                GameState.cosmosInfos = cosmosInfos;
            }

            // Clamps the kept highlight to the new list: with 3 cosmoses a highlight of 5 becomes
            // 2. An empty list takes the first branch, because 0 > -1, and sets the index to -1,
            // which the p and t checks in ProcessPlayInput guard against.
            if (GameState.highlightedCosmos > GameState.cosmosInfos.Length - 1)
            {
                GameState.highlightedCosmos = GameState.cosmosInfos.Length - 1;
            }
            else if (GameState.highlightedCosmos < 0)
            {
                GameState.highlightedCosmos = 0;
            }

            GameState.windowScale = 0;
            ProgramState.loading = false;
            ProgramState.menuMode = 1;
        }

        private void ChooseCosmos(string prettyFileName)
        {
            // The message is set before loading so it appears whatever the outcome. On failure
            // only an error beep follows, and menuMode stays on the list screen.
            ProgramUtil.SetMessage(ProgramState.language.GetText("playing"));

            if (ReadUtil.LoadCosmos(prettyFileName))
            {
                this.beeper.BeepAcknowledge();
                this.InitialiseGame();

                // ProgramState.mode changes only after InitialiseGame has prepared the state from
                // the loaded cosmos; menuMode is left as it is.
                ProgramState.mode = 5;
            }
            else
            {
                this.beeper.BeepError();
            }
        }

        private void InitialiseGame()
        {
            // Each seeking or target value is set to the loaded current value, so there is no gap
            // left to close for zoom, perspective or room.
            GameState.targetZoom = GameState.zoom;
            GameState.zoomReal = GameState.zoom;

            GameState.seekingPerspective = GameState.perspective;
            GameState.seekingRoom = GameState.room;

            // Without a current entity, the body position keeps whatever value GameState already
            // holds, and the camera copies it below.
            Entity currentEntity = GameUtil.GetCurrentEntity();
            if (currentEntity != null)
            {
                GameState.bodyPosX = currentEntity.lastPlayerX;
                GameState.bodyPosZ = currentEntity.lastPlayerZ;
            }

            GameState.bodyCamPosX = GameState.bodyPosX;
            GameState.bodyCamPosZ = GameState.bodyPosZ;

            // Puts the menu intro values at their resting positions, so ProcessMenuMovement leaves
            // them as they are the next time the menu runs.
            ProgramState.menuZoom = 0.5f;
            ProgramState.menuTitlePosition = ProgramState.midScreenY - 12;

            InteriorUtil.SetUp3DInterior();
            GameUtil.SetRoom(GameState.room);
            GameUtil.CheckCosmosForActiveTiles();

            ProgramUtil.ResetAutoSave();

            GameUtil.UpdateBountyShips();
        }

        private void ChooseGeneration()
        {
            this.beeper.BeepAcknowledge();

            // justGenerated is cleared on entry and set by Generate, so it is true only after a
            // generation started during this visit.
            GameState.justGenerated = false;
            GameState.windowScale = 0;
            // A new random name is rolled on entry, without the clash check that the r key
            // performs.
            GameState.desiredCosmosName = GenerateCosmosName();
            ProgramState.menuMode = 2;
        }

        private void Generate(string desiredName)
        {
            this.beeper.BeepAcknowledge();
            ProgramUtil.SetMessage(ProgramState.language.GetText("generateStart"));

            // Player state, the readout and cosmosName are all set before the task starts, so they
            // are already in place when CosmosGenerator.Start begins on the task.
            GameUtil.ResetPlayer();
            GameState.cosmosReadout = null;
            GameState.cosmosName = desiredName;

            // This starts the task that ProcessIo prepared. Generate is only reached when the save
            // task is not running and the generation task has not been started.
            WriteUtil.generationThread.Start();

            // Set as soon as Start returns, while generation may still be running;
            // ProcessGenerationInput refuses input until the task is no longer Running.
            GameState.justGenerated = true;
        }

        private void ChooseOptions()
        {
            this.beeper.BeepAcknowledge();
            GameState.windowScale = 0;
            ProgramState.optionsModified = false;
            ProgramState.menuMode = 4;
        }

        private void ChooseCredits()
        {
            this.beeper.BeepAcknowledge();
            GameState.windowScale = 0;
            ProgramState.menuMode = 3;
        }

        private void ChooseDelete()
        {
            // Opens the confirmation screen without changing the list; ProcessConfirmDeleteInput
            // then deletes whichever entry is still highlighted.
            this.beeper.BeepAcknowledge();
            GameState.windowScale = 0;
            ProgramState.menuMode = 5;
        }

        private void ChooseQuit()
        {
            // Only a running save blocks this; a running generation task does not. Otherwise the
            // config is written even when no option changed, unlike leaving the options screen,
            // and ProgramState.mode is set to 0.
            if (WriteUtil.saveThread.Status == TaskStatus.Running)
            {
                ProgramUtil.SetWarning(ProgramState.language.GetText("warnSaving"));
            }
            else
            {
                this.beeper.BeepAcknowledge();
                WriteUtil.SaveConfig();
                ProgramState.mode = 0;
            }
        }
    }
}
