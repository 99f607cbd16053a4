/*
 * Draws the star-system view. It first sets the screen clear colour from the system's space colour
 * and places the camera, either on the entity the player is in or on the player's position. It
 * then turns every world position into a screen cell with (pos − cam) × scale + midScreen and
 * paints the layers back to front: stars, gravity particles, the centre body, ship order lines,
 * big bodies, ship particles, small entities, other ships and the player. DrawShipTargets must run
 * before DrawUi in the same frame, because it refreshes the ship count and the longest ship name
 * that size the ships list. The side panels appear only when the UI is on and zoom is exactly 100.
 */
namespace Game
{
    internal class SystemRenderer
    {
        /// <summary>
        /// The number of ships in the current system and the length of the longest ship name.
        /// DrawShipTargets recounts both on every Draw, and DrawUi and DrawShipsList read them
        /// later in the same frame.
        /// </summary>
        private int shipsInSystem;
        private int longestShipNameLength;

        /// <summary>
        /// scale converts world distance into screen cells; every layer uses the same scale and
        /// camera position, so they stay aligned.
        /// </summary>
        public void Draw(float scale)
        {
            System inSystem = GameUtil.GetCurrentSystem();

            // Space colours 0..3 map to clear colours 0, 1, 8 and 5; any other value falls back to
            // 0.
            switch (inSystem.spaceColour)
            {
                case 0: { ProgramState.wipeColour = 0; break; }
                case 1: { ProgramState.wipeColour = 1; break; }
                case 2: { ProgramState.wipeColour = 8; break; }
                case 3: { ProgramState.wipeColour = 5; break; }
                default: { ProgramState.wipeColour = 0; break; }
            }

            // Above zoom 100 the camera locks onto the entity the player is in; at or below it the
            // camera follows the player's system position.
            if (GameState.zoom > 100)
            {
                Entity entity = inSystem.entities[GameState.inEntity];
                GameState.systemCamPosX = entity.x;
                GameState.systemCamPosZ = entity.z;
            }
            else
            {
                GameState.systemCamPosX = GameState.systemPosX;
                GameState.systemCamPosZ = GameState.systemPosZ;
            }

            SpaceDrawUtil.DrawSystemStars(inSystem);

            DrawBackgroundParticles(scale);
            // The system centre sits at the world origin, so its cell is the negated camera
            // position scaled and offset. With camera X = 10, scale 2 and midScreenX = 40 it lands
            // at column 20.
            int x = (int)((0 - GameState.systemCamPosX) * scale + ProgramState.midScreenX);
            int y = (int)((0 - GameState.systemCamPosZ) * scale + ProgramState.midScreenY);
            SpaceDrawUtil.DrawCentre(inSystem.type, x, y, true, GameState.centreScale * scale);

            // Order matters because later draws cover earlier ones. Order lines go under the
            // bodies, and ships and the player come last so they stay visible. This call also
            // refreshes the ship counters that DrawUi reads.
            DrawShipTargets(inSystem, scale);
            DrawBigEntities(inSystem, scale);
            DrawParticles(scale);
            DrawSmallEntities(inSystem, scale);
            DrawShips(inSystem, scale);
            DrawPlayerShip(scale);
            // The panels are hidden while zoomed in or out, because they are drawn only at zoom
            // exactly 100.
            if (ProgramState.showUi && GameState.zoom == 100)
            {
                DrawUi(inSystem);
            }
        }

        /// <summary>
        /// Null slots and particles with no ticks left are skipped. The particle type indexes the
        /// air-tile colour and glyph tables.
        /// </summary>
        private void DrawBackgroundParticles(float scale)
        {
            foreach (GravityParticle gravityParticle in GameState.gravityParticles)
            {
                if (gravityParticle != null)
                {
                    if (gravityParticle.ticks > 0)
                    {
                        Graphics2D.DrawCharacter(Constant.AIR_FRONT_COLOURS[gravityParticle.type], Constant.AIR_CHARACTERS[gravityParticle.type], (int)((gravityParticle.x - GameState.systemCamPosX) * scale + ProgramState.midScreenX), (int)((gravityParticle.z - GameState.systemCamPosZ) * scale + ProgramState.midScreenY));
                    }
                }
            }
        }

