/*
 * Handles the bridge's input once per frame. Process first updates the view's evasion sway, which
 * runs even while typing or key lock blocks input. It then handles the room-wide menu and the
 * controls of the open panel, and last the context menu that switches panels. ActOnShip, the fleet
 * controls, Hail and Buy all work on the ship that GetSelectedShip picks out of
 * GameState.transientSystemShips by GameState.selectedShip. Results reach the player through
 * Report and Refuse, which pair a beep with a message or a warning.
 */
using System;

namespace Game
{
    /// <summary>
    /// Per-frame input handler for the bridge: its three panels (stats, actions, local ships), the
    /// ship's toggles, the self-destruct, the actions toward the selected local ship and the fleet's
    /// orders.
    /// </summary>
    class BridgeProcessor
    {
        private Beeper beeper;
        private Input input;
        /// <summary>
        /// Used only by Hail, to pick one of the three greeting texts.
        /// </summary>
        private readonly Random random = new Random();

        public BridgeProcessor(Input input, Beeper beeper)
        {
            this.input = input;
            this.beeper = beeper;
        }

        public void Process()
        {
            // Runs before the typing and key lock check, so the sway keeps moving while input is
            // blocked.
            UpdateWindow();

            if (!ProgramState.typing && !ProgramState.keyLock)
            {
                ProcessGeneralControls();

                // Panel 1 shows either the self-destruct keypad or the action menu, never both.
                // Panel 2 lists the local ships. Panel 0, the stats panel, has no controls of its
                // own here.
                switch (GameState.bridgeInterface)
                {
                    case 1:
                        if (GameState.destructionSystemOn) { ProcessSelfDestructControls(); } else { ProcessActionControls(); }
                        break;
                    case 2:
                        ProcessLocalShipsControls();
                        break;
                }

                // Runs after the panel's own controls, so a panel switch chosen here takes effect
                // from the next frame.
                ProcessContextControls();
            }
        }

        /// <summary>
        /// The window's scene is centred at (midScreenX, midScreenY - 14), where the bodies drawn
        /// at (x, y - 10) sit; while evading it sways round that point.
        /// </summary>
        private void UpdateWindow()
        {
            double sway = 0;

            if (GameState.drawEvasion)
            {
                // The angle goes up 10 degrees a frame, so one full sway takes 36 frames.
                GameState.evasionAngle = (GameState.evasionAngle + 10) % 360;
                sway = GameState.evasionAngle * Constant.DEG_TO_RAD;
            }

            // The sway traces an ellipse, 4 cells wide each way in X and 2 in Y. At angle 90, cos
            // is 0 and sin is 1, so X sits at the centre and Y is 2 below its rest position.
            GameState.bridgeDrawOffsetX = (short)(ProgramState.midScreenX + (GameState.drawEvasion ? (int)Math.Round(4 * Math.Cos(sway)) : 0));
            GameState.bridgeDrawOffsetY = (short)(ProgramState.midScreenY - 4 + (GameState.drawEvasion ? (int)Math.Round(2 * Math.Sin(sway)) : 0));
        }

        private void ProcessGeneralControls()
        {
            // The leave action (38) is greyed out while self-destruct is armed, and the v and b
            // keys below are refused for the same reason.
            Sdars.availableActions[38] = !GameState.destructionSystemOn;
            int action = Sdars.GetAction(Sdars.ROOM_GENERAL_MENU);

            // Action 17 opens room 5 with its menu cursor on the first entry.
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

            // V is checked only to show the message. With self-destruct off it does nothing here,
            // and only b leaves.
            if ((input.vKey || input.bKey) && GameState.destructionSystemOn)
            {
                ProgramUtil.SetMessage(ProgramState.language.GetText("cannotLeaveDestructOn"));
            }
            else if (input.bKey)
            {
                GameUtil.Transition(GameState.zoom, 0);
            }
        }

