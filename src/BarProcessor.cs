/*
 * Runs the bar screen each call. With no conversation open, keys open an arcade cabinet, a patron
 * chat, the Spacejack mini-game in room 9, or a job offer, or leave to room 5, and HandleShop then
 * handles the item menu. Once GameState.conversation is set, input goes to HandleConversation
 * instead, which settles job hand-ins and recruitment. Conversation state is kept in GameState
 * fields: conversation, conversationCanBeRecruited, the recruit species and position, and
 * jobIndex. Closing a conversation clears these together.
 */
namespace Game
{
    class BarProcessor
    {
        private Beeper beeper;
        private Input input;
        private readonly global::System.Random random;

        public BarProcessor(Input input, Beeper beeper)
        {
            this.input = input;
            this.beeper = beeper;
            this.random = new global::System.Random();
        }

        public void Process(System system, Entity entity)
        {
            if (!ProgramState.typing)
            {
                // While a conversation is open, only its own keys act, so the shop and the other
                // bar keys are inactive.
                if (GameState.conversation == null)
                {
                    if (input.aKey)
                    {
                        this.beeper.BeepMessage();
                        EnterArcadeCabinet();
                    }
                    else if (input.tKey)
                    {
                        this.beeper.BeepMessage();
                        Converse(system, entity);
                    }
                    else if (input.pKey)
                    {
                        this.beeper.BeepMessage();
                        MiniGameUtil.ResetSpacejack();
                        GameState.room = 9;
                    }
                    else if (input.oKey)
                    {
                        this.beeper.BeepMessage();
                        ProposeJob(entity);
                    }
                    else if (input.lKey)
                    {
                        Leave();
                    }

                    // Runs after the key branches in the same call. HandleShop re-checks
                    // conversation, so a chat opened just now by T or O blocks shop input.
                    HandleShop(entity);
                }
                else
                {
                    HandleConversation(entity);
                }
            }
        }

        /// <summary>
        /// inEntity modulo 3 selects the cabinet. A remainder of 0 goes to room 7, and 1 resets the
        /// maze and goes to room 11. A remainder of 2, as with inEntity 5, changes nothing.
        /// </summary>
        private void EnterArcadeCabinet()
        {
            if (GameState.inEntity % 3 == 0)
            {
                GameState.room = 7;
            }

            if (GameState.inEntity % 3 == 1)
            {
                GameState.room = 11;
                MiniGameUtil.ResetMazeBase();
            }
        }

        /// <summary>
        /// Rolls transmissionRange from 0 to 27 and a species from 0 to 15. A roll of 0 forces
        /// species 4 and always gives a patron line. Otherwise a 1-in-5 roll turns the chat into a
        /// recruit offer, so recruit offers come up 27/28 × 1/5 of the time.
        /// </summary>
        public void Converse(System system, Entity entity)
        {
            bool entityIsPiratePort = GameUtil.IsEntityPiratePort(system, entity);

            int transmissionRange = this.random.Next(28);
            byte compatibleSpecies = (byte)this.random.Next(16);

            if (transmissionRange == 0)
            {
                compatibleSpecies = 4;
            }

            if (transmissionRange != 0 && this.random.Next(5) == 0)
            {
                // Recruit species is 2, 3 or 4, each equally likely.
                switch (this.random.Next(3))
                {
                    case 0:
                        GameState.conversationRecruitSpecies = 2;
                        break;

                    case 1:
                        GameState.conversationRecruitSpecies = 3;
                        break;

                    case 2:
                        GameState.conversationRecruitSpecies = 4;
                        break;
                }

                // Pirate ports offer positions 10 or 11. Other ports offer one of 2, 3, 4, 5, 7, 8
                // or 9, and position 6 is never chosen.
                if (entityIsPiratePort)
                {
                    switch (this.random.Next(2))
                    {
                        case 0:
                            GameState.conversationRecruitPosition = 10;
                            break;

                        case 1:
                            GameState.conversationRecruitPosition = 11;
                            break;
                    }
                }
                else
                {
                    switch (this.random.Next(7))
                    {
                        case 0:
                            GameState.conversationRecruitPosition = 2;
                            break;

                        case 1:
                            GameState.conversationRecruitPosition = 3;
                            break;

                        case 2:
                            GameState.conversationRecruitPosition = 4;
                            break;

                        case 3:
                            GameState.conversationRecruitPosition = 5;
                            break;

                        case 4:
                            GameState.conversationRecruitPosition = 7;
                            break;

                        case 5:
                            GameState.conversationRecruitPosition = 8;
                            break;

                        case 6:
                            GameState.conversationRecruitPosition = 9;
                            break;
                    }
                }

                GameState.conversation = new Transmission(GameUtil.GetRandomFrame(GameState.conversationRecruitSpecies), -1, -1, -1, -1, ProgramState.language.GetText("recruitConversation", LanguageUtil.GetCrewName(GameState.conversationRecruitSpecies, GameState.conversationRecruitPosition)));
                // Marks the conversation so that E in HandleConversation can hire this crew
                // member.
                GameState.conversationCanBeRecruited = true;
            }
            else
            {
                if (GameState.doggos)
                {
                    // In doggos mode, species 0 to 3 become 27 to 30. Higher species are left
                    // unchanged.
                    if (compatibleSpecies <= 3)
                    {
                        compatibleSpecies = (byte)(compatibleSpecies + 27);
                    }
                }

                // The text key is the roll appended to patronConversation. A roll of 12 reads
                // patronConversation12, and a roll of 0 always pairs patronConversation0 with
                // species 4.
                GameState.conversation = new Transmission(compatibleSpecies, -1, -1, -1, -1, ProgramState.language.GetText("patronConversation" + transmissionRange.ToString()));
                GameState.conversationCanBeRecruited = false;
            }
        }

