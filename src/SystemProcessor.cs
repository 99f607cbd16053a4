/*
 * Runs the in-system view of the game, where the ship moves among the entities of the current
 * system. Process handles the context menu and target cursor when perspective is 0 and then runs
 * the timers. ProcessInBackground runs only the timers. ProcessTimers calls five throttled timers
 * in a fixed order: ship movement, entity placement, orbit angle, entity angle and particles with
 * drift physics. Each timer compares the current milliseconds with its own last-update field and
 * stamps that field when it fires. Shared state lives in the static GameState, chiefly
 * targetEntity, inEntity, systemPosX/Z with their float systemRealX/Z twins, and
 * wormholeTargetSystem.
 */
using System;

namespace Game
{
    class SystemProcessor
    {
        /// <summary>
        /// Math.Sin and Math.Cos take radians, while every angle kept in GameState and on entities
        /// is in degrees.
        /// </summary>
        private const double DEGREES_TO_RADIANS = Math.PI / 180;

        /// <summary>
        /// Step countdown for the ship. When shipComponents[1] is set it is reset to 3 after a step
        /// and decremented on the following movement ticks, so a step lands on ticks 1, 5, 9 and so
        /// on. Without that component it stays at or below 0, and every movement tick can step.
        /// </summary>
        private int moveTicks;
        /// <summary>
        /// Radius used for the orbit around the system centre when no entity is targeted. It is
        /// refreshed from the system type at the start of every Process or ProcessInBackground
        /// call.
        /// </summary>
        private int systemOrbitSize;
        /// <summary>
        /// Millisecond timestamps, one per timer. They start at 0, so each timer fires on its first
        /// call.
        /// </summary>
        private long lastPlayerMovementUpdate;
        private long lastEntityMovementUpdate;
        private long lastSystemEntityAngleTime;
        private long lastOrbitUpdate;
        private long lastParticlesUpdate;
        /// <summary>
        /// One generator serves all the random jitter, chances and particle lifetimes in this
        /// class.
        /// </summary>
        private readonly Random random;
        private Beeper beeper;
        private Input input;

        public SystemProcessor(Input input, Beeper beeper)
        {
            this.input = input;
            this.beeper = beeper;
            this.random = new Random();
        }

        public void Process()
        {
            // The time is read once, so every timer in this call compares against the same
            // instant.
            long currentTime = ProgramUtil.GetMillis();
            var inSystem = GameUtil.GetCurrentSystem();
            // Refreshed on each call because a wormhole jump in the movement timer can change
            // GameState.inSystem between calls.
            systemOrbitSize = GameUtil.GetSystemOrbitSize(inSystem.type);
            if (GameState.perspective == 0)
            {
                // The menu runs before the timers, so a target change or zoom takes effect within
                // the same call. bodyAvailable is still the value from the previous movement timer
                // run.
                ProcessEntityMenu(inSystem);
            }
            ProcessTimers(inSystem, currentTime);
        }

        /// <summary>
        /// Same as Process without any menu or cursor input, so orbits, drift and particles keep
        /// advancing while this view does not read input.
        /// </summary>
        public void ProcessInBackground()
        {
            long currentTime = ProgramUtil.GetMillis();
            var inSystem = GameUtil.GetCurrentSystem();
            systemOrbitSize = GameUtil.GetSystemOrbitSize(inSystem.type);
            ProcessTimers(inSystem, currentTime);
        }

        private void ProcessEntityMenu(System system)
        {
            // While the player is typing or keys are locked, the menu, the space shortcut and the
            // cursor controls are all skipped.
            if (!ProgramState.typing && !ProgramState.keyLock)
            {
                // Flags are set before GetAction so only valid entries can be chosen. Going to and
                // flagging (27, 28) need a target. The wormhole (29) needs a type 3 system and
                // addon 2. Zooming in (24) needs bodyAvailable. Zooming out (23) needs a pending
                // transmission or unlimited mode, and also transitionStage 0 unless the mode is
                // unlimited.
                Sdars.availableActions[27] = GameState.targetEntity > -1;
                Sdars.availableActions[29] = system.type == 3 && AttributeUtil.Contains(GameState.addons, 2);
                Sdars.availableActions[28] = GameState.targetEntity > -1;
                Sdars.availableActions[24] = GameState.bodyAvailable;
                Sdars.availableActions[23] = (GameState.transmissions.Count > 0 || GameState.unlimitedMode) && (ProgramState.transitionStage == 0 || GameState.unlimitedMode);
                switch (Sdars.GetAction(Sdars.SYSTEM_CONTEXT_MENU))
                {
                    case 27:
                        GoToEntity(system);
                        break;
                    case 29:
                        UseWormhole();
                        break;
                    case 28:
                        beeper.BeepAcknowledge();
                        // targetEntity is an index into system.entities; action 28 is only
                        // available when it is above -1.
                        GameUtil.FlagEntity(system.entities[GameState.targetEntity]);
                        break;
                    case 24:
                        beeper.BeepAcknowledge();
                        ZoomIn(system);
                        break;
                    case 23:
                        beeper.BeepMessage();
                        ZoomOut(system);
                        break;
                }
                // Space is a shortcut for action 27. It also records 27 as the last action and
                // runs after the menu switch in the same call.
                if (input.spaceKey && Sdars.availableActions[27])
                {
                    Sdars.lastAction = 27;
                    GoToEntity(system);
                }
                ProcessCursorControls(system);
            }
        }