        private void ProcessContextControls()
        {
            int action;

            // The context menu depends on the open panel. Any value other than 1 or 2 falls back
            // to the stats menu.
            switch (GameState.bridgeInterface)
            {
                case 1: action = Sdars.GetAction(Sdars.BRIDGE_ACTIONS_CONTEXT_MENU); break;
                case 2: action = Sdars.GetAction(Sdars.BRIDGE_LOCAL_SHIPS_CONTEXT_MENU); break;
                default: action = Sdars.GetAction(Sdars.BRIDGE_STATS_CONTEXT_MENU); break;
            }

            switch (action)
            {
                case 40: ShowPanel(1); break;
                case 41: ShowPanel(2); break;
                case 39: ShowPanel(0); break;
                // Starts text entry for a ship search and clears the text, which also blocks this
                // processor's controls while typing lasts.
                case 104:
                    beeper.BeepAcknowledge();
                    GameState.searchingForShip = true;
                    ProgramState.typing = true;
                    ProgramState.typedString = "";
                    break;
            }
        }

        private void ShowPanel(byte panel)
        {
            beeper.BeepAcknowledge();
            GameState.bridgeInterface = panel;
            // Called on each panel switch, so the Sdars menu state starts afresh for the new
            // panel.
            Sdars.Reset();
        }

        /// <summary>
        /// The code is D, E, A in that order; any other key starts it again. The third letter
        /// starts the 30 second countdown. O aborts at any point.
        /// </summary>
        private void ProcessSelfDestructControls()
        {
            // Disarming also clears the code progress and the countdown, so the next arming starts
            // from nothing.
            if (input.oKey)
            {
                beeper.BeepMessage();
                GameState.destructionSystemOn = false;
                GameState.destructionCode = GameState.destructionCountdown = 0;
            }
            else if (GameState.destructionCode < 3 && input.GetAnyKey())
            {
                // The key wanted depends on the progress so far: 0 wants D, 1 wants E, 2 wants A.
                // For example, D then E then X gives 1, 2 and then 0, and the code must start
                // again.
                bool next = GameState.destructionCode == 0 ? input.dKey : GameState.destructionCode == 1 ? input.eKey : input.aKey;
                GameState.destructionCode = next ? (byte)(GameState.destructionCode + 1) : (byte)0;

                // Once the code reaches 3, the check above stops taking keys, and only O still
                // acts.
                if (GameState.destructionCode == 3)
                {
                    beeper.BeepError();
                    GameState.destructionCountdown = 30;
                }
                else
                {
                    beeper.BeepAcknowledge();
                }
            }
        }

        private void ProcessActionControls()
        {
            // The grapple action (46) is offered only while the grapple addon is fitted.
            Sdars.availableActions[46] = AttributeUtil.Contains(GameState.addons, Constant.ADDON_GRAPPLE);
            int action = Sdars.GetAction(Sdars.BRIDGE_ACTIONS_MENU);

            switch (action)
            {
                case 52: beeper.BeepAcknowledge(); GameState.shields = !GameState.shields; break;
                case 53: beeper.BeepAcknowledge(); GameState.parkingOrbit = !GameState.parkingOrbit; break;
                case 54: beeper.BeepAcknowledge(); GameState.dampeners = !GameState.dampeners; break;
                case 108:
                    beeper.BeepError();
                    GameState.destructionSystemOn = true;
                    GameState.destructionCode = GameState.destructionCountdown = 0;
                    break;
                // Clearing evasion also clears the ram lines that ramming turns on.
                case 48: beeper.BeepAcknowledge(); GameState.drawRamLines = GameState.drawEvasion = false; break;
                case 49: beeper.BeepAcknowledge(); GameState.drawEvasion = true; break;
                case -1: break;
                // Every other action id, including ones ActOnShip has no case for, goes to
                // ActOnShip.
                default: ActOnShip(action); break;
            }
        }

