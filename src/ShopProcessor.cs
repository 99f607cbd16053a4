/*
 * Runs a shop screen for the given entity: moving through the current menu, buying with enter or
 * space, selling with backspace, showing item info with i, and leaving with l. Buying and selling
 * adjust prices through GameUtil with GameState.inEntity, update chits and the inventory, and in
 * room 8 set the pirate headline naming the entity.
 */
namespace Game
{
    class ShopProcessor
    {
        private Beeper beeper;
        private Input input;

        public ShopProcessor(Input input, Beeper beeper)
        {
            this.input = input;
            this.beeper = beeper;
        }

        public void Process(Entity entity)
        {
            if (!ProgramState.typing)
            {
                HandleShop(entity);

                // The l key is checked after HandleShop, so a leave in the same frame follows any
                // shop action.
                if (input.lKey)
                {
                    Leave();
                }
            }
        }

        private void HandleShop(Entity entity)
        {
            // Navigation and trading wait until a menu is loaded and any conversation has ended.
            if (!ProgramState.typing && GameState.currentMenu != null && GameState.conversation == null)
            {
                if (input.GetAnyKey())
                {
                    GameState.showInfoForTile = -1;
                }

                if (input.upKey || input.wKey)
                {
                    ShopUtil.MoveShopChoiceUp();
                }
                else if (input.downKey || input.sKey)
                {
                    ShopUtil.MoveShopChoiceDown();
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

        private void BuyFromShop(Entity entity)
        {
            // A BuyPrice of -1 or lower marks an item the shop will not sell.
            if (GameState.currentMenu[GameState.menuChoice].BuyPrice > -1)
            {
                int buyPrice = GameUtil.AdjustBuyPrice(GameState.currentMenu[GameState.menuChoice].BuyPrice, GameState.inEntity);

                // In unlimited mode the purchase goes through even with too few chits, and the
                // price is still subtracted.
                if (GameState.chits >= buyPrice || GameState.unlimitedMode)
                {
                    GameState.chits -= buyPrice;
                    InventoryUtil.Give(GameState.inventory, (byte)GameState.currentMenu[GameState.menuChoice].ItemId);

                    if (GameState.room == 8)
                    {
                        GameState.headline = ProgramState.language.GetText("eventPirate") + entity.name;
                    }
                }
                else
                {
                    ProgramUtil.SetWarning(ProgramState.language.GetText("noFunds"));
                }
            }
            else
            {
                ProgramUtil.SetWarning(ProgramState.language.GetText("shopWontSell"));
            }
        }

        private void SellToShop(Entity entity)
        {
            // Likewise, a SellPrice below zero means the shop will not buy the item.
            if (GameState.currentMenu[GameState.menuChoice].SellPrice > -1)
            {
                // Selling an item the player does not carry does nothing and shows no warning.
                if (InventoryUtil.Contains(GameState.inventory, (byte)GameState.currentMenu[GameState.menuChoice].ItemId))
                {
                    GameState.chits += GameUtil.AdjustSellPrice(GameState.currentMenu[GameState.menuChoice].SellPrice, GameState.inEntity);

                    InventoryUtil.Take(GameState.inventory, (byte)GameState.currentMenu[GameState.menuChoice].ItemId);

                    if (GameState.room == 8)
                    {
                        GameState.headline = ProgramState.language.GetText("eventPirate") + entity.name;
                    }
                }
            }
            else
            {
                ProgramUtil.SetWarning(ProgramState.language.GetText("shopWontBuy"));
            }
        }

        /// <summary>
        /// Returns to room 5 with the first menu entry selected.
        /// </summary>
        private void Leave()
        {
            beeper.BeepAcknowledge();
            GameState.menuChoice = 0;
            GameState.room = 5;
        }
    }
}