        /// <summary>
        /// Makes the targeted entity the one the ship flies to by copying targetEntity into
        /// inEntity. It then seeds orbitAngle from the ship's offset to that entity through
        /// ATanFull, subtracted from 360 and wrapped. The movement timer reads inEntity and
        /// orbitAngle to steer the ship.
        /// </summary>
        private void GoToEntity(System system)
        {
            // If action 2 is refused, nothing changes and only the cannot-perform feedback is
            // given.
            if (ActionUtil.CanPerform(2))
            {
                beeper.BeepAcknowledge();
                GameState.inEntity = GameState.targetEntity;
                if (GameState.inEntity > -1)
                {
                    Entity inEntity = system.entities[GameState.inEntity];
                    // Entity slots can be null, and every loop in this class checks for that.
                    if (inEntity != null)
                    {
                        GameState.orbitAngle = ProgramUtil.WrapValue(360 - (int)ProgramUtil.ATanFull(GameState.systemPosX - inEntity.x, inEntity.z - GameState.systemPosZ));
                        return;
                    }
                }
            }
            else
            {
                ActionUtil.FlagCannotPerform(beeper);
            }
        }

        /// <summary>
        /// Starts a wormhole jump. A nonnegative wormholeTargetSystem is what makes the movement
        /// timer pull the ship to the centre and then switch systems. A failed call, or a target
        /// equal to the current system, resets it to -1 so normal movement continues.
        /// </summary>
        private void UseWormhole()
        {
            // The current system is saved before TargetNextWormhole so the result can be compared
            // against it.
            int hole = GameState.inSystem;
            var worked = GameUtil.TargetNextWormhole();
            if (GameState.wormholeTargetSystem == hole || !worked)
            {
                beeper.BeepError();
                ProgramUtil.SetMessage(ProgramState.language.GetText("wormholedFail"));
                GameState.wormholeTargetSystem = -1;
            }
            else
            {
                beeper.BeepAcknowledge();
            }
        }

        /// <summary>
        /// Moves the target cursor up or down through the entity array with wrap-around. With 3
        /// entities, going up from 0 gives 2 and going down from 2 gives 0. From -1, which means no
        /// target, going up gives 2 and going down gives 0.
        /// </summary>
        private void ProcessCursorControls(System system)
        {
            // Both moves are disabled for an empty system, so the wrap branches can never set
            // targetEntity to Length - 1 = -1 that way.
            Sdars.availableActions[2] = system.entities.Length != 0;
            Sdars.availableActions[3] = system.entities.Length != 0;

            switch(Sdars.GetAction(Sdars.VERTICAL_MENU))
            {
                case 2:
                    beeper.BeepMessage();
                    if (GameState.targetEntity > 0)
                    {
                        GameState.targetEntity--;
                    }
                    else
                    {
                        GameState.targetEntity = system.entities.Length - 1;
                    }
                    break;
                case 3:
                    beeper.BeepMessage();
                    if (GameState.targetEntity < system.entities.Length - 1)
                    {
                        GameState.targetEntity++;
                    }
                    else
                    {
                        GameState.targetEntity = 0;
                    }
                    break;
            }
        }

        /// <summary>
        /// The order matters. Movement runs before the orbit angle advances, and the particle timer
        /// runs last, so its change check compares against positions already moved in this call.
        /// </summary>
        public void ProcessTimers(System inSystem, long currentTime)
        {
            ProcessPlayerMovementTimer(inSystem, currentTime);
            ProcessEntityMovementTimer(inSystem, currentTime);
            ProcessOrbitTimer(currentTime);
            ProcessSystemTimer(inSystem, currentTime);
            ProcessParticlesTimer(inSystem, currentTime);
        }

        /// <summary>
        /// Leaves the system for the outer view. It clears target and inEntity and puts the cosmos
        /// position at this system's coordinates. Setting every gravity particle's ticks to 0 makes
        /// ProcessGravityParticle skip them from then on. A usage hint is sent while at most one
        /// system has been visited.
        /// </summary>
        private void ZoomOut(System inSystem)
        {
            ParticleUtil.ClearParticles();
            GameUtil.Transition(1, GameState.perspective);
            SpaceDrawUtil.ClearCircleBuffer();
            GameState.targetEntity = -1;
            GameState.inEntity = -1;
            GameState.cosmosPosX = inSystem.x;
            GameState.cosmosPosZ = inSystem.z;
            foreach (var gravityParticle in GameState.gravityParticles)
            {
                if (gravityParticle != null)
                {
                    gravityParticle.ticks = 0;
                }
            }
            if (GameState.visitedSystems <= 1)
            {
                // The doggos flag picks sender 27 instead of 0; the same choice appears in ZoomIn.
                GameUtil.SendTransmission(GameState.doggos ? (byte)27 : (byte)0, ProgramState.language.GetText("petroopUsage", ProgramState.language.GetTileName(138)));
            }
        }

