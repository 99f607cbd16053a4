/*
 * Handles one call's worth of input for the administration screen. While GameState.fine is above
 * zero it shows a fine menu, and otherwise a bounty board. Both paths read actions from Sdars
 * menus and keys from Input, and ignore all input while ProgramState.typing or
 * ProgramState.keyLock is set. Paying drains carried chits before bank chits. The bounty path
 * cycles GameState.selectedShip through transientBountyShips, enables actions 86 and 93, and
 * either redeems item 236 or broadcasts a bounty transmission.
 */
namespace Game
{
    class AdministrationProcessor
    {
        /// <summary>
        /// Picks which of the five bounty text variants a broadcast uses.
        /// </summary>
        private readonly global::System.Random random;

        private Beeper beeper;
        private Input input;

        public AdministrationProcessor(Input input, Beeper beeper)
        {
            this.input = input;
            this.beeper = beeper;
            this.random = new global::System.Random();
        }

        public void Process()
        {
            if (GameState.fine > 0)
            {
                ProcessFineControls();
            }
            else
            {
                ProcessBountiesControls();
            }
        }

        private void ProcessFineControls()
        {
            if (!ProgramState.typing && !ProgramState.keyLock)
            {
                // Action 17 leaves without paying. Action 92 pays as much as the balances allow
                // and returns to room 5 even if part of the fine is still owed.
                switch (Sdars.GetAction(Sdars.ADMINISTRATION_FINE_MENU))
                {
                    case 17:
                        Leave();
                        break;

                    case 92:
                        PayFine();
                        GameState.room = 5;
                        break;
                }

                if (input.iKey)
                {
                    Leave();
                }
            }
        }

        /// <summary>
        /// Pays one chit at a time, carried chits first and bank chits second. Example: with fine
        /// 300, chits 120 and bankChits 500, the first loop leaves fine 180 and chits 0, and the
        /// second leaves bankChits 320 and fine 0.
        /// </summary>
        private void PayFine()
        {
            if (GameState.chits + GameState.bankChits > 0)
            {
                // The fine is copied first because the loop lowers GameState.fine. Using it as the
                // bound would stop the loop about halfway.
                int requiredFunds = GameState.fine;

                for (int i = 0; i < requiredFunds; i++)
                {
                    if (GameState.chits > 0)
                    {
                        GameState.chits--;
                        GameState.fine--;
                    }
                    else
                    {
                        break;
                    }
                }

                // Re-read so the bank loop covers only what carried chits left unpaid.
                requiredFunds = GameState.fine;
                for (int i = 0; i < requiredFunds; i++)
                {
                    if (GameState.bankChits > 0)
                    {
                        GameState.bankChits--;
                        GameState.fine--;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            else
            {
                GameUtil.SendTransmission((byte)(GameState.doggos ? 31 : 26), ProgramState.language.GetText("fineNotPaid"));
            }
        }

        private void Leave()
        {
            this.beeper.BeepAcknowledge();
            GameState.menuChoice = 0;
            GameState.room = 5;
        }

        private void ProcessBountiesControls()
        {
            if (!ProgramState.typing && !ProgramState.keyLock)
            {
                Ship selectedShip = null;
                // Actions 6 and 7 step the selection backward and forward, wrapping at both ends.
                // Each also restarts the static timer 500 ms ahead, clears selectedOrder and
                // resets Sdars.
                switch (Sdars.GetAction(Sdars.CTRL_VERTICAL_MENU))
                {
                    case 6:
                        this.beeper.BeepMessage();
                        GameState.transmissionStaticUpdate = ProgramUtil.GetMillis() + 500;
                        GameState.selectedOrder = 0;
                        if (GameState.selectedShip > 0)
                        {
                            GameState.selectedShip--;
                        }
                        else
                        {
                            // Wraps to the last ship; with an empty list it stays 0.
                            GameState.selectedShip = global::System.Math.Max(GameState.transientBountyShips.Count - 1, 0);
                        }
                        Sdars.Reset();
                        break;

                    case 7:
                        this.beeper.BeepMessage();
                        GameState.transmissionStaticUpdate = ProgramUtil.GetMillis() + 500;
                        GameState.selectedOrder = 0;
                        // With an empty list Count - 1 is -1, so the else branch keeps the index
                        // at 0.
                        if (GameState.selectedShip < GameState.transientBountyShips.Count - 1)
                        {
                            GameState.selectedShip++;
                        }
                        else
                        {
                            GameState.selectedShip = 0;
                        }
                        Sdars.Reset();
                        break;
                }

                // selectedShip stays null when the list is null or empty.
                if (GameState.transientBountyShips != null && GameState.transientBountyShips.Count > 0)
                {
                    selectedShip = GameState.transientBountyShips[GameState.selectedShip];
                }

                // Action 86 is enabled only while item 236 is carried. Action 93 is enabled only
                // for a selected ship whose currentAction is 6 or 7.
                Sdars.availableActions[86] = InventoryUtil.Contains(GameState.inventory, 236);
                Sdars.availableActions[93] = ((GameState.transientBountyShips != null) && (GameState.transientBountyShips.Count > 0) && (selectedShip != null && (selectedShip.currentAction == 6 || selectedShip.currentAction == 7)));

                switch (Sdars.GetAction(Sdars.ADMINISTRATION_BOUNTIES_MENU))
                {
                    case 86:
                        // Every unit is redeemed at 5000 chits each. For example, 3 units add
                        // 15000 chits and remove all 3.
                        int resaxHeads = InventoryUtil.GetAmount(GameState.inventory, 236);
                        GameState.chits += resaxHeads * 5000;
                        InventoryUtil.Take(GameState.inventory, 236, (short)resaxHeads);
                        ProgramUtil.SetMessage(ProgramState.language.GetText("allApologies", resaxHeads * 5000, resaxHeads));
                        break;

                    case 93:
                        Transmission currentTransmission = GameUtil.GetCurrentTransmission();
                        // Broadcasts only while a transmission is showing and its text does not
                        // already contain the ship's name.
                        if (currentTransmission != null && !currentTransmission.text.Contains(selectedShip.name))
                        {
                            // -1 means no system sits at the ship's coordinates, and then nothing
                            // is sent.
                            int targetSystemIndex = GameUtil.FindSystemIndex(selectedShip.cosmosX, selectedShip.cosmosZ);
                            System targetSystem = targetSystemIndex > -1 ? GameState.systems[targetSystemIndex] : null;

                            if (targetSystemIndex > -1 && targetSystem != null)
                            {
                                // random.Next(5) selects one of the keys bounty0 to bounty4. The
                                // ship and system names fill the text.
                                GameUtil.SendTransmission((byte)(GameState.doggos ? 27 : 0), targetSystemIndex, ProgramState.language.GetText("bounty" + this.random.Next(5).ToString(), selectedShip.name, targetSystem.name));
                            }
                        }
                        break;
                }

                if (input.lKey || input.iKey)
                {
                    Leave();
                }
            }
        }
    }
}
