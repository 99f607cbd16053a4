/*
 * Runs the main menu through Program.Frame, with keys fed into Program.input as the program itself
 * takes them. The constructor re-initialises the program and puts it on the menu bar, menu mode 0,
 * with the first cosmos highlighted and no saving indicator. Window forces full scale for one
 * frame so the window's contents are drawn, and WindowRow cuts the 68 columns centred on the
 * screen from a row. Generate creates a cosmos straight through CosmosGenerator for tests that
 * need files in the play list. Generation started from the menu runs on WriteUtil.generationThread
 * instead.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Game;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The menu jobs (2-7), driven with keys through the frame loop as the program runs it.
    /// </summary>
    public class MenuTests : TempSaveFolder
    {
        public MenuTests()
        {
            Program.Initialise();
            ProgramState.mode = Resource.Program.Menu;
            ProgramState.menuMode = 0;
            ProgramState.savingTick = 0;
            GameState.highlightedCosmos = 0;
        }

        private static void Press(ConsoleKey key, char character)
        {
            Program.input.Feed((int)key, character);
            Program.Frame();
        }

        /// <summary>
        /// A frame with the window fully grown, so its contents are drawn.
        /// </summary>
        private static string Window()
        {
            GameState.windowScale = 1;
            Program.Frame();
            return StartTests.Screen();
        }

        private static string WindowRow(int y)
        {
            // The 68 columns from midScreenX - 34, for example columns 6 to 73 when midScreenX is
            // 40.
            return StartTests.Row(y).Substring(ProgramState.midScreenX - 34, 68);
        }

        private void Generate(string name)
        {
            GameState.doggos = false;
            GameUtil.ResetPlayer();
            GameState.cosmosName = name;
            CosmosGenerator.Start();
        }

        [Fact]
        public void MenuBarOpensEachScreenAndQuitWritesTheConfig()
        {
            // Modes reached from the bar: P the play list 1, G generate 2, O options 4; L leaves
            // the first two and a second O closes the options.
            Press(ConsoleKey.P, 'p');
            Assert.Equal(1, ProgramState.menuMode);
            Press(ConsoleKey.L, 'l');
            Press(ConsoleKey.G, 'g');
            Assert.Equal(2, ProgramState.menuMode);
            Press(ConsoleKey.L, 'l');
            Press(ConsoleKey.O, 'o');
            Assert.Equal(4, ProgramState.menuMode);
            Press(ConsoleKey.O, 'o');
            Assert.Equal(0, ProgramState.menuMode);

            Assert.Contains(ProgramState.language.GetText("menuGenerate"), Window());

            Press(ConsoleKey.Q, 'q');
            Assert.Equal(Resource.Program.Quit, ProgramState.mode);
            // Quitting writes the config file into the temporary folder.
            Assert.True(File.Exists(Path.Combine(folder, ReadUtil.CONFIG_FILE)));
        }

        [Fact]
        public void EveryOptionChangesShowsItsValueAndIsReadBackAfterARestart()
        {
            ProgramState.optionsChoice = 0;
            ProgramState.transitionCinematicsMode = 0;
            Press(ConsoleKey.O, 'o');
            // The options window's first row; option i is drawn at windowTop + 2 + 2i, so option 1
            // sits at windowTop + 4.
            int windowTop = ProgramState.midScreenY - 15 + 1;

            // The first option is the language, and only one language ships.
            for (int i = 1; i < Constant.LINUX_OPTIONS.Length; i++)
            {
                // S moves on to option i, and D must change how that row reads.
                Press(ConsoleKey.S, 's');
                Window();
                string before = WindowRow(windowTop + 2 + i * 2);
                Press(ConsoleKey.D, 'd');
                Window();
                Assert.NotEqual(before, WindowRow(windowTop + 2 + i * 2));
            }

            bool uiAnimation = ProgramState.uiAnimation;
            ConsoleColor neutral = ProgramState.neutralInterfaceColour;
            // O closes the options; the two values are then spoiled in memory, and Initialise
            // brings back the stored ones.
            Press(ConsoleKey.O, 'o');

            ProgramState.uiAnimation = !uiAnimation;
            ProgramState.neutralInterfaceColour = ConsoleColor.Black;
            Program.Initialise();

            Assert.Equal(uiAnimation, ProgramState.uiAnimation);
            Assert.Equal(neutral, ProgramState.neutralInterfaceColour);
        }

        [Fact]
        public void CreditsShowAndGoBack()
        {
            // C opens the credits, and Escape returns to the menu bar.
            Press(ConsoleKey.C, 'c');

            Assert.Contains(ProgramState.language.GetText("creditsTitle"), Window());

            Press(ConsoleKey.Escape, '\u001b');
            Assert.Equal(0, ProgramState.menuMode);
        }

        [Fact]
        public void GenerationOffersANameChoosesASpeciesAndWaitsWhileItRuns()
        {
            Press(ConsoleKey.G, 'g');
            // Opening generate offers a name, kept to find the file afterwards.
            string offered = GameState.desiredCosmosName;
            Assert.False(string.IsNullOrEmpty(offered));

            // D picks the dog species, and the next G starts the generation task.
            Press(ConsoleKey.D, 'd');
            Assert.True(GameState.doggos);
            Press(ConsoleKey.G, 'g');
            // Keys only warn while the generation runs.
            SpinWait.SpinUntil(() => WriteUtil.generationThread.Status == TaskStatus.Running, 1000);
            // L would leave the screen, but while generating it only warns, so the menu mode stays
            // 2.
            Press(ConsoleKey.L, 'l');
            Assert.Equal(2, ProgramState.menuMode);

            // Up to 30 seconds for the task to finish.
            for (int i = 0; i < 300 && !WriteUtil.generationThread.IsCompleted; i++)
            {
                Thread.Sleep(100);
            }

            // G on the finished task, before it is renewed, starts nothing.
            Press(ConsoleKey.G, 'g');
            Assert.True(File.Exists(ReadUtil.GetCosmosPath(offered)));
            // The home system of a dog cosmos is named Doggus.
            Assert.Equal("Doggus", GameState.systems[Constant.HOME_SYSTEM].name);
            Assert.Contains(ProgramState.language.GetText("generateDone"), Window());
        }

        [Fact]
        public void PlayListShowsAHintWhenEmptyListsNewestFirstAndLoadsOnlyAReadableCosmos()
        {
            Press(ConsoleKey.P, 'p');
            // With no cosmos files, the play list shows the playEmpty hint.
            Assert.Contains(ProgramState.language.GetText("playEmpty"), Window());
            Press(ConsoleKey.L, 'l');

            this.Generate("Older Ring");
            // Saved in the parts shop, the game loads back with the shop's list.
            GameState.room = Constant.PARTS_SHOP;
            WriteUtil.SaveCosmos();
            // currentMenu is cleared so that its return shows the load rebuilt it from the saved
            // room.
            GameState.currentMenu = null;
            // Older Ring is dated an hour back, so Broken Blob, written now, is listed first.
            File.SetLastWriteTime(ReadUtil.GetCosmosPath("Older Ring"), DateTime.Now.AddHours(-1));
            File.WriteAllText(ReadUtil.GetCosmosPath("Broken Blob"), "system:nonsense");

            Press(ConsoleKey.P, 'p');
            Assert.Equal("Broken Blob", GameState.cosmosInfos[0].PrettyName);
            Assert.Equal("Older Ring", GameState.cosmosInfos[1].PrettyName);

            // P on the unreadable Broken Blob loads nothing and stays on the play list.
            Press(ConsoleKey.P, 'p');
            Assert.Equal(Resource.Program.Menu, ProgramState.mode);
            Assert.Equal(1, ProgramState.menuMode);

            // S moves to Older Ring, and P loads it.
            Press(ConsoleKey.S, 's');
            Press(ConsoleKey.P, 'p');
            Assert.Equal(Resource.Program.Game, ProgramState.mode);
            Assert.Equal("Older Ring", GameState.cosmosName);
            Assert.Same(Constant.PARTS_SHOP_MENU, GameState.currentMenu);
        }

        [Fact]
        public void DeleteAsksFirstAndCancelKeepsTheCosmos()
        {
            this.Generate("Doomed Swirl");
            Press(ConsoleKey.P, 'p');

            // T asks to delete the highlighted cosmos and names it in the window; C cancels back
            // to the play list.
            Press(ConsoleKey.T, 't');
            Assert.Contains("Doomed Swirl", Window());
            Press(ConsoleKey.C, 'c');
            Assert.Equal(1, ProgramState.menuMode);
            Assert.True(File.Exists(ReadUtil.GetCosmosPath("Doomed Swirl")));

            Press(ConsoleKey.T, 't');
            // T then S confirms, deleting the file and emptying the list.
            Press(ConsoleKey.S, 's');
            Assert.False(File.Exists(ReadUtil.GetCosmosPath("Doomed Swirl")));
            Assert.Empty(GameState.cosmosInfos);
        }
    }
}