        /// <summary>
        /// Enters the current entity. Types 5 and 8 to 11 do not get the body view; they get a zoom
        /// transition instead. Any other type restores the body position saved on the entity,
        /// records lastSystem and lastEntity, and fires one-time story and sanctuary messages. A
        /// null current entity does nothing.
        /// </summary>
        private void ZoomIn(System inSystem)
        {
            Transmission transmission = GameUtil.GetCurrentTransmission();
            Entity inEntity = GameUtil.GetCurrentEntity(inSystem);
            if (inEntity != null)
            {
                if (inEntity.type != 5 && (inEntity.type < 8 || inEntity.type > 11))
                {
                    ParticleUtil.ClearParticles();
                    GameUtil.Transition(500, GameState.perspective);
                    // The body view resumes at the entity's lastPlayerX/Z, and the camera starts
                    // at that same point.
                    GameState.bodyPosX = inEntity.lastPlayerX;
                    GameState.bodyPosZ = inEntity.lastPlayerZ;
                    GameState.bodyCamPosX = GameState.bodyPosX;
                    GameState.bodyCamPosZ = GameState.bodyPosZ;
                    GameState.lastSystem = GameState.inSystem;
                    GameState.lastEntity = GameState.inEntity;
                    // Story point 8 advances to 9 only when one of the two named entities is
                    // entered, so the message is sent once.
                    if (GameState.storyPoint == 8)
                    {
                        if (inEntity.name.Equals("Grog α") || inEntity.name.Equals("Grog ß"))
                        {
                            GameUtil.SendTransmission(GameState.doggos ? (byte)27 : (byte)0, ProgramState.language.GetText("grogEnergyFunnels"));
                            GameState.storyPoint = 9;
                        }
                    }
                    // hasFoundSanctuary makes the sanctuary message one-shot.
                    if (!GameState.hasFoundSanctuary)
                    {
                        if (TileUtil.EntityIsSanctuary(inEntity))
                        {
                            GameUtil.SendTransmission(GameState.doggos ? (byte)27 : (byte)0, ProgramState.language.GetText("rocksPattern"));
                            GameState.hasFoundSanctuary = true;
                        }
                    }
                    inEntity.UpdateClearTile();
                }
                else
                {
                    // For excluded types, a static transmission is sent only when a current
                    // transmission exists and belongs to a different system or entity. With no
                    // current transmission, nothing is sent.
                    GameUtil.Transition(GameState.zoom, (byte)1, (byte)13);
                    if (transmission != null)
                    {
                        if (transmission.systemIndex != GameState.inSystem || transmission.entityIndex != GameState.inEntity)
                        {
                            GameUtil.SendTransmission((byte)24, GameState.inSystem, GameState.inEntity, ProgramState.language.GetText("static"));
                        }
                    }
                }
                // Applies to both branches: only entity types 3, 2 and 12 keep the current
                // flipSide.
                if (inEntity.type != 3 && inEntity.type != 2 && inEntity.type != 12)
                {
                    GameState.flipSide = false;
                }
            }
        }