        /// <summary>
        /// The actions toward the selected local ship. Jam, scan and zap need their addon; beaming
        /// needs a sound telepopper and lowered shields; firing needs a gunner. Ramming, firing and
        /// zapping destroy the ship, and ramming without shields damages the helm. The grapple takes
        /// a ship that has stopped into the fleet.
        /// </summary>
        private void ActOnShip(int action)
        {
            // Every ship action needs a valid selection. This refusal comes before the addon
            // check.
            Ship ship = GetSelectedShip();

            if (ship == null)
            {
                Refuse(ProgramState.language.GetText("noShipTarget"));
                return;
            }

            // Maps action 42, 43 or 51 to the addon it needs. 0 means the action needs no addon.
            // For example, 43 maps to the scanner.
            byte addon = action == 42 ? Constant.ADDON_JAMMER : action == 43 ? Constant.ADDON_SCANNER : action == 51 ? Constant.ADDON_ZAP_CANNON : (byte)0;

            if (addon > 0 && !AttributeUtil.Contains(GameState.addons, addon))
            {
                // The warning names the addon by the tile name of the item it is fitted from,
                // through ADDON_ITEMS.
                Refuse(ProgramState.language.GetText("needsAddon", ProgramState.language.GetTileName(Constant.ADDON_ITEMS[addon])));
                return;
            }

            switch (action)
            {
                case 42:
                    // A jammed ship is inactive, which is the state the grapple (46) needs before
                    // it can take a ship.
                    ship.active = false;
                    Report(ProgramState.language.GetText("shipJammed", ship.name));
                    break;
                case 43:
                    // A cargo type of 0 or an amount of 0 or less counts as empty.
                    Report(ship.cargoType != 0 && ship.cargoAmount > 0
                        ? ProgramState.language.GetText("shipScanned", ship.name, ProgramState.language.GetTileName(ship.cargoType), ship.cargoAmount)
                        : ProgramState.language.GetText("shipScannedEmpty", ship.name));
                    break;
                case 44:
                    // The checks run in order: a damaged telepopper, then raised shields, then
                    // empty cargo. Only the first failure is reported.
                    if (GameState.shipComponents[Constant.SHIP_COMPONENT_TELEPOPPER])
                    {
                        Refuse(ProgramState.language.GetText("damagedMisuseTelepopper"));
                    }
                    else if (GameState.shields)
                    {
                        Refuse(ProgramState.language.GetText("beamShieldsUp"));
                    }
                    else if (ship.cargoType == 0 || ship.cargoAmount <= 0)
                    {
                        Refuse(ProgramState.language.GetText("shipScannedEmpty", ship.name));
                    }
                    else
                    {
                        // The ship's cargo is narrowed to a byte item and a short amount for the
                        // inventory.
                        InventoryUtil.Give(GameState.inventory, (byte)ship.cargoType, (short)ship.cargoAmount);
                        Report(ProgramState.language.GetText("pickedUp", ProgramState.language.GetTileName(ship.cargoType), ship.cargoAmount));
                        // The ship's hold is emptied, so a second beam is refused as empty.
                        ship.cargoType = ship.cargoAmount = 0;
                    }
                    break;
                case 47:
                    GameState.drawRamLines = true;
                    // OR-ing in !shields marks the bridge component damaged when shields are down.
                    // It never clears damage already there.
                    GameState.shipComponents[ShipComponent.Bridge] |= !GameState.shields;
                    Destroy(ship);
                    break;
                case 50:
                    // Firing needs a crew member of position 10. -1 means there is none aboard.
                    if (GameUtil.GetCrewIndexOfType(10) == -1)
                    {
                        Refuse(ProgramState.language.GetText("cannotPerform", ProgramState.language.GetText("crewPosition10")));
                    }
                    else
                    {
                        Destroy(ship);
                    }
                    break;
                case 51:
                    Destroy(ship);
                    break;
                case 46:
                    // Only a ship that is not active can be grappled, such as one jammed with
                    // action 42.
                    if (ship.active)
                    {
                        Refuse(ProgramState.language.GetText("grabMoving", ship.name));
                    }
                    else
                    {
                        // Faction 4 is the fleet, which ProcessLocalShipsControls checks to give
                        // the ship fleet controls.
                        ship.faction = 4;
                        Report(ProgramState.language.GetText("shipJoined", ship.name));
                    }
                    break;
            }
        }

