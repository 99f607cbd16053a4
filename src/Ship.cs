/*
 * Moves an order-driven ship one step per call and carries out load, unload and clear actions when
 * it reaches an order's tile. Process is the entry point. It walks cosmos coordinates toward the
 * order's system, then system coordinates toward the target entity, then entity coordinates toward
 * the target tile, and each stage runs only once the previous one is complete. On arrival,
 * ExecuteCurrentOrder changes the cargo and the entity's tiles, and NextOrder advances orderIndex
 * cyclically. Serialise and the string constructor round-trip the ship as comma-separated text.
 */
using System;
using System.Collections.Generic;

namespace Game
{
    class Ship
    {
        /// <summary>
        /// One Random shared by all ships, used for the 0 to 49 value passed with each trail
        /// particle.
        /// </summary>
        private static readonly Random random = new Random();
        public bool active;
        public bool warnings;
        public byte direction;
        public byte species;
        public byte currentAction;
        public short engineColour;
        public int faction;
        public int cosmosX, cosmosZ;
        public int systemX, systemZ;
        public int entityX, entityZ;
        public int orderIndex;
        public int cargoType;
		public int cargoAmount;
		public int transientIndex;
        public string name;
        /// <summary>
        /// Each order is five ints: target system index, target entity index, target x, target z
        /// and action id, as built by AddOrder and read by Process.
        /// </summary>
        public List<int[]> orders = new List<int[]>();
        public System currentSystem;
        public Entity currentEntity;
        /// <summary>
        /// Position at the last recorded move; Process compares against it so that trail particles
        /// are emitted only when the ship has actually moved.
        /// </summary>
        private int lastSystemX, lastSystemZ;
        private int lastEntityX, lastEntityZ;

        public Ship(string name, int faction, byte species, short engineColour, int cosmosX, int cosmosZ, int systemX, int systemZ, int entityX, int entityZ, bool active)
        {
            this.name = name;
            this.faction = faction;
            this.species = species;
            this.engineColour = engineColour;
            this.cosmosX = cosmosX;
            this.cosmosZ = cosmosZ;
            // Starting the last-position fields equal to the current position means no trail
            // particle is emitted until the ship really moves.
            this.systemX = lastSystemX = systemX;
            this.systemZ = lastSystemZ = systemZ;
            this.entityX = lastEntityX = entityX;
            this.entityZ = lastEntityZ = entityZ;
            this.active = active;
            warnings = true;
        }

        public Ship(string serialisedShip)
        {
            string[] data = serialisedShip.Split(',');

            // Fields 0 to 14 are fixed values and orders follow in groups of five from field 15. A
            // string cut short leaves the remaining fields at their defaults because
            // IndexOutOfRangeException is swallowed, while a non-numeric field throws
            // FormatException out of the constructor.
            try
            {
                name = data[0];
                faction = int.Parse(data[1]);
                species = byte.Parse(data[2]);
                engineColour = short.Parse(data[3]);
                cosmosX = int.Parse(data[4]);
                cosmosZ = int.Parse(data[5]);
                systemX = lastSystemX = int.Parse(data[6]);
                systemZ = lastSystemZ = int.Parse(data[7]);
                entityX = lastEntityX = int.Parse(data[8]);
                entityZ = lastEntityZ = int.Parse(data[9]);
                orderIndex = int.Parse(data[10]);
                cargoType = int.Parse(data[11]);
                cargoAmount = int.Parse(data[12]);
                active = ProgramUtil.ParseBool(data[13]);
                warnings = ProgramUtil.ParseBool(data[14]);
                orders = new List<int[]>();

                // Serialise ends every field with a comma, so the split yields an empty last
                // element. With one order there are 21 elements, and the loop runs for i = 15 and
                // stops at 20 because it is bounded by data.Length - 1.
                if (data.Length > 16)
                {
					for (int i = 15; i < data.Length - 1; i += 5)
					{
						AddOrder(int.Parse(data[i]), int.Parse(data[i + 1]), int.Parse(data[i + 2]), int.Parse(data[i + 3]), int.Parse(data[i + 4]));
					}
				}
            }
            catch (IndexOutOfRangeException) { }
        }

