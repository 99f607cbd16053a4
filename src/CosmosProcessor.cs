/*
 * Runs the star map each frame: it either pans a camera offset over the grid of systems or jumps
 * the ship to a neighbouring system, and then moves the ship's map position one unit at a time
 * toward its current system. Process is the only entry point and picks a branch from
 * GameState.panningCosmos. Each branch reads direction keys from Input and a context-menu action
 * from Sdars. All game state is shared through the static GameState and ProgramState; the class
 * itself keeps only a movement timer and a tick counter. A hyperjump changes GameState.inSystem at
 * once and clears systemAvailable; ProcessMovementTimer then walks cosmosPosX/Z to the new system
 * and sets systemAvailable again on arrival.
 */
using System;

namespace Game
{
    class CosmosProcessor
    {
        /// <summary>
        /// Countdown of timer steps to skip between one-unit moves. It is set to 3 only when the
        /// Bridge component is fitted, so the ship then moves on one step in four; without a Bridge
        /// it stays at 0 and the ship moves on every step.
        /// </summary>
        private int moveTicks;
        /// <summary>
        /// Millisecond time of the last movement step. It starts at 0, so the first step runs as
        /// soon as the current time reaches the interval.
        /// </summary>
        private long lastMovementUpdate;

        private readonly Random random;
        private Beeper beeper;
        private Input input;

        /// <summary>
        /// Random is created with the default constructor and is used only by ZoomIn to place the
        /// ship and give it a drift.
        /// </summary>
        public CosmosProcessor(Input input, Beeper beeper)
        {
            this.input = input;
            this.beeper = beeper;

            this.random = new Random();
        }

        public void Process()
        {
            // The time is taken once at the start, so the movement timer measures from the start
            // of this frame and not from after the menu handling.
            long currentTime = ProgramUtil.GetMillis();
            System system = GameUtil.GetCurrentSystem();

            // Panning and playing are exclusive: while panning, direction keys move the cursor and
            // not the ship. The movement timer still runs in both modes, so a ship already
            // travelling keeps moving while the player pans.
            if (GameState.panningCosmos)
            {
                // Process moving the camera
                ProcessPanningMovement();

                //Process radial menu for panning
                ProcessPanningMenu();
            }
            else
            { 
                // Process the player's movement between systems
                ProcessPlayerMovement(system);

                // Update the current system in case we've moved.
                system = GameUtil.GetCurrentSystem();

                // Process radial menu actions to occur at a system
                ProcessNotPanningMenu(system);
            }

            // Process automatic movement in the map, toward the system a wormhole may just have
            // reached
            ProcessMovementTimer(GameUtil.GetCurrentSystem(), currentTime);
        }

        /// <summary>
        /// Handles one key per frame, checked in the order up, down, left, right. Each press moves
        /// the offset by 1 within -240..240, and up makes Z smaller. At a limit, or with no key
        /// held, the method returns before recomputing the hovered system.
        /// </summary>
        private void ProcessPanningMovement()
        {
            // Panning keys do nothing while text is being typed or outside the Playing
            // perspective.
            if (GameState.perspective == Perspective.Playing && !ProgramState.typing)
            {
                if (input.upKey || input.wKey)
                {
                    if (GameState.cosmosPanOffsetZ > -240) GameState.cosmosPanOffsetZ--;
                    else return;
                }
                else if (input.downKey || input.sKey)
                {
                    if (GameState.cosmosPanOffsetZ < 240) GameState.cosmosPanOffsetZ++;
                    else return;
                }
                else if (input.leftKey || input.aKey)
                {
                    if (GameState.cosmosPanOffsetX > -240) GameState.cosmosPanOffsetX--;
                    else return;
                }
                else if (input.rightKey || input.dKey)
                {
                    if (GameState.cosmosPanOffsetX < 240) GameState.cosmosPanOffsetX++;
                    else return;
                }
                else
                {
                    return;
                }

                // The hovered system is recomputed only when the offset has really changed.
                UpdateHoveringSystem();
            }
        }

        /// <summary>
        /// Finds the first non-null system whose x and z equal the ship position plus the pan
        /// offset, or leaves -1 if there is none. For example, cosmosPosX 10 with cosmosPanOffsetX
        /// -3 matches only a system whose x is 7.
        /// </summary>
        private void UpdateHoveringSystem()
        {
            GameState.hoveringSystemIndex = -1;
            // The loop runs to systemCount, not systems.Length; empty slots are skipped.
            for (int i = 0; i < GameState.systemCount; i++)
            {
                System system = GameState.systems[i];

                if (system != null)
                {
                    if (system.x == GameState.cosmosPosX + GameState.cosmosPanOffsetX && system.z == GameState.cosmosPosZ + GameState.cosmosPanOffsetZ)
                    {
                        GameState.hoveringSystemIndex = i;
                        return;
                    }
                }
            }
        }