        private void ProposeJob(Entity entity)
        {
            // Example: inSystem 3, inEntity 2, varC 0 and 10 work types give index 5. Each
            // completed job raises varC, so the next offer here moves to index 6.
            int jobIndex = ((GameState.inSystem + GameState.inEntity + entity.varC) % Constant.WORK_TYPES.Length);
            WorkType job = Constant.WORK_TYPES[jobIndex];

            byte species = job.Species;

            // In doggos mode, species 1 is shown as 7.
            if (GameState.doggos && species == 1)
            {
                species = 7;
            }

            byte frame = GameUtil.GetRandomFrame(species);
            // Fills the {amount}, {resource} and {reward} placeholders of the job text.
            string speech = ProgramState.language.GetText(job.Speech).Replace("{amount}", job.Quantity.ToString()).Replace("{resource}", ProgramState.language.GetTileName(job.Resource)).Replace("{reward}", job.Reward.ToString());

            // A jobIndex of -1 or more marks the open conversation as a job offer for
            // HandleConversation.
            GameState.jobIndex = jobIndex;
            GameState.conversation = new Transmission(frame, -1, -1, -1, -1, speech);
            GameState.conversationCanBeRecruited = false;
        }

        private void HandleConversation(Entity entity)
        {
            if (GameState.jobIndex > -1)
            {
                HandleJobConversation(entity);
            }

            // E hires the offered crew when AddCrew succeeds, and warns crewFull otherwise. In
            // both cases the conversation closes.
            if (GameState.conversationCanBeRecruited && input.eKey)
            {
                if (GameUtil.AddCrew((byte)GameState.conversationRecruitSpecies, (byte)GameState.conversationRecruitPosition))
                {
                    this.beeper.BeepAcknowledge();
                }
                else
                {
                    ProgramUtil.SetWarning(ProgramState.language.GetText("crewFull"));
                    this.beeper.BeepError();
                }

                GameState.conversation = null;
                GameState.conversationCanBeRecruited = false;
            }

            // L closes any conversation and also drops a pending job offer.
            if (input.lKey)
            {
                this.beeper.BeepMessage();
                GameState.jobIndex = -1;
                GameState.conversation = null;
                GameState.conversationCanBeRecruited = false;
            }
        }

        private void HandleJobConversation(Entity entity)
        {
            if (input.hKey)
            {
                WorkType work = Constant.WORK_TYPES[GameState.jobIndex];
                byte resource = work.Resource;
                short quantity = work.Quantity;

                // unlimitedMode skips the amount check but still calls Take for the required
                // quantity.
                if (InventoryUtil.GetAmount(GameState.inventory, resource) >= quantity || GameState.unlimitedMode)
                {
                    this.beeper.BeepAcknowledge();
                    InventoryUtil.Take(GameState.inventory, resource, quantity);
                    GameState.chits = GameState.chits + work.Reward;
                    // Completing a job raises the entity's rating for the job's faction by 50.
                    // Incrementing varC rotates the next job offer.
                    GameUtil.ModifyEntityRating(entity, work.Faction, 50);
                    entity.varC++;

                    ProgramUtil.SetMessage(ProgramState.language.GetText("gained", work.Reward));

                    GameState.jobIndex = -1;
                    GameState.conversation = null;
                    GameState.conversationCanBeRecruited = false;
                }
                else
                {
                    this.beeper.BeepError();
                    ProgramUtil.SetWarning(ProgramState.language.GetText("cannotHandIn"));
                }
            }
        }

