/*
 * Handles input in the crew quarters: leaving or transitioning through the general room menu,
 * moving a cursor over a two-column grid of crew slots, and showing info for or dismissing the
 * selected crew member. Process runs the three handlers in a fixed order each frame; the general
 * and context handlers do nothing while typing or keyLock is set, but cursor moves still run.
 * Action 38 and the u key reach GameUtil.Transition only while the destruction system is off;
 * otherwise a message is shown.
 */
namespace Game
{
    class QuartersProcessor
    {
        private Beeper beeper;
        private Input input;

        public QuartersProcessor(Input input, Beeper beeper)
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
                // Availability must be set before GetAction, so action 38 cannot be chosen while
                // the destruction system is on.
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
                if (input.uKey)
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
        /// Slots form a two-wide grid indexed 0 to 5, where up adds 2 and stops at the top row:
        /// from 3, up gives 5, and from 5 it stays put. The beep sounds even when the cursor does
        /// not move.
        /// </summary>
        private void MoveSelectorUp()
        {
            beeper.BeepAcknowledge();

            if (GameState.selectedCrewMember < 4)
            {
                GameState.selectedCrewMember += 2;
            }
        }

        private void MoveSelectorDown()
        {
            beeper.BeepAcknowledge();

            if (GameState.selectedCrewMember >= 2)
            {
                GameState.selectedCrewMember -= 2;
            }
        }

        /// <summary>
        /// Odd indices are the right column, so left from 3 gives 2, and from an even index nothing
        /// changes.
        /// </summary>
        private void MoveSelectorLeft()
        {
            beeper.BeepAcknowledge();

            if (GameState.selectedCrewMember % 2 == 1)
            {
                GameState.selectedCrewMember--;
            }
        }

        private void MoveSelectorRight()
        {
            beeper.BeepAcknowledge();

            if (GameState.selectedCrewMember % 2 == 0)
            {
                GameState.selectedCrewMember++;
            }
        }

        private void ProcessContextControls()
        {
            if (!ProgramState.typing && !ProgramState.keyLock)
            {
                if (input.GetAnyKey())
                {
                    // Clearing runs before GetAction, so the info panel stays up until the next
                    // key, and a key that picks action 30 sets it again in the same frame.
                    GameState.showInfoForCrew = -1;
                }

                // Slot 0 can never be dismissed; a slot counts as occupied when its first crew
                // value is above zero.
                Sdars.availableActions[71] = GameState.selectedCrewMember > 0 && GameState.crew[GameState.selectedCrewMember, 0] > 0;
                Sdars.availableActions[30] = GameState.crew[GameState.selectedCrewMember, 0] > 0;
                int action = Sdars.GetAction(Sdars.QUARTERS_CONTEXT_MENU);

                if (action == 30)
                {
                    beeper.BeepAcknowledge();
                    GameState.showInfoForCrew = GameState.crew[GameState.selectedCrewMember, 1];
                }
                else if (action == 71)
                {
                    beeper.BeepAcknowledge();
                    // The name is built from the slot before RemoveCrew empties it.
                    ProgramUtil.SetMessage(
                        ProgramState.language.GetText(
                            "dismissed",
                            LanguageUtil.GetCrewName(GameState.crew[GameState.selectedCrewMember, 0], GameState.crew[GameState.selectedCrewMember, 1])
                        )
                    );
                    GameUtil.RemoveCrew(GameState.selectedCrewMember);
                    InteriorUtil.UpdateInteriorQuarters();
                    GameState.showInfoForCrew = -1;
                }
            }
        }

        /// <summary>
        /// Refreshes the quarters interior before returning to room 5 with the first menu entry
        /// selected.
        /// </summary>
        private void Leave()
        {
            beeper.BeepAcknowledge();
            InteriorUtil.UpdateInteriorQuarters();
            GameState.menuChoice = 0;
            GameState.room = 5;
        }
    }
}