        /// <summary>
        /// The ship bursts in the system view and leaves GameState.ships; the slots after it move
        /// down one, and the bounties follow their ships.
        /// </summary>
        private void Destroy(Ship ship)
        {
            // The ship's slot in GameState.ships comes from its transientIndex.
            int index = ship.transientIndex;
            ParticleUtil.Explode(ship.systemX, ship.systemZ, GameUtil.GetFactionColour(ship.faction));
            // Shifts the later ships down one slot. For example, with shipCount 5 and index 1,
            // slots 2 to 4 move to 1 to 3, then slot 4 is cleared and shipCount becomes 4.
            Array.Copy(GameState.ships, index + 1, GameState.ships, index, GameState.shipCount - index - 1);
            GameState.ships[--GameState.shipCount] = null;
            // Removes this ship's bounty entry, and the result decides the reward and the message.
            bool bounty = GameState.bounties.Remove(index);

            // Bounty entries hold ship indexes, so entries past the removed slot drop by one to
            // follow the shift. An entry of 3 becomes 2.
            for (int i = 0; i < GameState.bounties.Count; i++)
            {
                if (GameState.bounties[i] > index) { GameState.bounties[i]--; }
            }

            // A ship with a bounty on it leaves its resax head (item 236), the proof that
            // administration pays for.
            if (bounty) { InventoryUtil.Give(GameState.inventory, 236); }

            // Called only after the array has been compacted and the bounties renumbered.
            GameUtil.UpdateSystemShips();
            Report(ProgramState.language.GetText(bounty ? "bountyShipDestroyed" : "shipDestroyed", ship.name));
        }

        private void ProcessLocalShipsControls()
        {
            // A missing list counts as empty.
            int count = GameState.transientSystemShips == null ? 0 : GameState.transientSystemShips.Count;

            switch (Sdars.GetAction(Sdars.CTRL_VERTICAL_MENU))
            {
                // Up and down wrap round the list. With an empty list, up asks for -1, which
                // SelectShip clamps to 0.
                case 6: SelectShip(GameState.selectedShip > 0 ? GameState.selectedShip - 1 : count - 1); break;
                case 7: SelectShip(GameState.selectedShip < count - 1 ? GameState.selectedShip + 1 : 0); break;
            }

            Ship ship = GetSelectedShip();

            // Fleet ships get order controls, and any other ship can be hailed or bought.
            if (ship != null && ship.faction == 4)
            {
                ProcessFleetControls(ship);
            }
            else if (ship != null)
            {
                switch (Sdars.GetAction(Sdars.BRIDGE_FLEET_MANAGEMENT_NON_FRIEND_LEFT_MENU))
                {
                    case 60: Hail(ship); break;
                    case 79: Buy(ship); break;
                }
            }
        }

        /// <summary>
        /// Moves the selection, with a burst of static on the portrait, as administration does. An
        /// empty list keeps the selection at 0.
        /// </summary>
        private void SelectShip(int index)
        {
            beeper.BeepMessage();
            // The static ends 500 ms from now.
            GameState.transmissionStaticUpdate = ProgramUtil.GetMillis() + 500;
            // Order indexes belong to a single ship, so the order cursor goes back to 0 for the
            // new one.
            GameState.selectedOrder = 0;
            GameState.selectedShip = Math.Max(index, 0);
            Sdars.Reset();
        }

        private Ship GetSelectedShip()
        {
            // Guards against a missing list and against a stale index after the list has shrunk.
            if (GameState.transientSystemShips == null || GameState.selectedShip < 0 || GameState.selectedShip >= GameState.transientSystemShips.Count)
            {
                return null;
            }

            return GameState.transientSystemShips[GameState.selectedShip];
        }