        private void ProcessPanningMenu()
        {
            // SetDestination is offered only when a system is hovered, which keeps the array index
            // on the SetDestination case from being -1.
            Sdars.availableActions[SdarsAction.SetDestination] = GameState.hoveringSystemIndex > -1;

            switch (Sdars.GetAction(Sdars.COSMOS_PANNING_CONTEXT_MENU))
            {
                case SdarsAction.CosmosPanningFindSystem:
                    beeper.BeepAcknowledge();

                    GameUtil.InitialiseSearchForSystem();
                    break;
                case SdarsAction.SetDestination:
                    beeper.BeepAcknowledge();

                    GameUtil.FlagSystem(GameState.systems[GameState.hoveringSystemIndex]);
                    break;
                case SdarsAction.StopPanningMap:
                    Sdars.Reset();
                    GameState.hoveringSystemIndex = -1;
                    // The pan offsets are not reset here; ProcessPlayerMovement moves them back to
                    // zero one unit per frame once panning stops.
                    GameState.panningCosmos = !GameState.panningCosmos;
                    break;
            }
        }

        /// <summary>
        /// Eases the pan offset back to zero and turns a direction key into a hyperjump to that
        /// neighbour. Jumps are allowed only when the ship is at its system (systemAvailable), no
        /// text is being typed, and the Hyperjump action is permitted.
        /// </summary>
        private void ProcessPlayerMovement(System inSystem)
        {
            if (GameState.perspective == Perspective.Playing)
            {
                // Straighten up the cosmos pan offset.
                if (GameState.cosmosPanOffsetX > 0)
                    GameState.cosmosPanOffsetX--;
                // Each axis moves one unit toward zero per frame, so an offset of 5 takes five
                // frames to settle. After a decrement from 1 to 0, the matching increment check is
                // false, so the value never overshoots.
                if (GameState.cosmosPanOffsetX < 0)
                    GameState.cosmosPanOffsetX++;
                if (GameState.cosmosPanOffsetZ > 0)
                    GameState.cosmosPanOffsetZ--;
                if (GameState.cosmosPanOffsetZ < 0)
                    GameState.cosmosPanOffsetZ++;

                // If actually in a system, deal with it.
                if (!ProgramState.typing && GameState.systemAvailable)
                {
                    // If the jump is not permitted, pressing any direction key reports that
                    // through ActionUtil.FlagCannotPerform.
                    if (ActionUtil.CanPerform(ActionIndex.Hyperjump))
                    {
                        if ((input.upKey || input.wKey))
                        {
                            // The neighbour index n is -1 when there is no link north; the array
                            // slot must also be non-null, otherwise an error beep sounds.
                            if (inSystem.n > -1 && GameState.systems[inSystem.n] != null)
                            {
                                if (GameState.petroop > 0)
                                {
                                    beeper.BeepMessage();

                                    // Only the logical system changes here; the map position is
                                    // walked there later by ProcessMovementTimer. Clearing
                                    // systemAvailable blocks further jumps and the enter and
                                    // destination menu entries until the ship arrives.
                                    GameState.inSystem = inSystem.n;
                                    GameState.systemAvailable = false;

                                    ParticleUtil.ClearParticles();

                                    UsePetroop();
                                }
                                else
                                {
                                    // With no petroop left the jump is refused, and the ship stays
                                    // where it is.
                                    ProgramUtil.SetWarning(ProgramState.language.GetText("petroopEmpty"));
                                    beeper.BeepError();
                                }
                            }
                            else
                            {
                                beeper.BeepError();
                            }
                        }
                        else if (input.downKey || input.sKey)
                        {
                            // Same sequence as the north jump, using the south neighbour.
                            if (inSystem.s > -1 && GameState.systems[inSystem.s] != null)
                            {
                                if (GameState.petroop > 0)
                                {
                                    beeper.BeepMessage();

                                    GameState.inSystem = inSystem.s;
                                    GameState.systemAvailable = false;

                                    ParticleUtil.ClearParticles();

                                    UsePetroop();
                                }
                                else
                                {
                                    ProgramUtil.SetWarning(ProgramState.language.GetText("petroopEmpty"));
                                    beeper.BeepError();
                                }
                            }
                            else
                            {
                                beeper.BeepError();
                            }
                        }
                        else if (input.leftKey || input.aKey)
                        {
                            // Same sequence as the north jump, using the west neighbour.
                            if (inSystem.w > -1 && GameState.systems[inSystem.w] != null)
                            {
                                if (GameState.petroop > 0)
                                {
                                    beeper.BeepMessage();

                                    GameState.inSystem = inSystem.w;
                                    GameState.systemAvailable = false;

                                    ParticleUtil.ClearParticles();

                                    UsePetroop();
                                }
                                else
                                {
                                    ProgramUtil.SetWarning(ProgramState.language.GetText("petroopEmpty"));
                                    beeper.BeepError();
                                }
                            }
                            else
                            {
                                beeper.BeepError();
                            }
                        }
                        else if (input.rightKey || input.dKey)
                        {
                            // Same sequence as the north jump, using the east neighbour.
                            if (inSystem.e > -1 && GameState.systems[inSystem.e] != null)
                            {
                                if (GameState.petroop > 0)
                                {
                                    beeper.BeepMessage();

                                    GameState.inSystem = inSystem.e;
                                    GameState.systemAvailable = false;

                                    ParticleUtil.ClearParticles();

                                    UsePetroop();
                                }
                                else
                                {
                                    ProgramUtil.SetWarning(ProgramState.language.GetText("petroopEmpty"));
                                    beeper.BeepError();
                                }
                            }
                            else
                            {
                                beeper.BeepError();
                            }
                        }
                    }
                    else if (input.upKey || input.wKey || input.downKey || input.sKey || input.leftKey || input.aKey || input.rightKey || input.dKey)
                        ActionUtil.FlagCannotPerform(beeper);
                }
            }
        }