        /// <summary>
        /// A second pass over the entities that runs after the ship particles. It skips the seven
        /// body types handled in DrawBigEntities and draws every other entity again as a single
        /// character with its flag and name.
        /// </summary>
        private void DrawSmallEntities(System inSystem, float scale)
        {
            Transmission transmission = GameUtil.GetCurrentTransmission();

            if (inSystem.entities.Length > 0)
            {
                for (int i = 0; i < inSystem.entities.Length; i++)
                {
                    Entity entity = inSystem.entities[i];
                    if (entity != null)
                    {
                        int cx = (int)((entity.x - GameState.systemCamPosX) * scale + ProgramState.midScreenX);
                        int cy = (int)((entity.z - GameState.systemCamPosZ) * scale + ProgramState.midScreenY);
                        // The line from the screen centre to the target is skipped when the target
                        // projects onto the centre cell, where it would have no length.
                        if (i == GameState.targetEntity && ProgramState.showUi)
                        {
                            if (cx != ProgramState.midScreenX || cy != ProgramState.midScreenY)
                            {
                                Graphics2D.DrawLine(Colour.darkGrey, (int)ProgramState.midScreenX, (int)ProgramState.midScreenY, cx, cy);
                            }
                        }

                        // True when the current transmission comes from this entity in the
                        // player's current system; the flag is passed on to the drawer.
                        bool isBeingTransmittedFrom = transmission != null && transmission.systemIndex == GameState.inSystem && transmission.entityIndex == i;
                        switch (entity.type)
                        {
                            case Constant.ENTITY_ROCK:
                            case Constant.ENTITY_MOON:
                            case Constant.ENTITY_PLANET:
                            case Constant.ENTITY_GAS_GIANT:
                            case Constant.ENTITY_GUTTELUS:
                            case Constant.ENTITY_DRENGELUS:
                            case Constant.ENTITY_COMET:
                                {
                                    break;
                                }

                            default:
                                {
                                    SpaceDrawUtil.DrawEntityAsCharacter(entity, cx, cy, isBeingTransmittedFrom);
                                    if (ProgramState.showUi)
                                    {
                                        if (entity.flag > 0)
                                        {
                                            // The flag diamond goes one row below the entity, and
                                            // the name starts one cell right and one row down.
                                            Graphics2D.DrawCharacter(Constant.FLAG_COLOURS[entity.flag], '♦', cx, cy + 1);
                                        }
                                        Graphics2D.DrawColouredText(entity.name, Colour.darkGrey, cx + 1, cy + 1);
                                    }
                                    break;
                                }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Besides drawing order lines, this method resets and recounts shipsInSystem and
        /// longestShipNameLength over every ship whose cosmos coordinates equal this system's. A
        /// line runs from the ship to the entity of its current order when that order targets the
        /// player's current system. Order element 0 is compared with the system index, and element
        /// 1 indexes system.entities.
        /// </summary>
        private void DrawShipTargets(System system, float scale)
        {
            this.shipsInSystem = 0;
            this.longestShipNameLength = 0;
            for (int shipIndex = 0; shipIndex < GameState.shipCount; shipIndex++)
            {
                Ship ship = GameState.ships[shipIndex];
                if (ship != null)
                {
                    if (ship.cosmosX == system.x && ship.cosmosZ == system.z)
                    {
                        // The Count check keeps an empty order list from being indexed.
                        if (ship.orders.Count > 0 && ship.orders[ship.orderIndex][0] == GameState.inSystem)
                        {
                            int[] currentOrders = ship.orders[ship.orderIndex];
                            Entity entity = system.entities[currentOrders[1]];
                            int shipCx = (int)((ship.systemX - GameState.systemCamPosX) * scale + ProgramState.midScreenX);
                            int shipCy = (int)((ship.systemZ - GameState.systemCamPosZ) * scale + ProgramState.midScreenY);
                            int entityCx = (int)((entity.x - GameState.systemCamPosX) * scale + ProgramState.midScreenX);
                            int entityCy = (int)((entity.z - GameState.systemCamPosZ) * scale + ProgramState.midScreenY);
                            Graphics2D.DrawLine(Colour.darkCyan, shipCx, shipCy, entityCx, entityCy);
                        }
                        // A ship is counted and measured whether or not it has an order line, so
                        // the ships list sizing covers every ship in the system.
                        if (ship.name.Length > this.longestShipNameLength)
                        {
                            this.longestShipNameLength = ship.name.Length;
                        }
                        this.shipsInSystem += 1;
                    }
                }
            }
        }

        /// <summary>
        /// Draws each entity with the drawer for its type. When the UI is shown it also adds the
        /// target line, the flag diamond and the name. Gas giant names are white, rock names sit
        /// two cells out instead of one, and GUTTELUS and DRENGELUS get only the flag, with no
        /// name.
        /// </summary>
        private void DrawBigEntities(System inSystem, float scale)
        {
            Transmission transmission = GameUtil.GetCurrentTransmission();

            // This is the same atmosphere rule as the interior background: open space, nebulae and
            // wormholes pass false.
            bool hasAtmosphere = inSystem.type != Constant.SYSTEM_OPEN 
                && inSystem.type != Constant.SYSTEM_NEBULA 
                && inSystem.type != Constant.SYSTEM_WORMHOLE;
            if (inSystem.entities.Length > 0)
            {
                for (int i = 0; i < inSystem.entities.Length; i++)
                {
                    Entity entity = inSystem.entities[i];
                    if (entity != null)
                    {
                        int cx = (int)((entity.x - GameState.systemCamPosX) * scale + ProgramState.midScreenX);
                        int cy = (int)((entity.z - GameState.systemCamPosZ) * scale + ProgramState.midScreenY);
                        if (i == GameState.targetEntity && ProgramState.showUi)
                        {
                            if (cx != ProgramState.midScreenX || cy != ProgramState.midScreenY)
                            {
                                Graphics2D.DrawLine(Colour.darkGrey, (int)ProgramState.midScreenX, (int)ProgramState.midScreenY, cx, cy);
                            }
                        }

                        bool isBeingTransmittedFrom = transmission != null && transmission.systemIndex == GameState.inSystem && transmission.entityIndex == i;
                        switch (entity.type)
                        {
                            case Constant.ENTITY_ROCK:
                                {
                                    // Rocks and gas giants also receive the entity index i, along
                                    // with the scale.
                                    SpaceDrawUtil.DrawRocks(entity, cx, cy, isBeingTransmittedFrom, i, scale);
                                    if (ProgramState.showUi)
                                    {
                                        if (entity.flag > 0)
                                        {
                                            Graphics2D.DrawCharacter(Constant.FLAG_COLOURS[entity.flag], '♦', cx, cy + 1);
                                        }

                                        Graphics2D.DrawColouredText(entity.name, Colour.darkGrey, cx + 2, cy + 2);
                                    }
                                    break;
                                }

                            case Constant.ENTITY_MOON:
                                {
                                    SpaceDrawUtil.DrawMoon(entity, cx, cy, isBeingTransmittedFrom, hasAtmosphere, true, scale);
                                    if (ProgramState.showUi)
                                    {
                                        if (entity.flag > 0)
                                        {
                                            Graphics2D.DrawCharacter(Constant.FLAG_COLOURS[entity.flag], '♦', cx, cy + 1);
                                        }

                                        Graphics2D.DrawColouredText(entity.name, Colour.darkGrey, cx + 1, cy + 1);
                                    }
                                    break;
                                }

                            case Constant.ENTITY_PLANET:
                                {
                                    SpaceDrawUtil.DrawPlanet(entity, cx, cy, isBeingTransmittedFrom, hasAtmosphere, true, scale);
                                    if (ProgramState.showUi)
                                    {
                                        if (entity.flag > 0)
                                        {
                                            Graphics2D.DrawCharacter(Constant.FLAG_COLOURS[entity.flag], '♦', cx, cy + 1);
                                        }

                                        Graphics2D.DrawColouredText(entity.name, Colour.darkGrey, cx + 1, cy + 1);
                                    }
                                    break;
                                }

                            case Constant.ENTITY_GAS_GIANT:
                                {
                                    SpaceDrawUtil.DrawGasGiant(entity, cx, cy, isBeingTransmittedFrom, hasAtmosphere, true, i, scale);
                                    if (ProgramState.showUi)
                                    {
                                        if (entity.flag > 0)
                                        {
                                            Graphics2D.DrawCharacter(Constant.FLAG_COLOURS[entity.flag], '♦', cx, cy + 1);
                                        }

                                        Graphics2D.DrawColouredText(entity.name, Colour.white, cx + 1, cy + 1);
                                    }
                                    break;
                                }

                            case Constant.ENTITY_GUTTELUS:
                                {
                                    SpaceDrawUtil.DrawGuttelus(entity, cx, cy, isBeingTransmittedFrom, hasAtmosphere);
                                    if (ProgramState.showUi)
                                    {
                                        if (entity.flag > 0)
                                        {
                                            Graphics2D.DrawCharacter(Constant.FLAG_COLOURS[entity.flag], '♦', cx, cy + 1);
                                        }
                                    }
                                    break;
                                }

                            case Constant.ENTITY_DRENGELUS:
                                {
                                    SpaceDrawUtil.DrawDrengelus(entity, cx, cy, isBeingTransmittedFrom, hasAtmosphere);
                                    if (ProgramState.showUi)
                                    {
                                        if (entity.flag > 0)
                                        {
                                            Graphics2D.DrawCharacter(Constant.FLAG_COLOURS[entity.flag], '♦', cx, cy + 1);
                                        }                                        
                                    }
                                    break;
                                }

                            case Constant.ENTITY_COMET:
                                {
                                    SpaceDrawUtil.DrawComet(entity, cx, cy, isBeingTransmittedFrom, hasAtmosphere, true, scale);
                                    if (ProgramState.showUi)
                                    {
                                        if (entity.flag > 0)
                                        {
                                            Graphics2D.DrawCharacter(Constant.FLAG_COLOURS[entity.flag], '♦', cx, cy + 1);
                                        }
                                        Graphics2D.DrawColouredText(entity.name, Colour.darkGrey, cx + 1, cy + 1);
                                    }
                                    break;
                                }

                            // Types not listed above are drawn as a single character here;
                            // DrawSmallEntities draws them again later in the frame.
                            default:
                                {
                                    SpaceDrawUtil.DrawEntityAsCharacter(entity, cx, cy, isBeingTransmittedFrom);
                                    if (ProgramState.showUi)
                                    {
                                        if (entity.flag > 0)
                                        {
                                            Graphics2D.DrawCharacter(Constant.FLAG_COLOURS[entity.flag], '♦', cx, cy + 1);
                                        }
                                        Graphics2D.DrawColouredText(entity.name, Colour.darkGrey, cx + 1, cy + 1);
                                    }
                                    break;
                                }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// A particle whose dir is 8 switches to its low colour for its last three ticks (ticks
        /// 1..3). Every particle is drawn as a filled square.
        /// </summary>
        private void DrawParticles(float scale)
        {
            foreach (ShipParticle shipParticle in GameState.shipParticles)
            {
                if (shipParticle != null)
                {
                    if (shipParticle.ticks > 0)
                    {
                        Graphics2D.DrawCharacter(((shipParticle.dir == 8 && shipParticle.ticks < 4) ? shipParticle.lowColour : shipParticle.colour), '■', (int)((shipParticle.x - GameState.systemCamPosX) * scale + ProgramState.midScreenX), (int)((shipParticle.z - GameState.systemCamPosZ) * scale + ProgramState.midScreenY));
                    }
                }
            }
        }

        /// <summary>
        /// Ships are matched to the system by cosmos coordinates. Each one is drawn as an eight-way
        /// arrow in its faction colour with its name below-right. A cargo line goes one row lower
        /// when the ship carries a positive amount of a cargo type other than ENTITY_NOTHING.
        /// </summary>
        private void DrawShips(System system, float scale)
        {
            for (int shipIndex = 0; shipIndex < GameState.shipCount; shipIndex++)
            {
                Ship ship = GameState.ships[shipIndex];
                if (ship != null)
                {
                    if (ship.cosmosX == system.x && ship.cosmosZ == system.z)
                    {
                        int scx = (int)((ship.systemX - GameState.systemCamPosX) * scale + ProgramState.midScreenX);
                        int scy = (int)((ship.systemZ - GameState.systemCamPosZ) * scale + ProgramState.midScreenY);
                        Graphics2D.DrawCharacter(GameUtil.GetFactionColour(ship.faction), Graphics2D.GetArrow8(ship.direction), scx, scy);
                        Graphics2D.DrawColouredText(ship.name, Colour.darkGrey, scx + 1, scy + 1);
                        if (ship.cargoType != Constant.ENTITY_NOTHING && ship.cargoAmount > 0)
                        {
                            // The cargo type is cast to a byte to pick the air tile, with black
                            // colours passed for both arguments.
                            TileDrawUtil.DrawNormalAirTile((byte)ship.cargoType, scx + 1, scy + 2, Colour.black, Colour.black, false);
                            Graphics2D.DrawColouredText("x" +ship.cargoAmount, Colour.darkGrey, scx + 2, scy + 2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The player uses a twelve-way arrow. With shields up, its background alternates between
        /// colours 1 and 9 as ProgramState.flash toggles.
        /// </summary>
        private void DrawPlayerShip(float scale)
        {
            int pscx = (int)((GameState.systemPosX - GameState.systemCamPosX) * scale + ProgramState.midScreenX);
            int pscy = (int)((GameState.systemPosZ - GameState.systemCamPosZ) * scale + ProgramState.midScreenY);
            if (GameState.shields)
            {
                Graphics2D.DrawCharacter(Colour.white, (ProgramState.flash ? (short)1 : (short)9), Graphics2D.GetArrow12(GameState.shipDirection), pscx, pscy);
            }
            else
            {
                Graphics2D.DrawCharacter(Colour.white, Graphics2D.GetArrow12(GameState.shipDirection), pscx, pscy);
            }
        }

        /// <summary>
        /// Both side panels hug the right edge, with their left x at screenWidth − 7 − the widest
        /// name. The entity panel's width also covers the "select" label. The ships list starts at
        /// row Length + 8, just below the entity panel, which spans rows 1 to 1 + Length + 6. With
        /// 4 entities the panel ends at row 11 and the list starts at row 12.
        /// </summary>
        private void DrawUi(System system)
        {
            this.DrawSystemName(system, 0, 0);
            if (system.entities.Length > 0)
            {
                int maxNameLength = ProgramState.language.GetText("select").Length;
                foreach (Entity entity in system.entities)
                {
                    if (entity != null)
                    {
                        if (entity.name.Length > maxNameLength)
                        {
                            maxNameLength = entity.name.Length;
                        }
                    }
                }
                this.DrawEntityList(system, ProgramState.screenWidth - 7 - maxNameLength, 1);
                if (this.shipsInSystem > 0)
                {
                    this.DrawShipsList(system, ProgramState.screenWidth - 7 - this.longestShipNameLength, system.entities.Length + 8);
                }
                // A targetEntity of -1 means no target, so the rating box is drawn only when a
                // target is chosen.
                if (GameState.targetEntity > -1)
                {
                    this.DrawEntityRating(system.entities[GameState.targetEntity], 0, 2);
                }
            }
            else if (this.shipsInSystem > 0)
            {
                // When the system has no entities, the ships list moves up to row 1.
                this.DrawShipsList(system, ProgramState.screenWidth - 7 - this.longestShipNameLength, 1);
            }
            // The context menu is drawn in both branches whenever the panels are shown.
            SdarsDrawUtil.DrawMenu(Sdars.SYSTEM_CONTEXT_MENU, 0, ProgramState.screenHeight, false, false, false);
        }

        /// <summary>
        /// The flag diamond takes column x and pushes the name one column right. The label key
        /// depends on the system type, and the system name is passed in as its argument.
        /// </summary>
        private void DrawSystemName(System system, int x, int y)
        {
            if (system.flag > 0)
            {
                Graphics2D.DrawCharacter(Constant.FLAG_COLOURS[system.flag], ProgramState.wipeColour, '♦', x, y);
            }
            switch (system.type)
            {
                case Constant.SYSTEM_NEBULA: { Graphics2D.DrawText(ProgramState.language.GetText("nebula", system.name), (system.flag > 0 ? x + 1 : x), y); break; }
                case Constant.SYSTEM_WORMHOLE: { Graphics2D.DrawText(ProgramState.language.GetText("wormhole", system.name), (system.flag > 0 ? x + 1 : x), y); break; }
                default: { Graphics2D.DrawText(ProgramState.language.GetText("system", system.name), (system.flag > 0 ? x + 1 : x), y); break; }
            }
        }

        /// <summary>
        /// Row layout: the title is at y+1 and a rule at y+2. Each entity slot i gets row y+3+i, so
        /// null slots leave a blank row. A second rule is at y+Length+3 and the select hint at
        /// y+Length+4. Names are right-aligned at screenWidth−4, with the type glyph and flag
        /// placed just left of the name.
        /// </summary>
        private void DrawEntityList(System system, int x, int y)
        {
            Graphics2D.DrawRoundedBox(ProgramState.neutralInterfaceColour, x, y, ProgramState.screenWidth - 1, y + system.entities.Length + 6);
            Graphics2D.DrawText(ProgramState.language.GetText("entitiesMenu"), x + 1, y + 1);
            Graphics2D.DrawLine(Colour.white, x + 1, y + 2, ProgramState.screenWidth - 2, y + 2);
            for (int i = 0; i < system.entities.Length; i++)
            {
                Entity t = system.entities[i];
                if (t != null)
                {
                    bool isPirate = GameUtil.IsEntityPiratePort(system, t);
                    // An entity type missing from the table leaves chr at its default value, '\0'.
                    Constant.ENTITY_CHARACTERS.TryGetValue((short)t.type, out char chr);

                    Transmission transmission = GameUtil.GetCurrentTransmission();
                    // While the flash is on, the entity sending the current transmission is
                    // bracketed by arrows. They use colour 1 unless the panel colour is 1, in
                    // which case they use dark cyan.
                    if (ProgramState.flash && transmission != null && transmission.systemIndex == GameState.inSystem && transmission.entityIndex == i)
                    {
                        Graphics2D.DrawCharacter(((short)ProgramState.neutralInterfaceColour == 1 ? Colour.darkCyan : (short)1), '►', ProgramState.screenWidth - 5 - t.name.Length - 2, y + 3 + i);
                        Graphics2D.DrawCharacter(((short)ProgramState.neutralInterfaceColour == 1 ? Colour.darkCyan : (short)1), '◄', ProgramState.screenWidth - 2, y + 3 + i);
                    }

                    // Pirate ports alternate their glyph between dark cyan and white as tileFrame
                    // changes.
                    Graphics2D.DrawCharacter((isPirate && GameState.tileFrame == 0 ? Colour.darkCyan : Colour.white), chr, ProgramState.screenWidth - 4 - t.name.Length - 1, y + 3 + i);
                    if (t.flag > 0)
                    {
                        Graphics2D.DrawCharacter(Constant.FLAG_COLOURS[t.flag], '♦', ProgramState.screenWidth - 4 - t.name.Length, y + 3 + i);
                    }
                    // Visited entities draw their name in the inverse of the panel colour;
                    // unvisited names are white.
                    Graphics2D.DrawColouredRightText(t.name, (t.visited ? Colour.Invert(ProgramState.neutralInterfaceColour) : Colour.white), ProgramState.screenWidth - 4, y + 3 + i);

                    // The targeted entity's row gets arrows at both ends of the panel.
                    if (GameState.targetEntity == i)
                    {
                        Graphics2D.DrawCharacter(Colour.darkCyan, '→', x + 1, y + 3 + i);
                        Graphics2D.DrawCharacter(Colour.darkCyan, '←', ProgramState.screenWidth - 3, y + 3 + i);
                    }
                }
            }
            Graphics2D.DrawLine(Colour.white, x + 1, y + system.entities.Length + 3, ProgramState.screenWidth - 2, y + system.entities.Length + 3);
            Graphics2D.DrawText(ProgramState.language.GetText("select"), x + 1, y + system.entities.Length + 4);
        }

        /// <summary>
        /// Uses the same cosmos-coordinate filter as DrawShipTargets, so lineY ends at
        /// shipsInSystem and the rows fit inside a box of height shipsInSystem + 4. The two filters
        /// must stay the same.
        /// </summary>
        private void DrawShipsList(System system, int x, int y)
        {
            Graphics2D.DrawRoundedBox(ProgramState.neutralInterfaceColour, x, y, ProgramState.screenWidth- 1, y + this.shipsInSystem + 4);
            Graphics2D.DrawText(ProgramState.language.GetText("shipsMenu"), x + 1, y + 1);
            Graphics2D.DrawLine(Colour.white, x + 1, y + 2, ProgramState.screenWidth - 2, y + 2);
            int lineY = 0;
            for (int shipIndex = 0; shipIndex < GameState.shipCount; shipIndex++)
            {
                Ship ship = GameState.ships[shipIndex];
                if (ship != null)
                {
                    if (ship.cosmosX == system.x && ship.cosmosZ == system.z)
                    {
                        Graphics2D.DrawRightText(ship.name, ProgramState.screenWidth - 4, y + 3 + lineY);
                        Graphics2D.DrawCharacter(GameUtil.GetFactionColour(ship.faction), '▲', ProgramState.screenWidth - 4 - ship.name.Length - 1, y + 3 + lineY);
                        lineY++;
                    }
                }
            }
        }

        /// <summary>
        /// Nothing is drawn for a null target, or when all three ratings are 0 or below. Each bar
        /// draws one square per started 10 points: a rating of 25 loops at 0, 10 and 20 and fills
        /// columns x+13..x+15.
        /// </summary>
        private void DrawEntityRating(Entity targetEntity, int x, int y)
        {
            if (targetEntity != null)
            {
                if (targetEntity.ratingScience > 0 || targetEntity.ratingTourism > 0 || targetEntity.ratingProduction > 0)
                {
                    Graphics2D.DrawRoundedBox(ProgramState.neutralInterfaceColour, x, y, x + 40, y + 8);
                    if (targetEntity.flag > 0)
                    {
                        Graphics2D.DrawCharacter(Constant.FLAG_COLOURS[targetEntity.flag], '♦', x, y + 1);
                    }
                    Graphics2D.DrawText(targetEntity.name, 1, 3);

                    Graphics2D.DrawRightText(ProgramState.language.GetText("science"), x + 11, y + 3);
                    Graphics2D.DrawRightText(ProgramState.language.GetText("tourism"), x + 11, y + 4);
                    Graphics2D.DrawRightText(ProgramState.language.GetText("production"), x + 11, y + 5);

                    // The black inner box spans columns x+13..x+39, and the three bars start at
                    // its left edge on rows y+3, y+4 and y+5.
                    Graphics2D.DrawRoundedBox(Colour.black, x + 13, y + 2, x + 39, y + 7);
                    for (short div = 0; div < targetEntity.ratingScience; div += 10)
                    {
                        Graphics2D.DrawCharacter(GameUtil.GetFactionColour(Constant.SCIENCE), Colour.black, '■', x + 13 + div / 10, y + 3);
                    }
                    for (short div = 0; div < targetEntity.ratingTourism; div += 10)
                    {
                        Graphics2D.DrawCharacter(GameUtil.GetFactionColour(Constant.TOURISM), Colour.black, '■', x + 13 + div / 10, y + 4);
                    }
                    for (short div = 0; div < targetEntity.ratingProduction; div += 10)
                    {
                        Graphics2D.DrawCharacter(GameUtil.GetFactionColour(Constant.PRODUCTION), Colour.black, '■', x + 13 + div / 10, y + 5);
                    }
                }
            }
        }
    }
}