        /// <summary>
        /// The first block runs on every call without the throttle. bodyAvailable is true when the
        /// ship lies within ±18 in x and ±9 in z of the current entity. The box is twice as wide as
        /// it is deep, matching the orbit ellipse's x radius of 2 × orbitSize and z radius of
        /// orbitSize. The throttled part fires every 10 ms with addon 9 and every 30 ms otherwise.
        /// </summary>
        private void ProcessPlayerMovementTimer(System inSystem, long currentTime)
        {
            if (inSystem.entities.Length != 0)
            {
                Entity e = GameUtil.GetCurrentEntity(inSystem);
                if (e == null)
                {
                    GameState.bodyAvailable = false;
                }
                else
                {
                    if (GameState.systemPosX >= e.x - 18 && GameState.systemPosX <= e.x + 18 && GameState.systemPosZ >= e.z - 9 && GameState.systemPosZ <= e.z + 9)
                    {
                        GameState.bodyAvailable = true;
                    }
                    else
                    {
                        GameState.bodyAvailable = false;
                    }
                }
            }
            else
            {
                GameState.bodyAvailable = false;
            }
            if (currentTime >= lastPlayerMovementUpdate + (AttributeUtil.Contains(GameState.addons, 9) ? 10 : 30))
            {
                // Normal steering only happens while no wormhole jump is pending; the jump block
                // below handles that case.
                if (GameState.wormholeTargetSystem == -1)
                {
                    bool doMove;
                    if (inSystem.entities.Length != 0)
                    {
                        Entity entity = GameUtil.GetCurrentEntity(inSystem);
                        // With entities present but none selected, the ship does not approach
                        // anything. moveTicks still cycles and trail particles are still emitted,
                        // and doMove false sends control to the orbit around the system centre.
                        if (entity == null)
                        {
                            doMove = false;
                            if (moveTicks <= 0)
                            {
                                if (GameState.shipComponents[1])
                                {
                                    moveTicks = 3;
                                    if (random.Next(5) == 0)
                                    {
                                        // One chance in 5 per step tick.
                                        ParticleUtil.EmitShipParticle(8, GameState.systemPosX, GameState.systemPosZ, 500, 8);
                                    }
                                }
                            }
                            else
                            {
                                moveTicks--;
                            }
                        }
                        else
                        {
                            // Approach phase: step one unit per axis toward the entity until the
                            // ship is inside a box of half-width 2 × orbitSize in x and orbitSize
                            // in z. For example, with orbitSize 4 and entity.x 50, x moves only
                            // while outside 42 to 58.
                            doMove = true;
                            int orbitSize = GameUtil.GetOrbitSize(entity.type);
                            if (moveTicks <= 0)
                            {
                                if (GameState.systemPosX < entity.x - orbitSize * 2)
                                {
                                    GameState.systemPosX++;
                                    // systemRealX/Z is kept equal to the integer position.
                                    // Otherwise free drift in the particle timer would copy the
                                    // stale float back over the step.
                                    GameState.systemRealX = GameState.systemPosX;
                                }
                                else if (GameState.systemPosX > entity.x + orbitSize * 2)
                                {
                                    GameState.systemPosX--;
                                    GameState.systemRealX = GameState.systemPosX;
                                }
                                if (GameState.systemPosZ < entity.z - orbitSize)
                                {
                                    GameState.systemPosZ++;
                                    GameState.systemRealZ = GameState.systemPosZ;
                                }
                                else if (GameState.systemPosZ > entity.z + orbitSize)
                                {
                                    GameState.systemPosZ--;
                                    GameState.systemRealZ = GameState.systemPosZ;
                                }
                                if (GameState.shipComponents[1])
                                {
                                    moveTicks = 3;
                                    if (random.Next(5) == 0)
                                    {
                                        ParticleUtil.EmitShipParticle(8, GameState.systemPosX, GameState.systemPosZ, 500, 8);
                                    }
                                }
                            }
                            else
                            {
                                moveTicks--;
                            }

                            // The heading is the bearing rounded to the nearest 30° sector:
                            // (targetAngle + 15) / 30. For example, 100 gives 115 / 30 = 3 and 350
                            // gives 12. It is only set at zoom 100.
                            int targetAngle = (int)ProgramUtil.WrapValue(ProgramUtil.ATanFull(GameState.systemPosX - entity.x, entity.z - GameState.systemPosZ));
                            if (GameState.zoom == 100)
                            {
                                GameState.shipDirection = (byte)((targetAngle + 15) / 30);
                            }

                            // This is the same ±18 by ±9 box as bodyAvailable. Reaching it marks
                            // the entity visited.
                            if (GameState.systemPosX >= entity.x - 18
                                    && GameState.systemPosX <= entity.x + 18
                                    && GameState.systemPosZ >= entity.z - 9
                                    && GameState.systemPosZ <= entity.z + 9)
                            {
                                entity.visited = true;
                                // With dampeners on and no parking orbit, the ship chases a
                                // waypoint on an ellipse around the entity at orbitAngle. The x
                                // radius is 2 × orbitSize and the z radius is orbitSize. As the
                                // orbit timer turns orbitAngle, the ship circles. With orbitSize
                                // 5, angle 0 gives wayX 10 and wayZ 0, and angle 90 gives wayX 0
                                // and wayZ 5.
                                if (GameState.dampeners && !GameState.parkingOrbit)
                                {
                                    int wayX = (int)(Math.Cos(GameState.orbitAngle * DEGREES_TO_RADIANS) * orbitSize * 2);
                                    int wayZ = (int)(Math.Sin(GameState.orbitAngle * DEGREES_TO_RADIANS) * orbitSize);

                                    // moveTicks is read after the approach block has already reset
                                    // or decremented it in this tick. So with shipComponents[1]
                                    // the orbit step and the approach step fall on different
                                    // ticks, and without it both can run in one tick.
                                    if (moveTicks <= 0)
                                    {
                                        if (GameState.systemPosX < entity.x + wayX)
                                        {
                                            GameState.systemPosX++;
                                            GameState.systemRealX = GameState.systemPosX;
                                        }
                                        else if (GameState.systemPosX > entity.x + wayX)
                                        {
                                            GameState.systemPosX--;
                                            GameState.systemRealX = GameState.systemPosX;
                                        }
                                        if (GameState.systemPosZ < entity.z + wayZ)
                                        {
                                            GameState.systemPosZ++;
                                            GameState.systemRealZ = GameState.systemPosZ;
                                        }
                                        else if (GameState.systemPosZ > entity.z + wayZ)
                                        {
                                            GameState.systemPosZ--;
                                            GameState.systemRealZ = GameState.systemPosZ;
                                        }
                                    }
                                    // The orbit heading is the approach bearing turned by 180°.
                                    targetAngle = (int)ProgramUtil.WrapValue(ProgramUtil.ATanFull(GameState.systemPosX - entity.x, entity.z - GameState.systemPosZ) - 180);
                                    if (GameState.zoom == 100)
                                    {
                                        GameState.shipDirection = (byte)((targetAngle + 15) / 30);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        doMove = false;
                    }
                    // No entity selected, or an empty system: with dampeners on and no parking
                    // orbit, the ship follows the same kind of ellipse around the origin using
                    // systemOrbitSize. Here the heading is updated only on step ticks.
                    if (!doMove)
                    {
                        int wayX = (int)(Math.Cos(GameState.orbitAngle * DEGREES_TO_RADIANS) * systemOrbitSize * 2);
                        int wayZ = (int)(Math.Sin(GameState.orbitAngle * DEGREES_TO_RADIANS) * systemOrbitSize);
                        if (GameState.dampeners && !GameState.parkingOrbit)
                        {
                            if (moveTicks <= 0)
                            {
                                if (GameState.systemPosX < wayX)
                                {
                                    GameState.systemPosX++;
                                    GameState.systemRealX = GameState.systemPosX;
                                }
                                else if (GameState.systemPosX > wayX)
                                {
                                    GameState.systemPosX--;
                                    GameState.systemRealX = GameState.systemPosX;
                                }
                                if (GameState.systemPosZ < wayZ)
                                {
                                    GameState.systemPosZ++;
                                    GameState.systemRealZ = GameState.systemPosZ;
                                }
                                else if (GameState.systemPosZ > wayZ)
                                {
                                    GameState.systemPosZ--;
                                    GameState.systemRealZ = GameState.systemPosZ;
                                }
                                int targetAngle = (int)ProgramUtil.WrapValue(ProgramUtil.ATanFull(GameState.systemPosX, -GameState.systemPosZ) - 180);
                                if (GameState.zoom == 100)
                                {
                                    GameState.shipDirection = (byte)((targetAngle + 15) / 30);
                                }
                            }
                        }
                    }
                }
                // Wormhole jump: each movement tick pulls the ship one unit per axis toward the
                // origin and grows centreScale by 0.1. Starting from 1, it reaches 3 after about
                // 20 ticks. The system then switches, is marked visited and announced, and target,
                // inEntity and the jump are reset.
                if (GameState.wormholeTargetSystem > -1)
                {
                    if (GameState.centreScale < 3)
                    {
                        if (GameState.systemPosX < 0)
                        {
                            GameState.systemPosX++;
                            GameState.systemRealX = GameState.systemPosX;
                        }
                        if (GameState.systemPosX > 0)
                        {
                            GameState.systemPosX--;
                            GameState.systemRealX = GameState.systemPosX;
                        }
                        if (GameState.systemPosZ < 0)
                        {
                            GameState.systemPosZ++;
                            GameState.systemRealZ = GameState.systemPosZ;
                        }
                        if (GameState.systemPosZ > 0)
                        {
                            GameState.systemPosZ--;
                            GameState.systemRealZ = GameState.systemPosZ;
                        }
                        GameState.centreScale += 0.1f;
                    }
                    else
                    {
                        GameState.inSystem = GameState.wormholeTargetSystem;
                        // Only this local variable changes. The remaining timers of this
                        // ProcessTimers call still get the old system, and the next call picks up
                        // the new one.
                        inSystem = GameUtil.GetCurrentSystem();
                        inSystem.visited = true;
                        ProgramUtil.SetMessage(ProgramState.language.GetText("wormholed", inSystem.name));
                        GameState.centreScale = 1;
                        GameState.targetEntity = -1;
                        GameState.inEntity = -1;
                        GameState.wormholeTargetSystem = -1;
                    }
                }
                lastPlayerMovementUpdate = currentTime;
            }
        }

        /// <summary>
        /// Every 30 ms each entity is placed on an ellipse from its angle and distance: x =
        /// sin(angle) × distance and z = -cos(angle) × 0.5 × distance. For example, angle 0 and
        /// distance 40 give x 0 and z -20. Placement pauses during a wormhole jump, but the ambient
        /// emission below still runs.
        /// </summary>
        private void ProcessEntityMovementTimer(System inSystem, long currentTime)
        {
            if (currentTime >= lastEntityMovementUpdate + 30)
            {
                if (GameState.wormholeTargetSystem == -1 && inSystem.entities.Length != 0)
                {
                    int index = 0;
                    foreach (Entity entity in inSystem.entities)
                    {
                        if (entity != null)
                        {
                            // Type 12 entities use other flattening factors. An even array index
                            // uses 1.0 for x and 0.1 for z; an odd index uses 0.2 and 0.5. They
                            // also shed a gravity particle one time in 5, heading 110 to 130°
                            // behind their angle at speed 0.2.
                            if (entity.type == 12)
                            {
                                // index counts every slot, including null ones, so parity follows
                                // the array position.
                                if (index % 2 == 0)
                                {
                                    entity.x = (int)(Math.Sin(entity.angle * DEGREES_TO_RADIANS) * (entity.distance));
                                    entity.z = (int)(-Math.Cos(entity.angle * DEGREES_TO_RADIANS) * 0.1f * (entity.distance));
                                }
                                else
                                {
                                    entity.x = (int)(Math.Sin(entity.angle * DEGREES_TO_RADIANS) * 0.2f * (entity.distance));
                                    entity.z = (int)(-Math.Cos(entity.angle * DEGREES_TO_RADIANS) * 0.5f * (entity.distance));
                                }
                                if (random.Next(5) == 0)
                                {
                                    ParticleUtil.EmitGravityParticle(entity.x, entity.z, (float)(Math.Sin(((entity.angle - 130) + random.Next(20)) * DEGREES_TO_RADIANS) * 0.2f), (float)(-Math.Cos(((entity.angle - 130) + random.Next(20)) * DEGREES_TO_RADIANS) * 0.2f), 500, random.Next(2) == 0 ? (short)256 : (short)257);
                                }
                            }
                            else
                            {
                                entity.x = (int)(Math.Sin(entity.angle * DEGREES_TO_RADIANS) * (entity.distance));
                                entity.z = (int)(-Math.Cos(entity.angle * DEGREES_TO_RADIANS) * 0.5f * (entity.distance));
                            }
                        }
                        index++;
                    }
                }
                // Ambient particles by system type. Types 1 and 2 emit one particle every tick on
                // a 30 by 15 ellipse moving at 1.5 at angle + 80 to 99°. Type 3 does the same at
                // speed 0.2 one time in 20.
                if (inSystem.type == 1 || inSystem.type == 2)
                {
                    int angle = random.Next(360);
                    int x = (int)(Math.Sin(angle * DEGREES_TO_RADIANS) * 30);
                    int z = (int)(Math.Cos(angle * DEGREES_TO_RADIANS) * 15);
                    ParticleUtil.EmitGravityParticle(x, z, (float)(Math.Sin(((angle + 80) + random.Next(20)) * DEGREES_TO_RADIANS) * 1.5f), (float)(Math.Cos(((angle + 80) + random.Next(20)) * DEGREES_TO_RADIANS) * 1.5f), 500, random.Next(2) == 0 ? (short)256 : (short)257);
                }
                else if (inSystem.type == 3)
                {
                    if (random.Next(20) == 0)
                    {
                        int angle = random.Next(360);
                        int x = (int)(Math.Sin(angle * DEGREES_TO_RADIANS) * 30);
                        int z = (int)(Math.Cos(angle * DEGREES_TO_RADIANS) * 15);
                        ParticleUtil.EmitGravityParticle(x, z, (float)(Math.Sin(((angle + 80) + random.Next(20)) * DEGREES_TO_RADIANS) * 0.2f), (float)(Math.Cos(((angle + 80) + random.Next(20)) * DEGREES_TO_RADIANS) * 0.2f), 500, random.Next(2) == 0 ? (short)256 : (short)257);
                    }
                }
                else
                {
                    if (random.Next(20) == 0)
                    {
                        if (inSystem.entities.Length != 0)
                        {
                            // Despite its name, angle here holds a random entity index.
                            int angle = random.Next(inSystem.entities.Length);
                            Entity target = inSystem.entities[angle];
                            if (target != null)
                            {
                                ParticleUtil.EmitGravityParticle(target.x, target.z, (float)(Math.Sin(((target.angle - 130)
                                    + random.Next(20)) * DEGREES_TO_RADIANS) * 0.2f), (float)(-Math.Cos(((target.angle - 130)
                                    + random.Next(20)) * DEGREES_TO_RADIANS) * 0.2f), 500, random.Next(2) == 0 ? (short)256 : (short)257);
                            }
                        }
                    }
                    // One chance in 50 of an Eject with type-specific arguments. Types absent from
                    // this switch eject nothing.
                    if (random.Next(50) == 0)
                    {
                        switch (inSystem.type)
                        {
                            case 9:
                                ParticleUtil.Eject(7, 500, 258);
                                break;
                            case 10:
                                ParticleUtil.Eject(7, 500, 258);
                                break;
                            case 11:
                                ParticleUtil.Eject(7, 500, 259);
                                break;
                            case 12:
                                ParticleUtil.Eject(11, 500, 260);
                                break;
                            case 13:
                                ParticleUtil.Eject(13, 500, 258);
                                break;
                            case 14:
                                ParticleUtil.Eject(15, 500, 261);
                                break;
                            case 15:
                                ParticleUtil.Eject(21, 500, 258);
                                break;
                            case 16:
                                ParticleUtil.Eject(19, 500, 261);
                                break;
                            case 4:
                                ParticleUtil.Eject(3, 500, 259);
                                break;
                        }
                    }
                    switch (inSystem.type)
                    {
                        // Pulsar beams: a mirrored pair starts 3 units from the centre at
                        // pulsarAngle, with z halved. The velocity is the offset divided by 10 for
                        // type 6 and by 2 for type 5. At pulsarAngle 0 the offset is x 3 and z 0,
                        // and xv is 0.3 for type 6 or 1.5 for type 5.
                        case 6:
                            {
                                double x = Math.Cos(GameState.pulsarAngle * DEGREES_TO_RADIANS) * 3;
                                double z = Math.Sin(GameState.pulsarAngle * DEGREES_TO_RADIANS) * 3 * 0.5;
                                float xv = (float)x / 10;
                                float zv = (float)z / 10;
                                ParticleUtil.EmitGravityParticle((int)x, (int)z, xv, zv, 500, 259);
                                ParticleUtil.EmitGravityParticle((int)-x, (int)-z, -xv, -zv, 500, 259);
                                break;
                            }
                        case 5:
                            {
                                double x = Math.Cos(GameState.pulsarAngle * DEGREES_TO_RADIANS) * 3;
                                double z = Math.Sin(GameState.pulsarAngle * DEGREES_TO_RADIANS) * 3 * 0.5;
                                float xv = (float)x / 2;
                                float zv = (float)z / 2;
                                ParticleUtil.EmitGravityParticle((int)x, (int)z, xv, zv, 500, 259);
                                ParticleUtil.EmitGravityParticle((int)-x, (int)-z, -xv, -zv, 500, 259);
                                break;
                            }
                    }
                }
                lastEntityMovementUpdate = currentTime;
            }
        }

        /// <summary>
        /// orbitAngle gains 1 every 50 ms and runs over 0 to 360, holding 360 for one step before
        /// dropping to 0. One lap is therefore 361 steps, about 18 s.
        /// </summary>
        private void ProcessOrbitTimer(long currentTime)
        {
            if (currentTime >= lastOrbitUpdate + 50)
            {
                GameState.orbitAngle++;
                if (GameState.orbitAngle > 360)
                {
                    GameState.orbitAngle = 0;
                }
                lastOrbitUpdate = currentTime;
            }
        }

        /// <summary>
        /// Each entity angle advances 1° per second and stays in 0 to 359. The entity timer turns
        /// the angle into a position, so one revolution takes 360 s.
        /// </summary>
        private void ProcessSystemTimer(System inSystem, long currentTime)
        {
            if (currentTime >= lastSystemEntityAngleTime + 1000)
            {
                foreach (Entity entity in inSystem.entities)
                {
                    if (entity != null)
                    {
                        entity.angle++;
                        if (entity.angle >= 360)
                        {
                            entity.angle -= 360;
                        }
                    }
                }
                lastSystemEntityAngleTime = currentTime;
            }
        }

        /// <summary>
        /// Every 20 ms the animation angles turn. wormAngle is not wrapped here. wormholeAngle is
        /// wrapped at both ends. pulsarAngle only decreases, so it is only wrapped below: 0 becomes
        /// -1, which becomes 359.
        /// </summary>
        private void ProcessParticlesTimer(System system, long currentTime)
        {
            if (currentTime >= lastParticlesUpdate + 20)
            {
                GameState.wormAngle += 4;
                GameState.wormholeAngle += -0.1f;
                GameState.pulsarAngle += -1;
                if (GameState.wormholeAngle > 360)
                {
                    GameState.wormholeAngle = GameState.wormholeAngle - 360;
                }
                if (GameState.wormholeAngle < 0)
                {
                    GameState.wormholeAngle = 360 + GameState.wormholeAngle;
                }
                if (GameState.pulsarAngle < 0)
                {
                    GameState.pulsarAngle = 360 + GameState.pulsarAngle;
                }
                // A trail particle with a random life of 0 to 49 is emitted when the integer
                // position changed since the last run and either dampeners are on or an entity is
                // set. lastSystemPosY holds the Z coordinate.
                if (GameState.systemPosX != GameState.lastSystemPosX || GameState.systemPosZ != GameState.lastSystemPosY)
                {
                    if (GameState.dampeners || GameState.inEntity > -1)
                    {
                        ParticleUtil.EmitShipParticle(8, GameState.systemPosX, GameState.systemPosZ, random.Next(50), GameState.engineColour);
                    }
                }
                GameState.lastSystemPosX = GameState.systemPosX;
                GameState.lastSystemPosY = GameState.systemPosZ;
                foreach (var shipParticle in GameState.shipParticles)
                {
                    ParticleUtil.ProcessShipParticle(shipParticle);
                }
                foreach (var gravityParticle in GameState.gravityParticles)
                {
                    ProcessGravityParticle(system, gravityParticle);
                }
                // Free drift without dampeners or an entity: the float position adds velocity,
                // then velocity gains an acceleration from the distance to the origin. A type 7
                // system zeroes the velocity. Elsewhere speed is the reach (100 for types 1 and 2,
                // 200 otherwise) minus the distance, floored at 0. The acceleration is 0.99 ×
                // speed² × k along the ATanFull angle. For example, type 1 at distance 50 gives
                // 2500 × 2e-5 × 0.99 ≈ 0.0495.
                if (!GameState.dampeners && GameState.inEntity == -1)
                {
                    GameState.systemRealX += GameState.systemVelocityX;
                    GameState.systemRealZ += GameState.systemVelocityZ;

                    int distance = (int)MathF.Sqrt(GameState.systemRealX * GameState.systemRealX + GameState.systemRealZ * GameState.systemRealZ);
                    if (system.type == 7)
                    {
                        GameState.systemVelocityX = 0;
                        GameState.systemVelocityZ = 0;
                    }
                    else
                    {
                        // As in the particle version below, past the reach distance there is no
                        // pull: speed stops at 0 there.
                        int speed = Math.Max((system.type == 1 || system.type == 2 ? 100 : 200) - distance, 0);

                        int angle = (int)ProgramUtil.ATanFull(GameState.systemRealX, GameState.systemRealZ);
                        if (system.type == 1 || system.type == 2 || system.type == 3)
                        {
                            GameState.systemVelocityX += (float)(0.99f * Math.Sin(angle * DEGREES_TO_RADIANS) * speed * speed * 2e-5f);
                            GameState.systemVelocityZ += (float)(0.99f * Math.Cos(angle * DEGREES_TO_RADIANS) * speed * speed * 2e-5f);
                        }
                        else
                        {
                            GameState.systemVelocityX += (float)(0.99f * Math.Sin(angle * DEGREES_TO_RADIANS) * speed * speed * 2e-7f);
                            GameState.systemVelocityZ += (float)(0.99f * Math.Cos(angle * DEGREES_TO_RADIANS) * speed * speed * 2e-7f);
                        }
                    }

                    // The integer position is the truncated float position.
                    GameState.systemPosX = (int)GameState.systemRealX;
                    GameState.systemPosZ = (int)GameState.systemRealZ;
                }
                lastParticlesUpdate = currentTime;
            }
        }

        /// <summary>
        /// Same distance-based acceleration as free drift, without the 0.99 factor. Dead particles
        /// are skipped: null ones, or ones whose ticks are already 0 or below. Type 66 explodes in
        /// a random firework colour on each of its last four updates, from ticks 3 down to 0. Other
        /// types below 255 are removed and explode in colour 4 once inside the open square of ±4
        /// around the origin. Types 256 and above, which this class emits, do neither.
        /// </summary>
        private void ProcessGravityParticle(System system, GravityParticle gravityParticle)
        {
            if (gravityParticle != null && gravityParticle.ticks > 0)
            {
                gravityParticle.x += gravityParticle.vx;
                gravityParticle.z += gravityParticle.vz;

                int distance = (int)MathF.Sqrt(gravityParticle.x * gravityParticle.x + gravityParticle.z * gravityParticle.z);

                if (system.type != 7)
                {
                    // Only a positive remainder accelerates, which gives the same reach as the
                    // Math.Max floor used for the ship.
                    int speed = (system.type == 1 || system.type == 2 ? 100 : 200) - distance;
                    if (speed > 0)
                    {
                        int angle = (int)ProgramUtil.ATanFull(gravityParticle.x, gravityParticle.z);
                        if (system.type == 1 || system.type == 2 || system.type == 3)
                        {
                            gravityParticle.vx += (float)(Math.Sin(angle * DEGREES_TO_RADIANS) * speed * speed * 2e-5f);
                            gravityParticle.vz += (float)(Math.Cos(angle * DEGREES_TO_RADIANS) * speed * speed * 2e-5f);
                        }
                        else
                        {
                            gravityParticle.vx += (float)(Math.Sin(angle * DEGREES_TO_RADIANS) * speed * speed * 2e-7f);
                            gravityParticle.vz += (float)(Math.Cos(angle * DEGREES_TO_RADIANS) * speed * speed * 2e-7f);
                        }
                    }
                }

                gravityParticle.ticks--;
                if (gravityParticle.type == 66 && gravityParticle.ticks <= 3)
                {
                    ParticleUtil.Explode((int)gravityParticle.x, (int)gravityParticle.z, Constant.FIREWORK_COLOURS[random.Next(Constant.FIREWORK_COLOURS.Length)]);
                }
                else if (gravityParticle.type < 255)
                {
                    if (gravityParticle.x > -4 && gravityParticle.x < 4 && gravityParticle.z > -4 && gravityParticle.z < 4)
                    {
                        gravityParticle.ticks = 0;
                        ParticleUtil.Explode((int)gravityParticle.x, (int)gravityParticle.z, 4);
                    }
                }
            }
        }
    }
}