        /// <summary>
        /// Menu availability flags are set again every frame before GetAction, so they always match
        /// the current system and arrival state.
        /// </summary>
        private void ProcessNotPanningMenu(System system)
        {
            if (GameState.perspective == Perspective.Playing && !ProgramState.keyLock)
            {
                // Entering by wormhole is offered only in Barren systems, and only when the
                // Wormhole add-on is fitted.
                Sdars.availableActions[SdarsAction.CosmosEnterPlanetWormhole] = system.type == SystemType.Barren && AttributeUtil.Contains(GameState.addons, ShipComponent.Wormhole);
                Sdars.availableActions[SdarsAction.CosmosEnterEntities] = GameState.systemAvailable;
                Sdars.availableActions[SdarsAction.SetDestination] = GameState.systemAvailable;
                switch (Sdars.GetAction(Sdars.COSMOS_NOT_PANNING_CONTEXT_MENU))
                {
                    case SdarsAction.CosmosEnterEntities:
                        beeper.BeepAcknowledge();
                        ZoomIn(system);
                        break;
                    case SdarsAction.SetDestination:
                        beeper.BeepAcknowledge();
                        GameUtil.FlagSystem(system);
                        break;
                    case SdarsAction.CosmosEnterPlanetWormhole:
                        UseWormhole();
                        break;
                    case SdarsAction.StartPanningMap:
                        Sdars.Reset();
                        // Panning always starts with the cursor on the ship's own position;
                        // UpdateHoveringSystem then picks up the system under it straight away.
                        GameState.cosmosPanOffsetX = GameState.cosmosPanOffsetZ = 0;
                        GameState.panningCosmos = !GameState.panningCosmos;
                        UpdateHoveringSystem();
                        break;
                }
            }
        }

        /// <summary>
        /// Enters the system view: it clears the target and the entity, starts a transition, and
        /// places the ship on a circle of radius 64 around the centre with a small random drift.
        /// </summary>
        private void ZoomIn(System system)
        {
            SpaceDrawUtil.ClearCircleBuffer();

            GameState.targetEntity = -1;
            GameState.inEntity = -1;

            GameUtil.Transition(100, GameState.perspective);

            GameState.centreScale = 1;

            GameState.wormholeTargetSystem = -1;

            // The direction is a random multiple of 45 degrees from 0 to 315. For 90, the sine
            // gives X = 64, and the cosine, which is nearly zero, is truncated by the int cast to
            // Z = 0.
            int direction = (random.Next(8) * 45);
            GameState.systemRealX = GameState.systemPosX = (int)(64 * Math.Sin(direction * (Math.PI / 180)));
            GameState.systemRealZ = GameState.systemPosZ = (int)(64 * Math.Cos(direction * (Math.PI / 180)));
            // Random.Next(-10, 10) returns -10 to 9, so each velocity lies between -0.5 and 0.45
            // in steps of 0.05.
            GameState.systemVelocityX = random.Next(-10, 10) * 0.05f;
            GameState.systemVelocityZ = random.Next(-10, 10) * 0.05f;

            // Welcome transmissions are sent only the first time a system is entered; the speaker
            // is chosen by comparing inSystem with each special system.
            if (!system.visited)
            {
                if (GameState.inSystem == GameState.lintorianSystem)
                {
                    GameUtil.SendTransmission(Speakers.Lintorian, GameState.inSystem, ProgramState.language.GetText("lintorianWelcome"));
                }
                if (GameState.inSystem == GameState.beeboopSystem)
                {
                    GameUtil.SendTransmission(Speakers.Beeboop, GameState.inSystem, ProgramState.language.GetText(GameState.doggos ? "beeboopWelcomeDoggo" : "beeboopWelcomeCatto"));
                }
                if (GameState.inSystem == GameState.grogSystem)
                {
                    GameUtil.SendTransmission(Speakers.Grog, GameState.inSystem, ProgramState.language.GetText("grogWelcome"));
                }
            }

            system.visited = true;
            // The counter goes up on every zoom-in, and the headline is set only on the call that
            // brings it to exactly 64.
            GameState.visitedSystems++;

            if (GameState.visitedSystems == 64)
                GameState.headline = ProgramState.language.GetText("eventGrogReveal");
        }

