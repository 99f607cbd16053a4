/*
 * Runs the database screen on each call. When the player isn't typing, the left/right keys move
 * between database pages, L leaves the room, and O or V starts a zoom transition. The fade image
 * is then eroded on a timer every time, whatever the keys did. The page limit depends on whether
 * the entity is a pirate port.
 */
using System;

namespace Game {
    class DatabaseProcessor {
        private long lastDatabaseFadeTime;
        private Beeper beeper;
        private Input input;
        private Random random;

        public DatabaseProcessor(Input input, Beeper beeper) {
            this.input = input;
            this.beeper = beeper;
            random = new Random();
        }

        public void Process(System system, Entity entity) {
            long currentTime = ProgramUtil.GetMillis();
            bool isPirate = GameUtil.IsEntityPiratePort(system, entity);

            // Keys are ignored while typing, but the fade timer below still runs.
            if (!ProgramState.typing) {
                if (input.leftKey || input.aKey) {
                    if (GameState.databasePage > 0) {
                        GameState.databasePage--;
                        Graphics2D.RefreshDatabaseFade();
                    }
                }
                else if (input.rightKey || input.dKey) {
                    // The pirate table is used only at a pirate port with player3dZ below 32. Its
                    // first dimension is the page count, so 5 rows allow pages 0 to 4.
                    string[,] currentDatabase = isPirate && GameState.player3dZ < 32 ? ProgramState.language.pirateDatabase :
                                                                                        ProgramState.language.database;

                    if (GameState.databasePage < currentDatabase.GetLength(0) - 1) {
                        GameState.databasePage++;
                        Graphics2D.RefreshDatabaseFade();
                    }
                }
                else if (input.lKey) {
                    Leave();

                    // Story point 7 is advanced to 8 here, so the transmission is sent on only one
                    // exit.
                    if (isPirate && GameState.storyPoint == 7) {
                        GameUtil.SendTransmission(24, GameState.grogSystem,
                                                  ProgramState.language.GetText("grogEnergySignature"));
                        GameState.storyPoint = 8;
                    }
                }
                else if (input.oKey || input.vKey) {
                    // The transition is refused while the destruction system is on, and a message
                    // is shown instead.
                    if (GameState.destructionSystemOn) {
                        ProgramUtil.SetMessage(ProgramState.language.GetText("cannotLeaveDestructOn"));
                    }
                    else {
                        GameUtil.Transition(GameState.zoom, 0);
                    }
                }
            }

            ProcessDatabaseFadeTimer(currentTime);
        }

        private void ProcessDatabaseFadeTimer(long currentTime) {
            // Runs at most once per 30 ms. Each run clears 300 random cells, with indices 0–58 and
            // 0–13, and the same cell may be picked more than once.
            if (currentTime >= lastDatabaseFadeTime + 30L) {
                for (int a = 0; a < 300; a++) {
                    GameState.databaseFadeImage[random.Next(59), random.Next(14)] = false;
                }
                lastDatabaseFadeTime = currentTime;
            }
        }

        private void Leave() {
            beeper.BeepAcknowledge();

            // Resets the menu choice so the next room starts at its first entry.
            GameState.menuChoice = 0;
            GameState.room = 5;
        }
    }
}