        public void AddOrder(int targetSystemId, int targetEntityId, int targetX, int targetZ, int actionId)
        {
            orders.Add(new int[] { targetSystemId, targetEntityId, targetX, targetZ, actionId });
        }

        /// <summary>
        /// Writes "ship:", then the fifteen fixed fields and five ints per order, each followed by
        /// a comma, with booleans written as on/off. The direction, currentAction, transientIndex
        /// and the current system and entity references are not written.
        /// </summary>
        public string Serialise()
        {
            string serialisedShip = "ship:";
            serialisedShip += name + ",";
            serialisedShip += faction + ",";
            serialisedShip += species + ",";
            serialisedShip += engineColour + ",";
            serialisedShip += cosmosX + ",";
            serialisedShip += cosmosZ + ",";
            serialisedShip += systemX + ",";
            serialisedShip += systemZ + ",";
            serialisedShip += entityX + ",";
            serialisedShip += entityZ + ",";
            serialisedShip += orderIndex + ",";
            serialisedShip += cargoType + ",";
            serialisedShip += cargoAmount + ",";
            serialisedShip += (active ? "on" : "off") + ",";
            serialisedShip += (warnings ? "on" : "off") + ",";

            foreach (int[] ord in orders)
            {
                serialisedShip += ord[0] + ",";
                serialisedShip += ord[1] + ",";
                serialisedShip += ord[2] + ",";
                serialisedShip += ord[3] + ",";
                serialisedShip += ord[4] + ",";
            }

            return serialisedShip;
        }

        /// <summary>
        /// Each call moves at most one unit per axis per stage. A ship 3 cosmos units away on X
        /// reaches the system on its third call, and system movement starts in that same call. Any
        /// exception, such as from a bad system or entity index, is caught and shown as a warning
        /// naming the ship.
        /// </summary>
        public void Process()
        {
            try
            {
                if (active && orders.Count > 0)
                {
                    // Wraps an index past the end, e.g. a loaded index larger than the order list,
                    // back to the first order.
                    if (orderIndex >= orders.Count) { orderIndex = 0; }
                    int[] currentOrder = orders[orderIndex];
                    System targetSystem = GameState.systems[currentOrder[0]];

                    // X is settled before Z, so when both axes move in one call the Z direction
                    // overwrites the X one; currentAction records which stage moved.
                    if (cosmosX < targetSystem.x) { cosmosX++; direction = (byte)DirectionCalculator.Direction.NE; currentAction = 5; }
                    else if (cosmosX > targetSystem.x) { cosmosX--; direction = (byte)DirectionCalculator.Direction.SW; currentAction = 5; }

                    if (cosmosZ < targetSystem.z) { cosmosZ++; direction = (byte)DirectionCalculator.Direction.SE; currentAction = 5; }
                    else if (cosmosZ > targetSystem.z) { cosmosZ--; direction = (byte)DirectionCalculator.Direction.NW; currentAction = 5; }

                    if (cosmosX == targetSystem.x && cosmosZ == targetSystem.z)
                    {
                        currentSystem = targetSystem;
                        Entity targetEntity = targetSystem.entities[currentOrder[1]];

                        if (systemX < targetEntity.x) { systemX++; direction = (byte)DirectionCalculator.Direction.NE; currentAction = 6; }
                        else if (systemX > targetEntity.x) { systemX--; direction = (byte)DirectionCalculator.Direction.SW; currentAction = 6; }

                        if (systemZ < targetEntity.z) { systemZ++; direction = (byte)DirectionCalculator.Direction.SE; currentAction = 6; }
                        else if (systemZ > targetEntity.z) { systemZ--; direction = (byte)DirectionCalculator.Direction.NW; currentAction = 6; }

                        // A particle is emitted only on calls where the system position changed
                        // since the last recorded move.
                        if (systemX != lastSystemX || systemZ != lastSystemZ)
                        {
                            // System-level trail particles appear only for the system in
                            // GameState.inSystem at zoom 400 or less; the entity-level ones below
                            // need zoom above 400, so for any zoom at most one of the two trails
                            // is emitted.
                            if (currentOrder[0] == GameState.inSystem && GameState.zoom <= 400)
                            {
                                ParticleUtil.EmitShipParticle(8, systemX, systemZ, random.Next(50), engineColour);
                            }

                            lastSystemX = systemX;
                            lastSystemZ = systemZ;
                        }

                        // The entity counts as reached inside an inclusive box of plus or minus 5
                        // on each axis. For an entity at (100,40), systemX 95 to 105 and systemZ
                        // 35 to 45 are accepted.
                        if (systemX >= targetEntity.x - 5 && systemX <= targetEntity.x + 5 && systemZ >= targetEntity.z - 5 && systemZ <= targetEntity.z + 5)
                        {
                            currentEntity = targetEntity;
                            int targetX = currentOrder[2];
                            int targetZ = currentOrder[3];

                            if (entityX < targetX) { entityX++; direction = (byte)DirectionCalculator.Direction.NE; currentAction = 7; }
                            else if (entityX > targetX) { entityX--; direction = (byte)DirectionCalculator.Direction.SW; currentAction = 7; }

                            if (entityZ < targetZ) { entityZ++; direction = (byte)DirectionCalculator.Direction.SE; currentAction = 7; }
                            else if (entityZ > targetZ) { entityZ--; direction = (byte)DirectionCalculator.Direction.NW; currentAction = 7; }

                            if (entityX != lastEntityX || entityZ != lastEntityZ)
                            {
                                if (currentOrder[0] == GameState.inSystem && currentOrder[1] == GameState.inEntity && GameState.zoom > 400)
                                {
                                    ParticleUtil.EmitShipParticle(8, entityX, entityZ, random.Next(50), engineColour);
                                }

                                lastEntityX = entityX;
                                lastEntityZ = entityZ;
                            }

                            // On the target tile, the order runs and the index advances in the
                            // same call. With a single order the index wraps back to that order,
                            // and because the ship stays on the tile, the order runs again on
                            // every later call. Faction 5 also calls StealCrayons afterwards.
                            if (entityX == targetX && entityZ == targetZ)
                            {
                                ExecuteCurrentOrder(targetEntity, targetX, targetZ);

                                if (faction == 5)
                                {
                                    StealCrayons(currentOrder[0], currentOrder[1]);
                                }

                                NextOrder();
                            }
                        }
                        else
                        {
                            currentEntity = null;
                        }
                    }
                    else
                    {
                        currentSystem = null;
                    }
                }
            }
            catch (Exception)
            {
                ProgramUtil.SetWarning(ProgramState.language.GetText("errorShipOrder", name));
            }
        }