        /// <summary>
        /// Tries to jump through a wormhole. It fails if TargetNextWormhole reports no target or if
        /// the target it sets is the current system; in both cases the target is cleared.
        /// </summary>
        private void UseWormhole()
        {
            int originalSystem = GameState.inSystem;
            bool targetFound = GameUtil.TargetNextWormhole();

            if (GameState.wormholeTargetSystem == originalSystem || !targetFound)
            {
                beeper.BeepError();
                ProgramUtil.SetMessage(ProgramState.language.GetText("wormholedFail"));
                GameState.wormholeTargetSystem = -1;
            }
            else
            {
                beeper.BeepAcknowledge();

                // Unlike a hyperjump, the ship's map position is also set to the target below, so
                // the next timer step finds it already there and sets systemAvailable.
                GameState.inSystem = GameState.wormholeTargetSystem;

                System targetSystem = GameUtil.GetCurrentSystem();

                ProgramUtil.SetMessage(ProgramState.language.GetText("wormholed", targetSystem.name));

                GameState.centreScale = 1;
                GameState.targetEntity = -1;
                GameState.inEntity = -1;
                GameState.wormholeTargetSystem = -1;

                GameState.cosmosPosX = targetSystem.x;
                GameState.cosmosPosZ = targetSystem.z;
            }
        }

        /// <summary>
        /// Every 10 ms with WarpDrive, or 100 ms without it, moves the map position one unit toward
        /// inSystem along the axis with the larger remaining distance; ties go to Z. For example,
        /// from (0,0) to (3,2) the first step is X+1 East, giving (1,0); then distances 2 and 2
        /// tie, so the next step is Z+1 North.
        /// </summary>
        private void ProcessMovementTimer(System inSystem, long currentTime)
        {
            if (currentTime >= lastMovementUpdate + (AttributeUtil.Contains(GameState.addons, ShipComponent.WarpDrive) ? 10 : 100))
            {
                // With no systems at all, the ship can never be at one.
                if (GameState.systems.Length > 0)
                {
                    if (moveTicks <= 0)
                    {
                        int xDistance = Math.Abs(GameState.cosmosPosX - inSystem.x);
                        int zDistance = Math.Abs(GameState.cosmosPosZ - inSystem.z);

                        if (xDistance > zDistance)
                        {
                            if (GameState.cosmosPosX < inSystem.x)
                            {
                                GameState.cosmosPosX++;
                                GameState.shipDirection = ShipDirection.East;
                            }
                            else if (GameState.cosmosPosX > inSystem.x)
                            {
                                GameState.cosmosPosX--;
                                GameState.shipDirection = ShipDirection.West;
                            }
                        }
                        else
                        {
                            if (GameState.cosmosPosZ < inSystem.z)
                            {
                                GameState.cosmosPosZ++;
                                GameState.shipDirection = ShipDirection.North;
                            }
                            else if (GameState.cosmosPosZ > inSystem.z)
                            {
                                GameState.cosmosPosZ--;
                                GameState.shipDirection = ShipDirection.South;
                            }
                        }

                        if (GameState.shipComponents[ShipComponent.Bridge])
                        {
                            moveTicks = 3;
                        }
                    }
                    else
                    {
                        moveTicks--;
                    }

                    // This is recomputed on every timer step, including countdown steps, so
                    // arrival is noticed even while moves are being skipped.
                    GameState.systemAvailable = GameState.cosmosPosX == inSystem.x && GameState.cosmosPosZ == inSystem.z;
                }
                else
                {
                    GameState.systemAvailable = false;
                }

                // The timer restarts from the current time rather than from the due time, so a
                // late frame does not catch up; at most one step runs per Process call.
                lastMovementUpdate = currentTime;
            }
        }

        /// <summary>
        /// Takes one petroop for a jump. Callers check for petroop above zero first, and the
        /// low-fuel warning is shown only on the jump that leaves exactly 1.
        /// </summary>
        private void UsePetroop()
        {
            GameState.petroop--;

            if (GameState.petroop == 1)
            {
                ProgramUtil.SetWarning(ProgramState.language.GetText("lowPetroop"));
            }
        }
    }
}
