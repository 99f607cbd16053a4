namespace Game
{
    /// <summary>
    /// Per-frame input handler for engineering. The cursor (componentChoice) runs down the
    /// components, then the addon slots; the selected row can be repaired or have its addon
    /// removed. The petroop tank can be enlarged, and the fuel conversion switched on or off (the
    /// conversion itself runs with the game's events).
    /// </summary>
    class EngineeringProcessor
    {
        /// <summary>
        /// The components that can be damaged, shipComponents 1 to 3 (helm, comms, telepopper), are
        /// rows 0 to 2; rows 3 to 8 are the addon slots.
        /// </summary>
        public const int COMPONENTS = 3;
        /// <summary>
        /// Each upgrade adds 5 petroop of storage for ¢1000, up to 25, which the bridge's gauge
        /// fits beside the chits.
        /// </summary>
        public const int STORAGE_STEP = 5, STORAGE_COST = 1000, MAX_STORAGE = 25;

        private Beeper beeper;
        private Input input;

        public EngineeringProcessor(Input input, Beeper beeper)
        {
            this.input = input;
            this.beeper = beeper;
        }

        public void Process()
        {
            if (!ProgramState.typing && !ProgramState.keyLock)
            {
                ProcessGeneralControls();
                ProcessCursorControls();
                ProcessContextControls();
            }
        }

        private void ProcessGeneralControls()
        {
            Sdars.availableActions[38] = !GameState.destructionSystemOn;
            int action = Sdars.GetAction(Sdars.ROOM_GENERAL_MENU);

            if (action == 17)
            {
                beeper.BeepAcknowledge();
                GameState.menuChoice = 0;
                GameState.room = 5;
            }
            else if (action == 38)
            {
                GameUtil.Transition(GameState.zoom, 0);
            }

            if ((input.vKey || input.eKey) && GameState.destructionSystemOn)
            {
                ProgramUtil.SetMessage(ProgramState.language.GetText("cannotLeaveDestructOn"));
            }
            else if (input.eKey)
            {
                GameUtil.Transition(GameState.zoom, 0);
            }
        }

        private void ProcessCursorControls()
        {
            if ((input.upKey || input.wKey) && GameState.componentChoice > 0)
            {
                beeper.BeepAcknowledge();
                GameState.componentChoice--;
            }
            else if ((input.downKey || input.sKey) && GameState.componentChoice < COMPONENTS + GameState.addons.Length - 1)
            {
                beeper.BeepAcknowledge();
                GameState.componentChoice++;
            }
        }

        private void ProcessContextControls()
        {
            int row = GameState.componentChoice;
            int slot = row - COMPONENTS;

            Sdars.availableActions[69] = row < COMPONENTS && GameState.shipComponents[row + 1];
            Sdars.availableActions[70] = slot >= 0 && GameState.addons[slot] != 0;
            Sdars.availableActions[67] = GameState.maxPetroop < MAX_STORAGE;

            switch (Sdars.GetAction(Sdars.ENGINEERING_CONTEXT_MENU))
            {
                case 69:
                    beeper.BeepAcknowledge();
                    GameState.shipComponents[row + 1] = false;
                    break;
                case 70:
                    beeper.BeepAcknowledge();
                    InventoryUtil.Give(GameState.inventory, Constant.ADDON_ITEMS[GameState.addons[slot]]);
                    GameState.addons[slot] = 0;
                    break;
                case 67:
                    if (GameState.chits < STORAGE_COST && !GameState.unlimitedMode)
                    {
                        beeper.BeepError();
                        ProgramUtil.SetWarning(ProgramState.language.GetText("noFunds"));
                    }
                    else
                    {
                        beeper.BeepAcknowledge();
                        GameState.chits -= GameState.unlimitedMode ? 0 : STORAGE_COST;
                        GameState.maxPetroop += STORAGE_STEP;
                    }
                    break;
                case 68:
                    beeper.BeepAcknowledge();
                    GameState.convertFuelToPetroop = !GameState.convertFuelToPetroop;
                    break;
            }
        }
    }
}
