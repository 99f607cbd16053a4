/*
 * Drives a whole game through Program.Frame, the same per-frame step the running program uses.
 * Keys are fed into Program.input, or GameState and ProgramState fields are set directly before a
 * frame. The constructor resets the shared static state, generates a cosmos called Test Loop, and
 * opens and loads it from the play list, so every test starts in Game mode after one more frame.
 * Saves run on WriteUtil.saveThread, so the tests that save wait on that task before checking
 * files or modes.
 */
using System;
using System.IO;
using System.Threading;
using Game;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game loop (jobs 8-16): a generated cosmos loaded from the play list, then keys through
    /// the frame loop as the program runs it.
    /// </summary>
    public class GameTests : TempSaveFolder
    {
        public GameTests()
        {
            // Initialise comes first so that the assignments after it fix the state the tests
            // depend on, whatever an earlier test in the same process left in these static fields.
            Program.Initialise();
            ProgramState.showUi = true;
            ProgramState.transitionStage = 0;
            ProgramState.transitionDoor = 0;
            // Both the transmissions panel and the captain's log start closed, so a key press
            // opens rather than closes them.
            GameState.transmissionsOpen = GameState.captainsLogOpen = false;
            GameState.doggos = false;
            // The player is reset before generation; with doggos false the cosmos is generated for
            // the cat species, as GeneratorTests checks.
            GameUtil.ResetPlayer();
            GameState.cosmosName = "Test Loop";
            // Generation writes the Test Loop cosmos file, which the play list opened below then
            // finds.
            CosmosGenerator.Start();
            ProgramState.mode = Resource.Program.Menu;
            ProgramState.menuMode = 0;
            // The save test later widens this interval and backdates the last autosave to force
            // one on a chosen frame.
            ProgramState.autosaveInterval = 10000;
            GameState.highlightedCosmos = 0;
            // The first P opens the play list (menu mode 1) and the second loads the highlighted
            // entry, index 0 above, switching to Game mode.
            Press(ConsoleKey.P, 'p');
            Press(ConsoleKey.P, 'p');
            // This extra frame is the game's first, which delivers the story's opening
            // transmission that the transmission test expects.
            Program.Frame();
        }

        private static void Press(ConsoleKey key, char character)
        {
            // The key goes into the same Input the program reads, and one frame consumes it, as a
            // real key press between frames would be.
            Program.input.Feed((int)key, character);
            Program.Frame();
        }

        /// <summary>
        /// Frames until the running save has finished and its indicator has run out.
        /// </summary>
        private static void FinishSave()
        {
            // The save runs on a background task; waiting up to ten seconds on it keeps the mode
            // checks from racing the writer.
            SpinWait.SpinUntil(() => WriteUtil.saveThread.IsCompleted, 10000);
            // Zeroing the tick ends the saving indicator at once, so the single frame after it
            // leaves the Saving mode; after Escape that lands on the menu.
            ProgramState.savingTick = 0;
            Program.Frame();
        }

        [Fact]
        public void SaveAndLeaveQuickSaveAndAutosaveBringTheGameBackAsItWas()
        {
            Assert.Equal(Resource.Program.Game, ProgramState.mode);
            // Four values unlike a fresh game's, so their return after reloading can only come
            // from the saved file.
            GameState.chits = 4321;
            GameState.storyPoint = 3;
            GameState.targetEntity = 1;
            GameState.convertFuelToPetroop = true;

            // Escape saves and leaves: this frame switches to Saving, and only after the save
            // finishes does the mode reach the menu.
            Press(ConsoleKey.Escape, '\u001b');
            Assert.Equal(Resource.Program.Saving, ProgramState.mode);
            FinishSave();
            Assert.Equal(Resource.Program.Menu, ProgramState.mode);

            // Wiping the values in memory before reloading means the later asserts read what the
            // file held.
            GameState.chits = 0;
            GameState.storyPoint = 0;
            GameState.targetEntity = 0;
            GameState.convertFuelToPetroop = false;
            // Nothing of a game played before carries over into the loaded one.
            GameState.destructionSystemOn = true;
            // Loading runs through the play list exactly as in the constructor.
            Press(ConsoleKey.P, 'p');
            Press(ConsoleKey.P, 'p');
            Assert.Equal(Resource.Program.Game, ProgramState.mode);
            Assert.Equal(4321, GameState.chits);
            Assert.Equal(3, GameState.storyPoint);
            Assert.Equal(1, GameState.targetEntity);
            Assert.True(GameState.convertFuelToPetroop);
            Assert.False(GameState.destructionSystemOn);

            // F5 quick-saves without leaving the game, so after the save the mode is still Game.
            Press(ConsoleKey.F5, '\0');
            FinishSave();
            Assert.Equal(Resource.Program.Game, ProgramState.mode);

            // Deleting the file first makes its reappearance possible only through the autosave.
            File.Delete(ReadUtil.GetCosmosPath("Test Loop"));
            ProgramState.autosaveInterval = 600000;
            // With the interval at 600000 and the last autosave at -600000, last plus interval is
            // 0, a time already passed, so this one frame finds an autosave due.
            ProgramState.lastAutosaveUpdate = -600000;
            Program.Frame();
            // The mode never leaves Game here, so the task is awaited directly instead of through
            // FinishSave.
            SpinWait.SpinUntil(() => WriteUtil.saveThread.IsCompleted, 10000);
            Assert.True(File.Exists(ReadUtil.GetCosmosPath("Test Loop")));
        }

        [Fact]
        public void FunctionKeysShowDebugLinesHideTheInterfaceAndCycleTheDetail()
        {
            // F1 turns on the debug lines, whose text includes the current story point.
            Press(ConsoleKey.F1, '\0');
            Assert.Contains("story " + GameState.storyPoint, StartTests.Screen());

            // F3 hides the interface; the second press shows it again so later frames draw
            // normally.
            Press(ConsoleKey.F3, '\0');
            Assert.False(ProgramState.showUi);
            Press(ConsoleKey.F3, '\0');

            // F4 cycles the 3D detail level; three presses bring it back to the starting value,
            // whatever level the game starts at.
            byte detail = GameState.detail3dLevel;
            Press(ConsoleKey.F4, '\0');
            Press(ConsoleKey.F4, '\0');
            Press(ConsoleKey.F4, '\0');
            Assert.Equal(detail, GameState.detail3dLevel);
            // The last F1 turns the debug lines back off.
            Press(ConsoleKey.F1, '\0');
        }

        [Fact]
        public void TransmissionsOpenAreSeenAndCloseAndTheLogKeepsThem()
        {
            // The story's first hint arrives with the first frame.
            Transmission hint = GameUtil.GetCurrentTransmission();
            Assert.False(hint.seen);

            // R opens the transmissions panel, and opening it marks the current transmission as
            // seen.
            Press(ConsoleKey.R, 'r');
            Assert.True(hint.seen);
            // The static as the panel opens has passed.
            GameState.transmissionStaticUpdate = 0;
            Program.Frame();
            // Transmission text breaks lines at <br/>, so only its first line is looked for on the
            // screen.
            Assert.Contains(hint.text.Split("<br/>")[0], StartTests.Screen());
            Press(ConsoleKey.R, 'r');
            Assert.False(GameState.transmissionsOpen);

            // The backquote key (Oem3) toggles the captain's log, which shows its title and the
            // transmissions already received.
            Press(ConsoleKey.Oem3, '`');
            Assert.True(GameState.captainsLogOpen);
            string screen = StartTests.Screen();
            Assert.Contains(ProgramState.language.GetText("captainsLog"), screen);
            Assert.Contains(hint.text.Split("<br/>")[0], screen);
            Press(ConsoleKey.Oem3, '`');
            Assert.False(GameState.captainsLogOpen);
        }

        [Fact]
        public void StoryStagesAdvanceOnTheirFlagsWithAHintEach()
        {
            // Entity 2 of the home system is the planet on which the mine and refinery tiles are
            // placed below.
            Entity planet = GameState.systems[Constant.HOME_SYSTEM].entities[2];
            // Hints are counted from here, after the opening hint has already arrived.
            int hints = GameState.transmissions.Count;

            // Being inside entity 1 of the home system advances the story on the next frame.
            GameState.inEntity = 1;
            Program.Frame();
            Assert.Equal(StoryConstant.HAVE_FOUND_STATION, GameState.storyPoint);

            // Holding item 129 counts as having bought something.
            InventoryUtil.Give(GameState.inventory, 129);
            Program.Frame();
            Assert.Equal(StoryConstant.HAVE_BOUGHT_STUFF, GameState.storyPoint);

            // The raw write places tile 105 directly, and the cosmos is rescanned for active tiles
            // before the frame that checks the story.
            planet.SetAirRaw(5, 5, 105);
            GameUtil.CheckCosmosForActiveTiles();
            Program.Frame();
            Assert.Equal(StoryConstant.MINE_ON_MINERAL, GameState.storyPoint);

            // The supplied flag is set and run through a frame before the refinery tile, 107, is
            // placed.
            GameState.suppliedMineFlag = true;
            Program.Frame();
            planet.SetAirRaw(7, 5, 107);
            GameUtil.CheckCosmosForActiveTiles();
            Program.Frame();
            Assert.Equal(StoryConstant.REFINERY_BUILT, GameState.storyPoint);

            GameState.suppliedRefineryFlag = true;
            Program.Frame();
            Program.Frame();
            Assert.Equal(StoryConstant.LOOKING_FOR_PIRATE_STATION, GameState.storyPoint);
            Assert.Equal(hints + 7, GameState.transmissions.Count);
        }

        [Fact]
        public void BridgeChatterFuelConversionAndTheSelfDestructRunOnTheirTimers()
        {
            // The events run once a second.
            Thread.Sleep(1000);
            // Inside the ship on the bridge, with the last chatter ten seconds in the past, the
            // next once-a-second event may post bridge chatter.
            GameState.perspective = 1;
            GameState.room = Constant.BRIDGE;
            GameState.lastBridgeMessageTime = -10000;
            // Fuel conversion is on and its tick count starts at 9, so the one frame below
            // completes a conversion: item 42 is taken and petroop goes from 0 to 1.
            GameState.convertFuelToPetroop = true;
            GameState.petroop = 0;
            GameState.fuelConversionTicks = 9;
            InventoryUtil.Give(GameState.inventory, 42);
            Program.Frame();

            // Chatter may land on either side of the bridge, so either first line being filled
            // passes.
            Assert.True(GameState.leftBridgeChat[0] != null || GameState.rightBridgeChat[0] != null);
            Assert.Equal(1, GameState.petroop);
            Assert.False(InventoryUtil.Contains(GameState.inventory, 42));

            // A countdown of 1 whose last step was two seconds ago runs out on this frame.
            GameState.destructionSystemOn = true;
            GameState.destructionCountdown = 1;
            GameState.lastCountdownTime = -2000;
            Program.Frame();

            // When the self-destruct ends, the game goes back to the menu and the cosmos file is
            // deleted.
            Assert.Equal(Resource.Program.Menu, ProgramState.mode);
            Assert.False(File.Exists(ReadUtil.GetCosmosPath("Test Loop")));
        }

        [Fact]
        public void RoomKeysFromOutsideGoThroughTheDoorAndMessagesShow()
        {
            // Perspective 0 is outside the ship, so a room key has to pass through the door
            // transition first.
            GameState.perspective = 0;
            // The airlock left open at a star port seals again away from one.
            GameState.wall3dTiles[29, 32] = 0;
            Program.Frame();
            // A message set in game shows on screen row 3 after the next frame.
            ProgramUtil.SetMessage("Hello captain");
            // B asks for the bridge, which starts the door transition.
            Press(ConsoleKey.B, 'b');
            Assert.Contains("Hello captain", StartTests.Row(3));

            // Frames closer than the door's 10 ms step still move it.
            bool doorClosed = false;
            // Stage 2, with the door shut, has to be seen at some frame before the transition ends
            // at stage 0; the loop gives up after 2000 frames.
            for (int i = 0; i < 2000 && ProgramState.transitionStage != 0; i++)
            {
                Thread.Sleep(2);
                Program.Frame();
                doorClosed |= ProgramState.transitionStage == 2;
            }

            Assert.True(doorClosed);
            Assert.Equal(1, GameState.perspective);
            Assert.Equal(Constant.BRIDGE, GameState.room);
            // After arriving inside, the airlock tile opened above is no longer passable.
            Assert.False(InteriorUtil.TileIsPassable(29, 32));
        }

        [Fact]
        public void CutscenePlaysToItsEndAndReturnsToTheGame()
        {
            // Slide 0, frame 0 of the funnel cutscene; one frame draws the first slide's text.
            ProgramState.mode = Constant.MODE_CUTSCENE;
            GameState.cutsceneIndex = Constant.CUTSCENE_FUNNEL;
            GameState.cutsceneSlide = 0;
            GameState.cutsceneFrame = 0;
            Program.Frame();
            Assert.Contains(ProgramState.language.GetText("cutsceneFunnel0"), StartTests.Screen());

            // From the last tick of the last slide, the next tick ends it.
            CutsceneSlide[] slides = Resource.cutscenes[Constant.CUTSCENE_FUNNEL].slides;
            GameState.cutsceneSlide = (byte)(slides.Length - 1);
            GameState.cutsceneFrame = slides[slides.Length - 1].displayFor;
            // Each frame waits 5 ms so the cutscene's timer can move on; within 100 frames it must
            // hand back to the game.
            for (int i = 0; i < 100 && ProgramState.mode == Constant.MODE_CUTSCENE; i++)
            {
                Thread.Sleep(5);
                Program.Frame();
            }

            Assert.Equal(Resource.Program.Game, ProgramState.mode);
        }
    }
}
