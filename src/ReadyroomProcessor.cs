/*
 * Handles input in the ready room: the general room menu for leaving or transitioning, a wrapping
 * cursor over 16 collectible slots, and an info view for the slot under the cursor. Process runs
 * general, cursor and context handling in that order; the general and context parts are skipped
 * while typing or keyLock is set. Here the m key, not u, triggers the transition, and it is
 * refused with a message while the destruction system is on.
 */
namespace Game
{
    class ReadyroomProcessor
    {
        private Beeper beeper;
        private Input input;

        public ReadyroomProcessor(Input input, Beeper beeper)
        {
            this.input = input;
            this.beeper = beeper;
        }

        public void Process()
        {
            ProcessGeneralControls();
            ProcessCursorControls();
            ProcessContextControls();
        }

        private void ProcessGeneralControls()
        {
            if (!ProgramState.typing && !ProgramState.keyLock)
            {
                Sdars.availableActions[38] = !GameState.destructionSystemOn;
                int action = Sdars.GetAction(Sdars.ROOM_GENERAL_MENU);

                if (action == 17)
                {
                    Leave();
                }
                else if (action == 38)
                {
                    GameUtil.Transition(GameState.zoom, 0);
                }

                if (input.vKey && GameState.destructionSystemOn)
                {
                    ProgramUtil.SetMessage(ProgramState.language.GetText("cannotLeaveDestructOn"));
                }
                if (input.mKey)
                {
                    if (GameState.destructionSystemOn)
                    {
                        ProgramUtil.SetMessage(ProgramState.language.GetText("cannotLeaveDestructOn"));
                    }
                    else
                    {
                        GameUtil.Transition(GameState.zoom, 0);
                    }
                }
            }
        }

        private void ProcessCursorControls()
        {
            if (input.upKey || input.wKey)
            {
                MoveSelectorUp();
            }
            else if (input.downKey || input.sKey)
            {
                MoveSelectorDown();
            }
            else if (input.leftKey || input.aKey)
            {
                MoveSelectorLeft();
            }
            else if (input.rightKey || input.dKey)
            {
                MoveSelectorRight();
            }
        }

        /// <summary>
        /// Slots are two rows of eight, indices 0 to 15; up and down both switch rows with wrap, so
        /// 3 becomes 11 and 11 becomes 3.
        /// </summary>
        private void MoveSelectorUp()
        {
            beeper.BeepAcknowledge();

            if (GameState.lookingAtCollectible < 8)
            {
                GameState.lookingAtCollectible += 8;
            }
            else
            {
                GameState.lookingAtCollectible -= 8;
            }
        }

        private void MoveSelectorDown()
        {
            beeper.BeepAcknowledge();

            if (GameState.lookingAtCollectible >= 8)
            {
                GameState.lookingAtCollectible -= 8;
            }
            else
            {
                GameState.lookingAtCollectible += 8;
            }
        }

        /// <summary>
        /// Left wraps within the row: from 8 it goes to 15, and from 5 to 4.
        /// </summary>
        private void MoveSelectorLeft()
        {
            beeper.BeepAcknowledge();

            if (GameState.lookingAtCollectible % 8 == 0)
            {
                GameState.lookingAtCollectible += 7;
            }
            else
            {
                GameState.lookingAtCollectible--;
            }
        }

        /// <summary>
        /// Right wraps the other way, so 7 becomes 0 and 15 becomes 8.
        /// </summary>
        private void MoveSelectorRight()
        {
            beeper.BeepAcknowledge();

            if (GameState.lookingAtCollectible % 8 == 7)
            {
                GameState.lookingAtCollectible -= 7;
            }
            else
            {
                GameState.lookingAtCollectible++;
            }
        }

        private void ProcessContextControls()
        {
            if (!ProgramState.typing && !ProgramState.keyLock)
            {
                // Any key hides the info first, so it stays shown only until the next key press
                // unless action 30 is picked again.
                if (input.GetAnyKey())
                {
                    GameState.showInfoForTile = -1;
                }

                // Collectible item ids are 240 plus the slot index, 240 to 255, which fits the
                // byte cast; info is offered only for collectibles the player holds.
                Sdars.availableActions[30] = AttributeUtil.Contains(GameState.collectibles, (byte)(240 + GameState.lookingAtCollectible));
                int action = Sdars.GetAction(Sdars.READYROOM_CONTEXT_MENU);

                if (action == 30)
                {
                    beeper.BeepAcknowledge();
                    GameState.showInfoForTile = (short)(240 + GameState.lookingAtCollectible);
                }
            }
        }

        /// <summary>
        /// Unlike the quarters, leaving does not refresh the interior before returning to room 5.
        /// </summary>
        private void Leave()
        {
            beeper.BeepAcknowledge();
            GameState.menuChoice = 0;
            GameState.room = 5;
        }
    }
}