        /// <summary>
        /// Orders of a fleet ship: a new order goes to the targeted body's middle, an order here to
        /// the player's place on the current body; both start as "wait" (action 0), which the
        /// order type key turns through the four actions.
        /// </summary>
        private void ProcessFleetControls(Ship ship)
        {
            System system = GameUtil.GetCurrentSystem();
            Entity entity = GameUtil.GetCurrentEntity(system);
            // Taken before any of this frame's changes, and used only by the delete and order type
            // actions.
            bool hasOrder = GameState.selectedOrder < ship.orders.Count;

            switch (Sdars.GetAction(Sdars.VERTICAL_MENU))
            {
                // Moves the order cursor, clamped to 0 through Count - 1.
                case 2: if (GameState.selectedOrder > 0) { beeper.BeepAcknowledge(); GameState.selectedOrder--; } break;
                case 3: if (GameState.selectedOrder < ship.orders.Count - 1) { beeper.BeepAcknowledge(); GameState.selectedOrder++; } break;
            }

            // Action 55 is offered only when the target index is valid and its slot is filled, so
            // the lookup at action 55 below never gets a bad index.
            Sdars.availableActions[55] = GameState.targetEntity > -1 && GameState.targetEntity < system.entities.Length && system.entities[GameState.targetEntity] != null;
            Sdars.availableActions[56] = entity != null;

            switch (Sdars.GetAction(Sdars.BRIDGE_FLEET_MANAGEMENT_FRIEND_LEFT_MENU))
            {
                case 55:
                    Entity target = system.entities[GameState.targetEntity];
                    // The middle is half the editable size. A body 20 wide and 10 deep gets an
                    // order at (10, 5).
                    ship.AddOrder(GameState.inSystem, GameState.targetEntity, target.GetEditableWidth() / 2, target.GetEditableDepth() / 2, 0);
                    beeper.BeepAcknowledge();
                    break;
                case 56:
                    GameUtil.UpdateTransientPosition(entity);
                    // The player's tile on the body is brought up to date before it is used as the
                    // order's position.
                    ship.AddOrder(GameState.inSystem, GameState.inEntity, GameState.transientPlayerTileX, GameState.transientPlayerTileZ, 0);
                    beeper.BeepAcknowledge();
                    break;
                case 58:
                    beeper.BeepAcknowledge();
                    ship.warnings = !ship.warnings;
                    break;
            }

            switch (Sdars.GetAction(Sdars.BRIDGE_FLEET_MANAGEMENT_FRIEND_RIGHT_MENU))
            {
                case 18:
                    if (hasOrder)
                    {
                        beeper.BeepAcknowledge();
                        ship.orders.RemoveAt(GameState.selectedOrder);
                        // Keeps the cursor on a real order. Deleting index 2 of 3 leaves 2 orders,
                        // so the cursor moves to 1. Deleting the only order gives -1, which is
                        // clamped to 0.
                        GameState.selectedOrder = Math.Max(Math.Min(GameState.selectedOrder, ship.orders.Count - 1), 0);
                    }
                    break;
                case 57:
                    if (hasOrder)
                    {
                        beeper.BeepAcknowledge();
                        // Field 4 of the order is its action, which cycles 0, 1, 2, 3 and back to
                        // 0.
                        ship.orders[GameState.selectedOrder][4] = (ship.orders[GameState.selectedOrder][4] + 1) % 4;
                    }
                    break;
                case 59:
                    beeper.BeepAcknowledge();
                    // Pausing a fleet ship also makes it grabbable by the grapple.
                    ship.active = !ship.active;
                    break;
            }
        }

        /// <summary>
        /// The ship answers with a greeting from its captain, or with static while the comms
        /// (component 2) are damaged.
        /// </summary>
        private void Hail(Ship ship)
        {
            beeper.BeepMessage();

            if (GameState.shipComponents[2])
            {
                GameUtil.SendTransmission(Constant.CONT_SYS, ProgramState.language.GetText("static"));
            }
            else
            {
                // random.Next(3) gives 0, 1 or 2, which picks encounter0, encounter1 or
                // encounter2.
                GameUtil.SendTransmission(GameUtil.GetRandomFrame(ship.species), GameState.inSystem, ProgramState.language.GetText("encounter" + random.Next(3), ship.name));
            }
        }

        /// <summary>
        /// A pirate ship costs ¢9001, any other ¢7500; a bought ship joins the fleet (faction 4).
        /// Unlimited mode pays nothing.
        /// </summary>
        private void Buy(Ship ship)
        {
            // Faction 5 pays the higher price.
            int price = ship.faction == 5 ? 9001 : 7500;

            // With 8000 chits, a faction 5 ship at 9001 is refused, while any other ship leaves
            // 500 chits.
            if (GameState.chits < price && !GameState.unlimitedMode)
            {
                Refuse(ProgramState.language.GetText("noFunds"));
            }
            else
            {
                if (!GameState.unlimitedMode)
                {
                    GameState.chits -= price;
                }

                ship.faction = 4;
                Report(ProgramState.language.GetText("shipJoined", ship.name));
            }
        }

        /// <summary>
        /// Success feedback: the message beep and a message.
        /// </summary>
        private void Report(string message)
        {
            beeper.BeepMessage();
            ProgramUtil.SetMessage(message);
        }

        /// <summary>
        /// Failure feedback: the error beep and a warning.
        /// </summary>
        private void Refuse(string warning)
        {
            beeper.BeepError();
            ProgramUtil.SetWarning(warning);
        }
    }
}
