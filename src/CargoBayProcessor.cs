/*
 * Handles the cargo bay's input once per frame, and only while nobody is typing and input is not
 * locked. Each frame runs three steps in order: the room-wide menu with its leave keys, the cursor
 * moves, then the context menu for the slot under the cursor. The context step decides which
 * actions are offered from the slot's contents, whether the ship is over a body, and whether a
 * slot has been picked up. It then hands beaming to BeamDown and fitting to FitAddon, while
 * tracking, info, pick-up, swap and jettison happen inline. A picked-up slot is kept in
 * GameState.pickedUpCargo between frames until the swap.
 */
namespace Game
{
    /// <summary>
    /// Per-frame input handler for the cargo bay: a cursor over the 30 inventory slots (5 columns,
    /// 6 rows) and the slot's actions, from info and moving to beaming cargo down to the body the
    /// ship is over.
    /// </summary>
    class CargoBayProcessor
    {
        private Beeper beeper;
        private Input input;

        public CargoBayProcessor(Input input, Beeper beeper)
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
            // As on the bridge, the leave action (38) is greyed out while self-destruct is armed.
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

            // V only shows the message when self-destruct is on, and c is the key that leaves.
            if ((input.vKey || input.cKey) && GameState.destructionSystemOn)
            {
                ProgramUtil.SetMessage(ProgramState.language.GetText("cannotLeaveDestructOn"));
            }
            else if (input.cKey)
            {
                GameUtil.Transition(GameState.zoom, 0);
            }
        }

        /// <summary>
        /// Left and right stay in the row, up and down in the column.
        /// </summary>
        private void ProcessCursorControls()
        {
            int choice = GameState.cargoChoice;

            // Only one move happens per frame, in the order up, down, left, right. Slot 7 (row 1,
            // column 2) goes up to 2, and slot 5 cannot move left because it is in column 0.
            if ((input.upKey || input.wKey) && choice >= 5) { choice -= 5; }
            else if ((input.downKey || input.sKey) && choice < 25) { choice += 5; }
            else if ((input.leftKey || input.aKey) && choice % 5 > 0) { choice--; }
            else if ((input.rightKey || input.dKey) && choice % 5 < 4) { choice++; }

            // Beeps only when the cursor actually moved, so a move blocked at an edge is silent.
            if (choice != GameState.cargoChoice)
            {
                beeper.BeepAcknowledge();
                GameState.cargoChoice = (byte)choice;
            }
        }

        private void ProcessContextControls()
        {
            if (input.GetAnyKey())
            {
                // Any key hides the info view. Action 30 below can show it again in the same
                // frame.
                GameState.showInfoForTile = -1;
            }

            int slot = GameState.cargoChoice;
            byte item = (byte)GameState.inventory[slot, 0];
            bool filled = item != 0 && GameState.inventory[slot, 1] > 0;
            Entity entity = GameUtil.GetCurrentEntity();
            // Over a body means zoom 500 with a current entity, and the slot must also hold cargo.
            bool overBody = filled && entity != null && GameState.zoom == 500;

            if (overBody)
            {
                // Brings the player's tile up to date before the yard check and BeamDown read it.
                GameUtil.UpdateTransientPosition(entity);
            }

            // Items 145 to 153 can be fitted, and these are never beamed into the yard.
            bool fittable = filled && item >= 145 && item <= 153;
            Sdars.availableActions[61] = Sdars.availableActions[30] = Sdars.availableActions[66] = filled;
            Sdars.availableActions[63] = fittable;
            // Filling the yard is offered only when the ground under the player is yard.
            Sdars.availableActions[62] = overBody && !fittable && entity.GetGround(GameState.transientPlayerTileX, GameState.transientPlayerTileZ) == Constant.TILE_GROUND_YARD;
            Sdars.availableActions[45] = overBody;
            // Pick-up is offered only while nothing is held, and the swap only while something is.
            Sdars.availableActions[64] = filled && GameState.pickedUpCargo == -1;
            Sdars.availableActions[65] = GameState.pickedUpCargo > -1;

            switch (Sdars.GetAction(Sdars.CARGO_BAY_CONTEXT_MENU))
            {
                case 61:
                    beeper.BeepAcknowledge();
                    // Choosing the tracked item again stops tracking it, which sets the value to
                    // -1.
                    GameState.trackCargo = GameState.trackCargo == item ? -1 : item;
                    break;
                case 30:
                    beeper.BeepAcknowledge();
                    GameState.showInfoForTile = item;
                    break;
                case 62:
                    BeamDown(entity, slot, true);
                    break;
                case 45:
                    BeamDown(entity, slot, false);
                    break;
                case 63:
                    FitAddon(item);
                    break;
                case 64:
                    beeper.BeepAcknowledge();
                    GameState.pickedUpCargo = slot;
                    break;
                case 65:
                    beeper.BeepAcknowledge();
                    // Swapping with the same slot changes nothing.
                    Swap(slot, GameState.pickedUpCargo);
                    GameState.pickedUpCargo = -1;
                    break;
                case 66:
                    beeper.BeepMessage();
                    ProgramUtil.SetMessage(ProgramState.language.GetText("jettisoned", ProgramState.language.GetTileName(item), GameState.inventory[slot, 1]));
                    // Clearing both the item and the amount makes the slot free.
                    GameState.inventory[slot, 0] = GameState.inventory[slot, 1] = 0;
                    break;
            }
        }