        private void HandleShop(Entity entity)
        {
            if (!ProgramState.typing)
            {
                if (GameState.currentMenu != null)
                {
                    if (GameState.conversation == null)
                    {
                        if (input.GetAnyKey())
                        {
                            GameState.showInfoForTile = -1;
                        }

                        if (input.upKey || input.wKey)
                        {
                            MoveShopChoiceUp();
                        }
                        else if (input.downKey || input.sKey)
                        {
                            MoveShopChoiceDown();
                        }
                        else if (input.enterKey || input.spaceKey)
                        {
                            BuyFromShop(entity);
                        }
                        else if (input.backSpaceKey)
                        {
                            SellToShop(entity);
                        }
                        else if (input.iKey)
                        {
                            GameState.showInfoForTile = (short)GameState.currentMenu[GameState.menuChoice].ItemId;
                        }
                    }
                }
            }
        }

        private void MoveShopChoiceUp()
        {
            if (GameState.menuChoice > 0)
            {
                GameState.menuChoice--;
            }
            else
            {
                // Wraps from the first row to the last row of currentMenu.
                GameState.menuChoice = (byte)(GameState.currentMenu.GetLength(0) - 1);
            }
        }

        private void MoveShopChoiceDown()
        {
            // Wraps from the last row back to row 0.
            if (GameState.menuChoice < (byte)(GameState.currentMenu.GetLength(0) - 1))
            {
                GameState.menuChoice++;
            }
            else
            {
                GameState.menuChoice = 0;
            }
        }

        private void BuyFromShop(Entity entity)
        {
            // A BuyPrice of -1 marks an item the shop will not sell.
            if (GameState.currentMenu[GameState.menuChoice].BuyPrice > -1)
            {
                // The listed price goes through AdjustBuyPrice for the current entity before it is
                // compared with chits.
                int requiredFunds = GameUtil.AdjustBuyPrice(GameState.currentMenu[GameState.menuChoice].BuyPrice, GameState.inEntity);

                if (GameState.chits >= requiredFunds || GameState.unlimitedMode)
                {
                    // In unlimitedMode the price is still subtracted, so chits can fall below
                    // zero.
                    GameState.chits -= requiredFunds;
                    InventoryUtil.Give(GameState.inventory, (byte)GameState.currentMenu[GameState.menuChoice].ItemId);

                    // Trading in room 8 sets the headline to the eventPirate text followed by the
                    // entity's name.
                    if (GameState.room == 8)
                    {
                        GameState.headline = ProgramState.language.GetText("eventPirate") + entity.name;
                    }
                }
                else
                {
                    // Not enough money
                    ProgramUtil.SetWarning(ProgramState.language.GetText("noFunds"));
                }
            }
            else
            {
                // Items not buyable
                ProgramUtil.SetWarning(ProgramState.language.GetText("shopWontSell"));
            }
        }

        private void SellToShop(Entity entity)
        {
            // Selling needs a SellPrice above -1 and the item in the inventory. Without the item
            // nothing happens and no warning is shown.
            if (GameState.currentMenu[GameState.menuChoice].SellPrice > -1)
            {
                if (InventoryUtil.Contains(GameState.inventory, (byte)GameState.currentMenu[GameState.menuChoice].ItemId))
                {
                    // The payout comes from AdjustSellPrice for the current entity, and one unit
                    // is taken.
                    GameState.chits = GameState.chits + GameUtil.AdjustSellPrice(GameState.currentMenu[GameState.menuChoice].SellPrice, GameState.inEntity);
                    InventoryUtil.Take(GameState.inventory, (byte)GameState.currentMenu[GameState.menuChoice].ItemId);

                    if (GameState.room == 8)
                    {
                        GameState.headline = ProgramState.language.GetText("eventPirate") + entity.name;
                    }
                }
            }
            else
            {
                // Items not sellable
                ProgramUtil.SetWarning(ProgramState.language.GetText("shopWontBuy"));
            }
        }

        private void Leave()
        {
            this.beeper.BeepAcknowledge();
            GameState.menuChoice = 0;
            GameState.room = 5;
        }
    }
}