        /// <summary>
        /// Dispatches on the order's fifth element. Action 1 loads cargo from the tile at (x, z), 2
        /// unloads it there, and 3 empties the hold without touching the entity. Action 0, or any
        /// other value, does nothing. Warnings appear only while warnings is on.
        /// </summary>
        private void ExecuteCurrentOrder(Entity entity, int x, int z)
        {
            switch (orders[orderIndex][4])
            {
                case 0: break;
                case 1:

                    byte targetGroundTile = entity.GetGround(x, z);
                    byte targetAirTile = entity.GetAir(x, z);

                    // A hold that already has cargo can only take more of the same air tile type.
                    if (cargoType != 0 && cargoType != targetAirTile)
                    {
                        if (warnings)
                        {
                            ProgramUtil.SetWarning(ProgramState.language.GetText("shipCargoPresent", name));
                        }

                        break;
                    }

                    // On ground tile 109, the whole connected group of matching air tiles is
                    // gathered by a flood fill rather than a single tile.
                    if (targetGroundTile == 109)
                    {
                        if (TileUtil.TileIsPassable(targetAirTile))
                        {
                            if (warnings)
                            {
                                ProgramUtil.SetWarning(ProgramState.language.GetText("shipNothingToBeam", name, entity.name));
                            }
                        }
                        else
                        {
                            // The flood-fill state and the shared count are reset first because
                            // SearchYardForResource accumulates into
                            // GameState.transientResourceCount; e.g. a hold of 2 plus a search
                            // counting 5 gives 7.
                            GameUtil.ResetFloodFill();
                            GameState.transientResourceCount = 0;
                            GameUtil.SearchYardForResource(entity, x, z, targetAirTile, entity.GetClearTile());
                            cargoType = targetAirTile;
                            cargoAmount += GameState.transientResourceCount;
                        }
                    }
                    else if (TileUtil.IsCargo(targetAirTile) && !(targetAirTile == 97 && targetGroundTile == 192))
                    {
                        // Elsewhere, a single cargo tile is picked up: the amount rises by one and
                        // the tile becomes the entity's clear tile. Air tile 97 on ground 192 is
                        // excluded.
                        cargoType = targetAirTile;
                        cargoAmount++;
                        entity.SetAirRaw(x, z, entity.GetClearTile());
                    }
                    else if (warnings)
                    {
                        ProgramUtil.SetWarning(ProgramState.language.GetText("shipNothingToBeam", name, entity.name));
                    }

                    break;
                case 2:

                    if (cargoType != 0 && cargoAmount > 0)
                    {
                        if (entity.GetGround(x, z) == 109)
                        {
                            if (TileUtil.TileIsPassable(entity.GetAirRaw(x, z)))
                            {
                                // Places one unit per pass until the hold is empty or no location
                                // is found. With 3 units and 2 free spots, 2 are placed, the third
                                // search fails and the loop stops with 1 unit left and its type
                                // kept.
                                while (cargoAmount > 0)
                                {
                                    GameUtil.ResetFloodFill();
                                    // The sentinel is reset before each search so that a search
                                    // which finds nothing leaves -1 behind and ends the loop.
                                    GameState.lastFilledX = -1;
                                    GameState.lastFilledZ = -1;
                                    GameUtil.FindLocationToPlace(entity, x, z, 109);

                                    if (GameState.lastFilledX == -1 || GameState.lastFilledZ == -1)
                                    {
                                        break;
                                    }

                                    entity.SetAir(GameState.lastFilledX, GameState.lastFilledZ, (byte)cargoType);
                                    cargoAmount--;
                                }

                                if (cargoAmount <= 0)
                                {
                                    cargoType = 0;
                                }
                            }
                            else if (warnings)
                            {
                                ProgramUtil.SetWarning(ProgramState.language.GetText("shipBlockedBeam", name, entity.name));
                            }
                        }
                        else if (cargoAmount == 1)
                        {
                            // Away from ground 109, only a lone unit can be unloaded, and only
                            // onto a passable air tile; placing an active tile type marks
                            // GameState.activeTilesDirty.
                            if (TileUtil.TileIsPassable(entity.GetAirRaw(x, z)))
                            {
                                entity.SetAir(x, z, (byte)cargoType);
								if (TileUtil.AirTileTypeIsActive((byte)cargoType)) { GameState.activeTilesDirty = true; }
                                cargoType = 0;
                                cargoAmount = 0;
                            }
                            else if (warnings)
                            {
                                ProgramUtil.SetWarning(ProgramState.language.GetText("shipBlockedBeam", name, entity.name));
                            }
                        }
                        else
                        {
                            if (warnings)
                            {
                                ProgramUtil.SetWarning(ProgramState.language.GetText("shipNoYard", name, entity.name));
                            }
                        }
                    }
                    else if (warnings)
                    {
                        ProgramUtil.SetWarning(ProgramState.language.GetText("shipNoCargo", name, entity.name));
                    }
                    break;
                case 3:

                    cargoType = 0;
                    cargoAmount = 0;
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Advances cyclically: with 3 orders the index goes 0, 1, 2, 0.
        /// </summary>
        private void NextOrder()
        {
            if (orderIndex < orders.Count - 1) { orderIndex++; }
            else { orderIndex = 0; }
        }

        /// <summary>
        /// Takes item 133 from GameState.inventory through InventoryUtil.Take, but only when the
        /// order's system and entity are GameState.inSystem and GameState.inEntity.
        /// </summary>
        private void StealCrayons(int systemIndex, int entityIndex)
        {
            if (systemIndex == GameState.inSystem && entityIndex == GameState.inEntity)
            {
                InventoryUtil.Take(GameState.inventory, (byte)133);
            }
        }
    }
}