        private static void Swap(int a, int b)
        {
            // Swaps both columns, the item id in 0 and the amount in 1.
            for (int i = 0; i < 2; i++)
            {
                short held = GameState.inventory[a, i];
                GameState.inventory[a, i] = GameState.inventory[b, i];
                GameState.inventory[b, i] = held;
            }
        }

        /// <summary>
        /// As a fleet ship unloads (Ship.ExecuteCurrentOrder, action 2): filling the yard puts the
        /// whole stack on the free cells of the yard under the ship, nearest first; beaming down
        /// puts one item on the tile under the ship if it is clear. A damaged telepopper does
        /// neither.
        /// </summary>
        private void BeamDown(Entity entity, int slot, bool fillYard)
        {
            byte item = (byte)GameState.inventory[slot, 0];
            int x = GameState.transientPlayerTileX;
            int z = GameState.transientPlayerTileZ;
            short beamed = 0;

            // A damaged telepopper is checked first, so nothing is placed and nothing is taken
            // from the hold.
            if (GameState.shipComponents[Constant.SHIP_COMPONENT_TELEPOPPER])
            {
                beeper.BeepError();
                ProgramUtil.SetWarning(ProgramState.language.GetText("damagedMisuseTelepopper"));
                return;
            }

            // The tile under the ship must be passable in both modes, even though filling the yard
            // places items elsewhere.
            if (!TileUtil.TileIsPassable(entity.GetAirRaw(x, z)))
            {
                beeper.BeepError();
                ProgramUtil.SetWarning(ProgramState.language.GetText("buildWarningNotClear"));
                return;
            }

            if (fillYard)
            {
                // Places one item per pass until the stack is used up or no yard cell is left. For
                // example, 5 items with 3 free yard cells beams 3 and leaves 2 in the hold.
                while (GameState.inventory[slot, 1] > beamed)
                {
                    // The flood fill state and the found cell are reset on every pass, so a search
                    // that finds nothing leaves -1 and ends the loop.
                    GameUtil.ResetFloodFill();
                    GameState.lastFilledX = -1;
                    GameState.lastFilledZ = -1;
                    GameUtil.FindLocationToPlace(entity, x, z, Constant.TILE_GROUND_YARD);

                    if (GameState.lastFilledX == -1 || GameState.lastFilledZ == -1)
                    {
                        break;
                    }

                    // Each filled cell stops being free, so the next pass finds the next nearest
                    // cell.
                    entity.SetAir(GameState.lastFilledX, GameState.lastFilledZ, item);
                    beamed++;
                }
            }
            else
            {
                entity.SetAir(x, z, item);
                beamed = 1;
            }

            // Placing an active tile type sets the flag that the active-tile list must be rebuilt.
            if (TileUtil.AirTileTypeIsActive(item)) { GameState.activeTilesDirty = true; }

            beeper.BeepAcknowledge();
            ProgramUtil.SetMessage(ProgramState.language.GetText("beamedDown", ProgramState.language.GetTileName(item), beamed));
            // Only the number of items actually placed leaves the hold.
            InventoryUtil.Take(GameState.inventory, item, beamed);
        }

        /// <summary>
        /// As the ship factory fits them (BodyProcessor.ProcessShipFactoryInterface): an engine
        /// glow recolours the engine and is kept; an addon is installed once and leaves the hold.
        /// </summary>
        private void FitAddon(byte item)
        {
            // The crew check comes before anything else, so without the crew it needs, nothing
            // changes.
            if (!ActionUtil.CanPerform(Constant.ACTION_INVENTORY_MANAGEMENT))
            {
                ActionUtil.FlagCannotPerform(beeper);
            }
            else if (item >= 147 && item <= 149)
            {
                beeper.BeepAcknowledge();
                // Items 147 to 149 map to ENGINE_GLOWS entries 0 to 2, and the item stays in the
                // hold.
                GameState.engineColour = Constant.ENGINE_GLOWS[item - 147];
            }
            else
            {
                // The addon id is the item's index in ADDON_ITEMS.
                byte addon = (byte)global::System.Array.IndexOf(Constant.ADDON_ITEMS, item);

                if (AttributeUtil.Contains(GameState.addons, addon))
                {
                    beeper.BeepError();
                    ProgramUtil.SetWarning(ProgramState.language.GetText("alreadyInstalled"));
                }
                else
                {
                    beeper.BeepAcknowledge();
                    AttributeUtil.Add(GameState.addons, addon);
                    // The item leaves the hold only after the addon has been added, and an addon
                    // already installed keeps its item.
                    InventoryUtil.Take(GameState.inventory, item);
                }
            }
        }
    }
}
