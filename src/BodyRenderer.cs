/*
 * Renders the body view of the current entity each frame: the space background, two cloud layers,
 * the tiled surface, particles, signs, ships, the player marker and, when enabled, the on-screen
 * interface. Draw is the only public method; it sets the per-frame cloud colours and the wipe
 * colour, then calls the private drawing methods in a fixed back-to-front order so later layers
 * draw over earlier ones. Entity types 1, 4 and 7 are drawn as one centred grid, while types 2, 3
 * and 12 show one of two sides chosen by GameState.flipSide, lit by a sun band computed from the
 * entity angle. Nearly all state is read from GameState and ProgramState; the instance keeps only
 * the cloud colours, a timestamp that throttles GameState.gasGiantAngle, and a random source.
 */
using System;

namespace Game
{
    class BodyRenderer
    {
        /// <summary>
        /// The four cloud colours are written by Draw at the start of each frame for entity types
        /// 1, 2, 3, 4, 7 and 12 and are read only by DrawCloud, which picks lit or dim per tile and
        /// front or rear per layer. For any other type Draw leaves them unchanged, so clouds keep
        /// the previous frame's colours.
        /// </summary>
        private short litFrontCloudColour;
        private short litRearCloudColour;
        private short dimFrontCloudColour;
        private short dimRearCloudColour;
        /// <summary>
        /// Millisecond timestamp of the last step of GameState.gasGiantAngle. Because it starts at
        /// 0, the first type-4 frame steps the angle at once; after that it steps at most once per
        /// 200 ms, independent of frame rate.
        /// </summary>
        private long lastGasGiantUpdate;
        /// <summary>
        /// One generator shared by the lightning lines in DrawBody and the beam colour coin flips
        /// in both extra layer passes.
        /// </summary>
        private readonly Random random;
        
        public BodyRenderer()
        {
            random = new Random();
        }

        /// <summary>
        /// Draws one full frame of the body view. The call order below is the layering: background,
        /// rear clouds, body tiles, reflection marker, particles, front clouds, flip arrows, signs,
        /// ships and player, then the UI; moving a call changes what covers what. The cloud colour
        /// fields must be set before the first DrawClouds call, which is why the type switch comes
        /// first.
        /// </summary>
        public void Draw(float scale)
        {
            System system = GameUtil.GetCurrentSystem();
            Entity entity = GameUtil.GetCurrentEntity();
            bool systemLit = GameUtil.IsSystemLit(system);
            
            // Only sets ProgramState.wipeColour; the energy funnel preview later reads it as the
            // second colour of the ring and arrows, so it is refreshed here before DrawUi runs.
            SetSystemSpaceColour(system.spaceColour);

            switch (entity.type)
            {
                case 1:
                case 2:
                case 3:
                case 7:
                case 12:
                    // With an atmosphere the rear colours become 11 lit and 1 dim instead of 7 and
                    // 8, and the front dim colour 8 instead of 7; the front lit colour is 15
                    // either way.
                    if (entity.HasAtmosphere())
                    {
                        litFrontCloudColour = 15;
                        litRearCloudColour = 11;
                        dimFrontCloudColour = 8;
                        dimRearCloudColour = 1;
                    }
                    else
                    {
                        litFrontCloudColour = 15;
                        litRearCloudColour = 7;
                        dimFrontCloudColour = 7;
                        dimRearCloudColour = 8;
                    }
                    break;
                case 4:
                {
                    // Type 4 derives its front cloud colours from the subtype colour: lit is
                    // Colour.Brighten of it and dim is the colour itself, while the rear stays 7
                    // lit and 8 dim.
                    short colour = SpaceDrawUtil.GetGasGiantColour(entity.subType);
                    litFrontCloudColour = Colour.Brighten(colour);
                    litRearCloudColour = 7;
                    dimFrontCloudColour = colour;
                    dimRearCloudColour = 8;
                    break;
                }
                default:
                    // Any other type gets a centred localised "invalid" label; the cloud fields
                    // keep their previous values and the rest of the frame still draws.
                    Graphics2D.DrawText(ProgramState.language.GetText("invalid"), ProgramState.midScreenX, ProgramState.midScreenY);
                    break;
            }
            
            SpaceDrawUtil.DrawBackground(system, entity, systemLit);
            // Rear layer: with front false, DrawClouds mirrors cloud x about the centre and, on
            // types 2, 3 and 12, reads the side opposite the one the front layer reads. It is
            // drawn before the body so the surface covers it.
            DrawClouds(entity, systemLit, false);
            DrawBody(entity, systemLit);
            
            // The reflection marker is the ship's four-way arrow in shadow style. X subtracts the
            // full editable width and Z half the depth before the camera offset, the same origin
            // DrawBody uses for column 0 of types 2, 3 and 12.
            if (GameState.transientReflectionTile == 1)
            {
                Graphics2D.DrawShadowCharacter(
                    Graphics2D.GetArrow4(GameState.shipDirection), 
                    GameState.transientReflectionX - entity.GetEditableWidth() - GameState.bodyCamPosX + ProgramState.midScreenX, 
                    GameState.transientReflectionZ - entity.GetEditableDepth() / 2 - GameState.bodyCamPosZ + ProgramState.midScreenY);
            }
            
            DrawParticles(entity);
            // The front layer comes after the particles, so cloud tiles on the near side are drawn
            // over them.
            DrawClouds(entity, systemLit, true);
            DrawFlippers(entity);
            // The player position handed on is GameState.bodyPos relative to the camera and the
            // screen centre; DrawEntities uses it for the ship, the edge crosshair marks, the
            // catchment highlight and the sign bubble.
            DrawEntities(system, entity, GameState.bodyPosX - GameState.bodyCamPosX + ProgramState.midScreenX, GameState.bodyPosZ - GameState.bodyCamPosZ + ProgramState.midScreenY);

            // The UI appears only when showUi is on and zoom is exactly 500; at any other zoom
            // only the scene is drawn.
            if (ProgramState.showUi && GameState.zoom == 500)
            {
                DrawUi(system, entity);
            }
        }

        /// <summary>
        /// Maps the system's space colour code to the screen wipe colour: 1 gives 1, 2 gives 8, 3
        /// gives 5, and 0 or any other value gives 0. Other methods only see the result through
        /// ProgramState.wipeColour.
        /// </summary>
        private void SetSystemSpaceColour(byte spaceColour)
        {
            switch (spaceColour)
            {
                case 1:
                    ProgramState.wipeColour = 1;
                    break;
                case 2:
                    ProgramState.wipeColour = 8;
                    break;
                case 3:
                    ProgramState.wipeColour = 5;
                    break;
                case 0:
                default:
                    ProgramState.wipeColour = 0;
                    break;
            }
        }

        /// <summary>
        /// Draws the entity's tiles in one of two layouts. Types 1, 4 and 7 use a grid centred on
        /// the screen; types 2, 3 and 12 draw editable-width columns of one side chosen by
        /// flipSide, with each row's lighting test shifted by a squash term so the lit edge curves.
        /// Both layouts finish with an overlay pass drawn over the base tiles.
        /// </summary>
        private void DrawBody(Entity entity, bool systemLit)
        {
            int width = entity.GetEditableWidth();
            int depth = entity.GetEditableDepth();
            int halfWidth = width / 2;
            int halfDepth = depth / 2;
            // fullSquash sets how strongly rows bend: with depth 32, halfDepth is 16 and
            // fullSquash 12, so on the top row the squared distance 256 divided by 12 gives about
            // 21 columns of shift at the left and right edges.
            int fullSquash = (int)(halfDepth * 0.75f);

            // The angle is split into quarters: below 90 gives 3, 90 to 179 gives 2, 180 to 269
            // gives 1, and 270 or more gives 0. A negative angle lands in the first branch.
            // DrawClouds repeats the same mapping.
            byte lightFrom;
            if (entity.angle < 90)
            {
                lightFrom = 3;
            }
            else if (entity.angle >= 90 && entity.angle < 180)
            {
                lightFrom = 2;
            }
            else if (entity.angle >= 180 && entity.angle < 270)
            {
                lightFrom = 1;
            }
            else
            {
                lightFrom = 0;
            }
            
            switch (entity.type)
            {
                case 1:
                case 4:
                case 7:
                {
                    // The flat grid is centred: with width 64, midScreenX + 32 - 64 puts column 0
                    // thirty-two cells left of the screen centre before the camera offset.
                    int drawX = ProgramState.midScreenX + halfWidth - width - GameState.bodyCamPosX;
                    int drawY = ProgramState.midScreenY - halfDepth - GameState.bodyCamPosZ;
                    
                    if (entity.type == 4)
                    {
                        short gasGiantColour = SpaceDrawUtil.GetGasGiantColour(entity.subType);
                        // Type 4 first draws its rotating backdrop centred on the grid with the
                        // size 128; the sixth argument is 0.1 times GameState.inSystem % 10, so
                        // system 23 gives 0.3.
                        SpaceDrawUtil.DrawGasGiantBackground(Colour.Brighten(gasGiantColour), gasGiantColour, drawX + halfWidth, drawY + halfDepth, 128, 0.1f * (GameState.inSystem % 10), GameState.gasGiantAngle);
                        long currentTime = ProgramUtil.GetMillis();
                        // The angle steps by one, wrapped by ProgramUtil.WrapValue, only once 200
                        // ms have passed since the last step, so its speed does not follow the
                        // frame rate.
                        if (currentTime >= lastGasGiantUpdate + 200L)
                        {
                            GameState.gasGiantAngle = ProgramUtil.WrapValue(++GameState.gasGiantAngle);
                            lastGasGiantUpdate = currentTime;
                        }
                    }
                    
                    for (int x = 0; x < width; x++)
                    {
                        for (int z = 0; z < depth; z++)
                        {
                            bool lit;

                            // Flat lighting looks one column towards or away from the light: each
                            // case compares a neighbour's ground with 0 and settles the edge
                            // column first, so x - 1 and x + 1 stay inside the grid. For example
                            // with lightFrom 2, column 0 is lit and any other column is lit only
                            // when its left neighbour has ground 0.
                            switch (lightFrom)
                            {
                                case 0:
                                    lit = x != 0 && entity.GetGroundRaw(x - 1, z) != 0;
                                    break;
                                case 1:
                                    lit = x == width - 1 || entity.GetGroundRaw(x + 1, z) == 0;
                                    break;
                                case 2:
                                    lit = x == 0 || entity.GetGroundRaw(x - 1, z) == 0;
                                    break;
                                case 3:
                                    lit = x != width - 1 && entity.GetGroundRaw(x + 1, z) != 0;
                                    break;
                                default:
                                    lit = false;
                                    break;
                            }
                            
                            // Sky values of 197 or more count as cover: such a tile is drawn unlit
                            // even in a lit system, and on type 4 it is where lightning can
                            // appear.
                            bool hasSkyTile = entity.GetSkyRaw(x, z) >= 197;
                            byte groundRaw = entity.GetGroundRaw(x, z);

                            // The lit flag needs three things at once: a lit system, a passing
                            // neighbour test and no covering sky tile. Flat bodies pass x again as
                            // the full column because they read from one side only.
                            TileDrawUtil.DrawAirOnGround(entity, entity.GetAirRaw(x, z), groundRaw, drawX, drawY, x, z, x, systemLit && lit && !hasSkyTile, SpaceDrawUtil.GetGeneralSoilColour(entity.subType));

                            if (entity.type == 4)
                            {
                                // Each covered tile with non-zero ground has a 1 in 1024 chance
                                // per frame of a line from its cloud position, the offset from the
                                // centre scaled by 1.2 as DrawClouds does for front tiles 197 and
                                // 198, down to the tile itself. The colour alternates between 11
                                // and 15 with ProgramState.flash.
                                if (hasSkyTile && random.Next(1024) == 0 && groundRaw != 0)
                                {
                                    float xWaveDelta = x - halfWidth;
                                    float zWaveDelta = z - halfDepth;
                                    Graphics2D.DrawLine(ProgramState.flash ? (short) 11 : (short) 15, (int) (drawX + halfWidth + xWaveDelta * 1.2f), (int) (drawY + halfDepth + zWaveDelta * 1.2f), drawX + x, drawY + z, (byte) 2);
                                }
                            }
                        }
                    }

                    // Special air tiles are drawn after every base tile so the base pass cannot
                    // cover them; 8 is passed as their ground colour.
                    DrawExtraFlatLayer(entity, width, depth, drawX, drawY, 8);
                    break;
                }
                case 2:
                case 3:
                case 12:
                {
                    // Sphere sides start a full editable width left of centre rather than half, so
                    // column 0 sits at midScreenX - width - bodyCamPosX.
                    int drawX = ProgramState.midScreenX - width - GameState.bodyCamPosX;
                    int drawY = ProgramState.midScreenY - halfDepth - GameState.bodyCamPosZ;
                    // max is GetWidth, the column count the sun band is measured against. sunMin
                    // and sunMax lie half a turn apart: with angle 90 and max 128, sunMin is 96
                    // and sunMax 160, so shifted columns 97 to 159 are lit, plus those above 224
                    // or below 32 from the two wraparound clauses of the lit test.
                    int max = entity.GetWidth();
                    int sunMin = (int) ((360 - entity.angle) / 360f * max);
                    int sunMax = (int) ((360 - entity.angle + 180) / 360f * max);
                    short colour;

                    // The three sphere types differ in where the soil colour comes from and in the
                    // atmosphere halo's offsets and sizes; their tile loops compute the same
                    // squash, side and lighting.
                    if (entity.type == 3)
                    {
                        colour = SpaceDrawUtil.GetPlanetSoilColour(entity.subType);
                        
                        if (entity.HasAtmosphere())
                        {
                            // The halo is drawn before the tiles so the surface is drawn over it;
                            // type 3 uses offsets 64 and 32 with 62 and 68, larger than the 32/16
                            // and 16/8 sets used by types 2 and 12.
                            SpaceDrawUtil.DrawAtmosphere(9, drawX + 64, drawY + 32, 62, 68);
                        }
                        
                        for (int z = 0; z < depth; z++)
                        {
                            float zDelta = Math.Abs(z - halfDepth);
                            float squashedZ = zDelta * zDelta;

                            for (int x = 0; x < width; x++)
                            {
                                float xDelta = x - halfWidth;
                                // squashedX shifts the column used for the lighting test, more
                                // towards the top and bottom rows and towards the side edges, in
                                // opposite directions on the left and right halves. On the centre
                                // row it is 0; with depth 32 and width 64 the top-left tile gets
                                // about -21 and the top-right about +20.
                                int squashedX = (int) (squashedZ / fullSquash * (xDelta / halfWidth));
                                // fullX picks the side: with flipSide the tiles come from columns
                                // width to 2 times width minus 1, otherwise from 0 to width - 1,
                                // while the screen position stays x so either side fills the same
                                // area.
                                int fullX = x + (GameState.flipSide ? width : 0);

                                // Lit when the shifted column lies strictly inside the sun band,
                                // above max + sunMin, or below sunMax - max; the last two cover a
                                // band that wraps past either end. With angle 0 and max 128,
                                // sunMin 128 and sunMax 192 light columns 129 to 191, those above
                                // 256 and those below 64.
                                bool lit = fullX + squashedX > sunMin && fullX + squashedX < sunMax || fullX + squashedX > max + sunMin || fullX + squashedX < sunMax - max;
                                bool hasSkyTile = entity.GetSkyRaw(fullX, z) >= 197;
                                
                                TileDrawUtil.DrawAirOnGround(entity, entity.GetAirRaw(fullX, z), entity.GetGroundRaw(fullX, z), drawX, drawY, x, z, fullX, systemLit && lit && !hasSkyTile, colour);
                            }
                        }
                    }
                    else if (entity.type == 2)
                    {
                        colour = SpaceDrawUtil.GetGeneralSoilColour(entity.subType);
                        
                        if (entity.HasAtmosphere())
                        {
                            SpaceDrawUtil.DrawAtmosphere(9, drawX + 32, drawY + 16, 30, 36);
                        }
                        
                        for (int z = 0; z < depth; z++)
                        {
                            float zDelta = Math.Abs(z - halfDepth);

                            for (int x = 0; x < width; x++)
                            {
                                float xDelta = x - halfWidth;
                                // Same squash as type 3, written as one expression without keeping
                                // the squared row distance.
                                int squashedX = (int) (zDelta * zDelta / fullSquash * (xDelta / halfWidth));
                                int fullX = x + (GameState.flipSide ? width : 0);

                                bool lit = fullX + squashedX > sunMin && fullX + squashedX < sunMax || fullX + squashedX > max + sunMin || fullX + squashedX < sunMax - max;
                                bool hasSkyTile = entity.GetSkyRaw(fullX, z) >= 197;

                                TileDrawUtil.DrawAirOnGround(entity, entity.GetAirRaw(fullX, z), entity.GetGroundRaw(fullX, z), drawX, drawY, x, z, fullX, systemLit && lit && !hasSkyTile, colour);
                            }
                        }
                    }
                    else
                    {
                        colour = SpaceDrawUtil.GetGeneralSoilColour(entity.subType);
                        
                        if (entity.HasAtmosphere())
                        {
                            SpaceDrawUtil.DrawAtmosphere(9, drawX + 16, drawY + 8, 14, 20);
                        }
                        
                        for (int z = 0; z < depth; z++)
                        {
                            float zDelta = Math.Abs(z - halfDepth);

                            for (int x = 0; x < width; x++)
                            {
                                float xDelta = x - halfWidth;
                                int squashedX = (int) (zDelta * zDelta / fullSquash * (xDelta / halfWidth));
                                int fullX = x + (GameState.flipSide ? width : 0);

                                bool lit = fullX + squashedX > sunMin && fullX + squashedX < sunMax || fullX + squashedX > max + sunMin || fullX + squashedX < sunMax - max;
                                bool hasSkyTile = entity.GetSkyRaw(fullX, z) >= 197;

                                TileDrawUtil.DrawAirOnGround(entity, entity.GetAirRaw(fullX, z), entity.GetGroundRaw(fullX, z), drawX, drawY, x, z, fullX, systemLit && lit && !hasSkyTile, colour);
                            }
                        }
                    }

                    // The sphere overlay receives the sun band and lightFrom so tile 93 can be
                    // shaded by its neighbours as well as by the band.
                    DrawExtraSphereLayer(entity, width, depth, lightFrom, drawX, drawY, sunMin, sunMax, max, colour);
                    break;
                }
                default:
                    Graphics2D.DrawText(ProgramState.language.GetText("invalid"), ProgramState.midScreenX, ProgramState.midScreenY);
                    break;
            }
        }

        /// <summary>
        /// Overlay pass for flat bodies: only air tiles 212 to 217 are drawn, through
        /// DrawSpecialAirTile with the unlit flag. While GameState.energyFunnelFired is above 0,
        /// each such tile also draws the funnel beam.
        /// </summary>
        private void DrawExtraFlatLayer(Entity entity, int editableWidth, int height, int drawX, int drawY, short groundColour)
        {
            for (int x = 0; x < editableWidth; x++)
            {
                for (int z = 0; z < height; z++)
                {
                    byte airTile = entity.GetAirRaw(x, z);

                    if (airTile != 15 && airTile != 0 && airTile != 218 && airTile >= 212 && airTile <= 217)
                    {
                        TileDrawUtil.DrawSpecialAirTile(airTile, drawX + x, drawY + z, groundColour, false);

                        // The beam starts at the fire position converted to screen space and runs
                        // energyFunnelDrawToX cells to the left along the same row. Above 8 it
                        // picks between colours 9 and 15, otherwise between 1 and 8, with a new
                        // coin flip on each draw, so it flickers.
                        if (GameState.energyFunnelFired > 0)
                        {
                            int fromX = GameState.energyFunnelFiredPosX - GameState.bodyCamPosX + ProgramState.midScreenX;
                            int fromZ = GameState.energyFunnelFiredPosY - GameState.bodyCamPosZ + ProgramState.midScreenY;
                            Graphics2D.DrawThickLine(random.Next(2) == 0 ? (GameState.energyFunnelFired > 8 ? (short) 9 : (short) 1) : (GameState.energyFunnelFired > 8 ? (short) 15 : (short) 8), fromX, fromZ, fromX - GameState.energyFunnelDrawToX, fromZ);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Overlay pass for sphere sides over the same fullX columns DrawBody used. Air tile 93 is
        /// redrawn as a ground tile with its own shading, tiles 212 to 217 as special tiles plus
        /// the funnel beam, and other values are left as the base pass drew them. Lighting here
        /// uses fullX without the squash shift that DrawBody applies.
        /// </summary>
        private void DrawExtraSphereLayer(Entity entity, int editableWidth, int height, int lightFrom, int drawX, int drawY, int sunMin, int sunMax, int totalWidth, short groundColour)
        {
            for (int x = 0; x < editableWidth; x++)
            {
                int fullX = x + (GameState.flipSide ? editableWidth : 0);

                for (int z = 0; z < height; z++)
                {
                    bool lit = fullX > sunMin && fullX < sunMax || fullX > totalWidth + sunMin || fullX < sunMax - totalWidth;
                    byte airTile = entity.GetAirRaw(fullX, z);
				
                    if (airTile != 15 && airTile != 0 && airTile != 218)
                    {
                        if (airTile == 93)
                        {
                            bool castShadow;

                            // Tile 93 checks its neighbouring 93 tiles in the direction given by
                            // lightFrom. For example with lightFrom 3 the flag is true for the
                            // first column and for any 93 whose left neighbour is not 93, that is
                            // the first tile of each run from the left.
                            switch (lightFrom)
                            {
                                case 0:
                                    // Edge columns of either side are settled first so the neighbour
                                    // lookup never reads outside the side.
                                    castShadow = x == editableWidth - 1 || entity.GetAirRaw(fullX + 1, z) != 93;
                                    break;
                                case 1:
                                    castShadow = x != 0 && entity.GetAirRaw(fullX - 1, z) == 93;
                                    break;
                                case 2:
                                    castShadow = x != editableWidth - 1 && entity.GetAirRaw(fullX + 1, z) == 93;
                                    break;
                                case 3:
                                    castShadow = x == 0 || entity.GetAirRaw(fullX - 1, z) != 93;
                                    break;
                                default:
                                    castShadow = false;
                                    break;
                            }

                            // On the second side the result is inverted, so the same light
                            // direction marks the opposite end of each run.
                            if (GameState.flipSide)
                            {
                                castShadow = !castShadow;
                            }

                            // The final flag needs both the sun band and the neighbour test.
                            TileDrawUtil.DrawNormalGroundTile(airTile, drawX + x, drawY + z, x, z, groundColour, lit && castShadow);
                        }
                        else if (airTile >= 212 && airTile <= 217)
                        {
                            TileDrawUtil.DrawSpecialAirTile(airTile, drawX + x, drawY + z, groundColour, false);

                            if (GameState.energyFunnelFired > 0)
                            {
                                int fromX = GameState.energyFunnelFiredPosX - GameState.bodyCamPosX + ProgramState.midScreenX;
                                int fromZ = GameState.energyFunnelFiredPosY - GameState.bodyCamPosZ + ProgramState.midScreenY;
                                Graphics2D.DrawThickLine(random.Next(2) == 0 ? (GameState.energyFunnelFired > 8 ? (short) 9 : (short) 1) : (GameState.energyFunnelFired > 8 ? (short) 15 : (short) 8), fromX, fromZ, fromX - GameState.energyFunnelDrawToX, fromZ);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws each live ship particle, one that is not null and has ticks above 0, as a filled
        /// square at its tile position. Only particles on the side being shown are drawn: x from 0
        /// to editableWidth - 1 when not flipped, or editableWidth to width - 1 when flipped.
        /// </summary>
        private void DrawParticles(Entity entity)
        {
            int width = entity.GetWidth();
            int editableWidth = entity.GetEditableWidth();
            int halfWidth = editableWidth / 2;
            int halfDepth = entity.GetEditableDepth() / 2;

            int drawX;
            switch (entity.type)
            {
                case 2:
                case 3:
                case 12:
                    // For sphere types drawX also subtracts editableWidth when flipped, so a
                    // particle at x = editableWidth lands on the first column of the side, where x
                    // = 0 lands when not flipped. Other types use the centred origin with no flip
                    // adjustment.
                    drawX = ProgramState.midScreenX - editableWidth - GameState.bodyCamPosX - (GameState.flipSide ? editableWidth : 0);
                    break;
                default:
                    drawX = ProgramState.midScreenX + halfWidth - editableWidth - GameState.bodyCamPosX;
                    break;
            }

            int drawZ = ProgramState.midScreenY - halfDepth - GameState.bodyCamPosZ;
            
            foreach (ShipParticle shipParticle in GameState.shipParticles)
            {
                if (shipParticle != null && shipParticle.ticks > 0)
                {
                    if (shipParticle.x >= 0 && shipParticle.x < editableWidth && !GameState.flipSide || shipParticle.x >= editableWidth && shipParticle.x < width && GameState.flipSide)
                    {
                        // Particles with dir 8 switch to lowColour for their last three ticks, 1
                        // to 3.
                        if (shipParticle.dir == 8)
                        {
                            Graphics2D.DrawCharacter(shipParticle.ticks < 4 ? shipParticle.lowColour : shipParticle.colour, '■', drawX + shipParticle.x, drawZ + shipParticle.z);
                        }
                        else
                        {
                            Graphics2D.DrawCharacter(shipParticle.colour, '■', drawX + shipParticle.x, drawZ + shipParticle.z);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws one cloud layer under or over the body. front chooses the layer: the rear one is
        /// mirrored horizontally about the centre and, for types 2, 3 and 12, is read from the
        /// other side. Samples are taken on a half-tile grid and kept only inside an ellipse around
        /// the centre; tiles 197 and 198 are spread outward by 1.2, other sky values keep their
        /// plain offset.
        /// </summary>
        private void DrawClouds(Entity entity, bool systemLit, bool front)
        {
            int maxEditableWidth = entity.GetWidth();
            int editableWidth = entity.GetEditableWidth();
            int editableDepth = entity.GetEditableDepth();
            int halfEditableWidth = editableWidth / 2;
            int halfEditableDepth = editableDepth / 2;
            // distanceFromCentre is the squared limit of the ellipse test below: with
            // editableWidth 64, 32 times 32 times 5/6 gives 853, so a sample on the centre row
            // needs |xDelta| under about 29 and one on the centre column |zDelta| under about
            // 14.6, since the z term is multiplied by 4.
            int distanceFromCentre = (int) (halfEditableWidth * halfEditableWidth * (5.0f / 6.0f));

            int drawY = ProgramState.midScreenY - halfEditableDepth - GameState.bodyCamPosZ;
            
            int drawX;
            int flipOffsetX;
            switch (entity.type)
            {
                case 2:
                case 3:
                case 12:
                    drawX = ProgramState.midScreenX - editableWidth - GameState.bodyCamPosX;
                    // flipSide == front picks the side: when not flipped the front layer reads
                    // from column 0 and the rear from editableWidth; when flipped they swap, so
                    // the rear layer reads the side opposite the front layer.
                    flipOffsetX = GameState.flipSide == front ? editableWidth : 0;
                    break;
                default:
                    drawX = ProgramState.midScreenX + halfEditableWidth - editableWidth - GameState.bodyCamPosX;
                    flipOffsetX = 0;
                    break;
            }
            
            byte lightFrom;
            if (entity.angle < 90)
            {
                lightFrom = 3;
            }
            else if (entity.angle >= 90 && entity.angle < 180)
            {
                lightFrom = 2;
            }
            else if (entity.angle >= 180 && entity.angle < 270)
            {
                lightFrom = 1;
            }
            else
            {
                lightFrom = 0;
            }

            // smallTileOffsetX counts x half-steps and smallTileOffsetZ counts every z half-step
            // without reset; each column adds 2 times editableDepth, an even number, so its parity
            // at a given z is the same in every column. Together they let small clouds through
            // only at whole-number x and z, one sample in four.
            int smallTileOffsetX = 0;
            int smallTileOffsetZ = 0;
            // Stepping by 0.5 visits every tile four times, at offsets 0 and 0.5 on each axis; the
            // fractional x and z feed xDelta and zDelta, so after scaling the sub-steps of one
            // tile can land on different screen cells.
            for (float x = 0; x < editableWidth; x += 0.5f)
            {
                int intX = (int) x;
                int xWithFlipOffset = intX + flipOffsetX;
                
                for (float z = 0; z < editableDepth; z += 0.5f)
                {
                    int intZ = (int) z;
                    byte skyRaw = entity.GetSkyRaw(xWithFlipOffset, intZ);

                    // Passable sky values draw nothing.
                    if (!TileUtil.TileIsPassable(skyRaw))
                    {
                        // Draw full clouds all the time, but condense small clouds by drawing them on alternate tiles
                        if (skyRaw >= 197 || smallTileOffsetX % 2 == 0 && smallTileOffsetZ % 2 == 0)
                        {
                            float xDelta = x - halfEditableWidth;
                            float zDelta = z - halfEditableDepth;
                            float squashX = xDelta * xDelta;
                            float squashZ = zDelta * zDelta * 4.0f;

                            // The canvas is square but the ball is round, so clouds only exist inside the ball
                            if (squashX + squashZ < distanceFromCentre)
                            {
                                bool lit;

                                // Lighting follows DrawBody: sphere types use the sun band on the
                                // sky column without squash, other types the one-column neighbour
                                // test on intX and intZ.
                                switch (entity.type)
                                {
                                    case 2:
                                    case 3:
                                    case 12:
                                        int sunMin = (int) ((360 - entity.angle) / 360f * maxEditableWidth);
                                        int sunMax = (int) ((360 - entity.angle + 180) / 360f * maxEditableWidth);
                                        lit = xWithFlipOffset > sunMin && xWithFlipOffset < sunMax || xWithFlipOffset > maxEditableWidth + sunMin || xWithFlipOffset < sunMax - maxEditableWidth;
                                        break;
                                    default:
                                        switch (lightFrom)
                                        {
                                            case 0:
                                                lit = intX != 0 && entity.GetGroundRaw(intX - 1, intZ) != 0;
                                                break;
                                            case 1:
                                                lit = intX == editableWidth - 1 || entity.GetGroundRaw(intX + 1, intZ) == 0;
                                                break;
                                            case 2:
                                                lit = intX == 0 || entity.GetGroundRaw(intX - 1, intZ) == 0;
                                                break;
                                            case 3:
                                                lit = intX != editableWidth - 1 && entity.GetGroundRaw(intX + 1, intZ) != 0;
                                                break;
                                            default:
                                                lit = false;
                                                break;
                                        }
                                        break;
                                }

                                // Tile 197 is drawn as 198 when it lies away from the border and
                                // all four neighbours on the same side are 197, giving interior
                                // cloud cells their own glyph. The border checks come first so the
                                // neighbour reads stay within x 1 to maxEditableWidth - 2 and z 1
                                // to editableDepth - 2.
                                if (skyRaw == 197)
                                {
                                    DrawCloud(
                                        (intX + flipOffsetX > 0 
                                            && intX + flipOffsetX < maxEditableWidth - 1 
                                            && intZ > 0 
                                            && intZ < editableDepth - 1 
                                            && entity.GetSkyRaw(intX + flipOffsetX - 1, intZ) == 197 
                                            && entity.GetSkyRaw(intX + flipOffsetX + 1, intZ) == 197 
                                            && entity.GetSkyRaw(intX + flipOffsetX, intZ - 1) == 197 
                                            && entity.GetSkyRaw(intX + flipOffsetX, intZ + 1) == 197) 
                                                ? (byte) 198 
                                                : (byte) 197,
                                        front ? (int) (drawX + halfEditableWidth + xDelta * 1.2f) : (int) (drawX + halfEditableWidth - xDelta * 1.2f),
                                        (int) (drawY + halfEditableDepth + zDelta * 1.2f),
                                        systemLit && lit,
                                        front);
                                }
                                else if (skyRaw == 197 || skyRaw == 198)
                                {
                                    // Reached by tile 198 read from the map, since 197 is taken
                                    // above; it gets the same 1.2 spread but is drawn by
                                    // DrawSkyTile instead of with the layer colours.
                                    TileDrawUtil.DrawSkyTile(skyRaw, front ? (int) (drawX + halfEditableWidth + xDelta * 1.2f) : (int) (drawX + halfEditableWidth - xDelta * 1.2f), (int) (drawY + halfEditableDepth + zDelta * 1.2f), systemLit && lit);
                                }
                                else
                                {
                                    // Other solid sky values keep the plain offset, so they stay
                                    // within the body's outline instead of spreading with the
                                    // cloud tiles.
                                    TileDrawUtil.DrawSkyTile(skyRaw, front ? (int) (drawX + halfEditableWidth + xDelta) : (int) (drawX + halfEditableWidth - xDelta), (int) (drawY + halfEditableDepth + zDelta), systemLit && lit);
                                }
                            }
                        }
                    }

                    smallTileOffsetZ++;
                }
                
                smallTileOffsetX++;
            }
        }

        /// <summary>
        /// Picks one of the four colours set in Draw by lit state and layer, and draws the glyph
        /// Constant.SKY_CHARACTERS holds for the tile, 197 or 198 as chosen by DrawClouds.
        /// </summary>
        private void DrawCloud(byte skyTile, int drawX, int drawY, bool tileLit, bool front)
        {
            Graphics2D.DrawCharacter(tileLit ? (front ? litFrontCloudColour : litRearCloudColour) : (front ? dimFrontCloudColour : dimRearCloudColour), Constant.SKY_CHARACTERS[skyTile], drawX, drawY);
        }

        /// <summary>
        /// Only when entity.CanFlip(): draws a left arrow two cells left of the sphere origin and a
        /// right arrow just past the right edge, both on the middle row. The two colour arguments
        /// swap each flash phase, so the arrows blink.
        /// </summary>
        private void DrawFlippers(Entity entity)
        {
            if (entity.CanFlip())
            {
                int editableWidth = entity.GetEditableWidth();
                int halfEditableDepth = entity.GetEditableDepth() / 2;

                int drawX = ProgramState.midScreenX - editableWidth - GameState.bodyCamPosX;
                int drawY = ProgramState.midScreenY - halfEditableDepth - GameState.bodyCamPosZ;
                
                Graphics2D.DrawCharacter(ProgramState.flash ? (short) 4 : (short) 1, ProgramState.flash ? (short) 1 : (short) 4, '◄', drawX - 2, drawY + halfEditableDepth);
                Graphics2D.DrawCharacter(ProgramState.flash ? (short) 4 : (short) 1, ProgramState.flash ? (short) 1 : (short) 4, '►', drawX + editableWidth + 2, drawY + halfEditableDepth);
            }
        }

        /// <summary>
        /// Draws what stands on the body above the tiles: signs of the current system and entity,
        /// ships whose cosmos and system coordinates match, the player ship or build preview, the
        /// screen-edge crosshair, the catchment highlight and, last, the bubble of a sign under the
        /// player.
        /// </summary>
        private void DrawEntities(System system, Entity entity, int playerDrawX, int playerDrawY)
        {
            // -1 means no sign under the player; when several signs match, the highest index wins
            // because each match overwrites the value.
            int signAtPlayerPosition = -1;
            int width = entity.GetWidth();
            int maxEditableWidth = entity.GetEditableWidth();
            int halfEditableWidth = maxEditableWidth / 2;
            int halfEditableDepth = entity.GetEditableDepth() / 2;
            
            int drawX;
            switch (entity.type)
            {
                case 2:
                case 3:
                case 12:
                    drawX = ProgramState.midScreenX - maxEditableWidth - GameState.bodyCamPosX;
                    break;
                default:
                    drawX = ProgramState.midScreenX + halfEditableWidth - maxEditableWidth - GameState.bodyCamPosX;
                    break;
            }
            
            int drawZ = ProgramState.midScreenY - halfEditableDepth - GameState.bodyCamPosZ;
            
            for (int i = 0; i < GameState.signCount; i++)
            {
                Sign sign = GameState.signs[i];
			
                if (sign != null && sign.systemIndex == GameState.inSystem && sign.entityIndex == GameState.inEntity)
                {
                    // Same side test as particles; subtracting maxEditableWidth when flipped maps
                    // the second side back onto the same screen columns.
                    if (sign.x >= 0 && sign.x < maxEditableWidth && !GameState.flipSide || sign.x >= maxEditableWidth && sign.x < width && GameState.flipSide)
                    {
                        Graphics2D.DrawCharacter(ProgramState.flash ? (short) 15 : (short) 0, '‼', drawX + sign.x - (!GameState.flipSide ? 0 : maxEditableWidth), drawZ + sign.z);
                    }

                    // The player-position match uses tile coordinates only and does not depend on
                    // which side is shown.
                    if (GameState.transientPlayerTileX == sign.x && GameState.transientPlayerTileZ == sign.z)
                    {
                        signAtPlayerPosition = i;
                    }
                }
            }
            
            for (int i = 0; i < GameState.shipCount; i++)
            {
                Ship ship = GameState.ships[i];
                // Ships are matched by their cosmos position to the system and by their system
                // position to the entity, not by index as signs are.
                if (ship != null && ship.cosmosX == system.x && ship.cosmosZ == system.z && ship.systemX == entity.x && ship.systemZ == entity.z)
                {
                    if (ship.entityX >= 0 && ship.entityX < maxEditableWidth && !GameState.flipSide || ship.entityX >= maxEditableWidth && ship.entityX < width && GameState.flipSide)
                    {
                        int x = drawX + ship.entityX - (!GameState.flipSide ? 0 : maxEditableWidth);
                        int z = drawZ + ship.entityZ;
                        Graphics2D.DrawCharacter(GameUtil.GetFactionColour(ship.faction), Graphics2D.GetArrow8(ship.direction), x, z);
                        // The name sits one cell down and right of the arrow; with cargo, the
                        // cargo tile goes one row lower and its count beside it.
                        Graphics2D.DrawColouredText(ship.name, 10, x + 1, z + 1);

                        if (ship.cargoType != 0 && ship.cargoAmount > 0)
                        {
                            TileDrawUtil.DrawNormalAirTile((byte) ship.cargoType, x + 1, z + 2, 0, 0, false);
                            Graphics2D.DrawColouredText("x" + ship.cargoAmount, 10, x + 2, z + 2);
                        }
                    }
                }
            }

            // With the build menu open the player cell alternates between the ship and the
            // selected build tile each flash phase. Otherwise the ship shows steadily on a
            // passable tile and blinks, drawn only in flash phases, on an impassable one.
            if (GameState.buildMenuOpen)
            {
                if (ProgramState.flash)
                {
                    DrawShip(playerDrawX, playerDrawY);
                }
                else
                {
                    TileDrawUtil.DrawNormalAirTile(Constant.BUILD_MENU[GameState.buildChoice].tile, playerDrawX, playerDrawY, 0, 0, true);
                }
            }
            else
            {
                bool canMoveOnTile = TileUtil.TileIsPassable(GameState.transientAirTile);
                if (canMoveOnTile || !canMoveOnTile && ProgramState.flash)
                {
                    DrawShip(playerDrawX, playerDrawY);
                }
            }

            // Crosshair marks at the four screen borders on the player's row and column; the two
            // flash phases pass different colour arguments, so the marks blink.
            if (ProgramState.showUi)
            {
                if (ProgramState.flash)
                {
                    Graphics2D.DrawCharacter((short) 15, '├', 0, playerDrawY);
                    Graphics2D.DrawCharacter((short) 15, '┤', ProgramState.screenWidth - 1, playerDrawY);
                    Graphics2D.DrawCharacter((short) 15, '┬', playerDrawX, 0);
                    Graphics2D.DrawCharacter((short) 15, '┴', playerDrawX, ProgramState.screenHeight - 1);
                }
                else
                {
                    Graphics2D.DrawCharacter((short) 0, (short) 15, '├', 0, playerDrawY);
                    Graphics2D.DrawCharacter((short) 0, (short) 15, '┤', ProgramState.screenWidth - 1, playerDrawY);
                    Graphics2D.DrawCharacter((short) 0, (short) 15, '┬', playerDrawX, 0);
                    Graphics2D.DrawCharacter((short) 0, (short) 15, '┴', playerDrawX, ProgramState.screenHeight - 1);
                }
            }

            // The catchment highlight comes after the ship and crosshair, so its background
            // colours are applied last.
            DrawCatchmentArea(GameState.transientAirTile, playerDrawX, playerDrawY);

            if (signAtPlayerPosition > -1)
            {
                // The bubble is placed four rows above the player so its stem, drawn by DrawSign
                // on rows y + 3 and y + 4, reaches down to the player's row.
                DrawSign(GameState.signs[signAtPlayerPosition], playerDrawX, playerDrawY - 4);
            }
        }

        /// <summary>
        /// Draws the player arrow in colour 15 facing GameState.shipDirection. While mineTick is
        /// non-zero the background blinks between 4 and 8; otherwise shields make it blink between
        /// 1 and 9, and without shields no background colour is passed.
        /// </summary>
        private void DrawShip(int drawX, int drawY)
        {
            if (GameState.mineTick == 0)
            {
                if (GameState.shields)
                {
                    Graphics2D.DrawCharacter((short) 15, ProgramState.flash ? (short) 1 : (short) 9, Graphics2D.GetArrow4(GameState.shipDirection), drawX, drawY);
                }
                else
                {
                    Graphics2D.DrawCharacter((short) 15, Graphics2D.GetArrow4(GameState.shipDirection), drawX, drawY);
                }
            }
            else
            {
                Graphics2D.DrawCharacter((short) 15, ProgramState.flash ? (short) 4 : (short) 8, Graphics2D.GetArrow4(GameState.shipDirection), drawX, drawY);
            }
        }

        /// <summary>
        /// Highlights the cells a tile under the player reaches, with background colour 5 or 1 by
        /// flash phase. Tile 111 marks the four orthogonal neighbours; 106, 107, 108, 113 and 117 a
        /// 5 by 5 block of 25 cells including the player's own; 112 and 124 a 3 by 3 block. Any
        /// other tile draws nothing.
        /// </summary>
        private void DrawCatchmentArea(byte tile, int drawX, int drawY)
        {
            short colour = ProgramState.flash ? (short) 5 : (short) 1;

            switch (tile)
            {
                case 111:
                    Graphics2D.SetBackgroundRaw(colour, drawX + 1, drawY);
                    Graphics2D.SetBackgroundRaw(colour, drawX - 1, drawY);
                    Graphics2D.SetBackgroundRaw(colour, drawX, drawY + 1);
                    Graphics2D.SetBackgroundRaw(colour, drawX, drawY - 1);
                    break;
                case 106:
                case 107:
                case 108:
                case 113:
                case 117:
                    for (int x = drawX - 2; x <= drawX + 2; x++)
                    {
                        for (int z = drawY - 2; z <= drawY + 2; z++)
                        {
                            Graphics2D.SetBackgroundRaw(colour, x, z);
                        }
                    }
                    break;
                case 112:
                case 124:
                    for (int x = drawX - 1; x <= drawX + 1; x++)
                    {
                        for (int z = drawY - 1; z <= drawY + 1; z++)
                        {
                            Graphics2D.SetBackgroundRaw(colour, x, z);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Draws a bubble with the sign text centred on x. With a 10-character text halfSignLength
        /// is 5: the outer rounded box spans x - 7 to x + 8 over rows y to y + 3, the inner box x -
        /// 6 to x + 7 over rows y + 1 and y + 2, and the stem box covers columns x and x + 1 on
        /// rows y + 3 and y + 4.
        /// </summary>
        private void DrawSign(Sign sign, int x, int y)
        {
            string text = sign.text;
            int halfSignLength = text.Length / 2;
            
            Graphics2D.DrawBox(ProgramState.neutralInterfaceColour, x, y + 3, x + 1, y + 4);
            Graphics2D.DrawRoundedBox(ProgramState.neutralInterfaceColour, x - halfSignLength - 2, y, x + halfSignLength + 3, y + 3);
            // The inner box is filled with colour 0 before the text is centred on row y + 1, so
            // the text is drawn over it.
            Graphics2D.DrawBox(0, x - halfSignLength - 1, y + 1, x + halfSignLength + 2, y + 2);
            Graphics2D.DrawCentreText(text, x, y + 1);
        }

        /// <summary>
        /// Draws the interface layer. The entity name goes top-left; GameState.userInterface 1, 2
        /// and 3 open the terraformer, energy funnel and ship factory panels in a box inset by
        /// halfMidScreenY, and any other value shows the normal body controls. Tile info and the
        /// sign dialog are drawn last, over whichever mode is active.
        /// </summary>
        private void DrawUi(System system, Entity entity)
        {
            DrawEntityName(entity, 0, 0);
            switch (GameState.userInterface)
            {
                case 1:
                    DrawTerraformerInterface(entity, ProgramState.halfMidScreenY, ProgramState.halfMidScreenY, ProgramState.screenWidth - ProgramState.halfMidScreenY);
                    break;
                case 2:
                    DrawEnergyFunnelInterface(system, entity, ProgramState.halfMidScreenY, ProgramState.halfMidScreenY, ProgramState.screenWidth - ProgramState.halfMidScreenY);
                    break;
                case 3:
                    DrawShipFactoryInterface(system, entity, ProgramState.halfMidScreenY, ProgramState.halfMidScreenY, ProgramState.screenWidth - ProgramState.halfMidScreenY);
                    break;
                default:
                    SdarsDrawUtil.DrawMenu(Sdars.BODY_CONTEXT_MENU, 0, ProgramState.screenHeight, false, false, false);
            
                    if (GameState.mineTick > 0)
                    {
                        UiDrawUtil.DrawSpinner(1, ProgramState.screenHeight - 2);
                    }
                    DrawControlsHelp(entity, 18, ProgramState.screenHeight - 9);
            
                    // Build menu button and overview
                    if ((entity.type == 2 || entity.type == 3 || entity.type == 1 || entity.type == 4 || entity.type == 12) && (GameState.inSystem != 0 || GameState.inEntity != 0) && GameState.inSystem != GameState.lintorianSystem && GameState.inSystem != GameState.beeboopSystem && GameState.inSystem != GameState.grogSystem)
                    {
                        // Reached only on types 1, 2, 3, 4 and 12, away from system 0 entity 0,
                        // and outside GameState.lintorianSystem, beeboopSystem and grogSystem; the
                        // menu or its button uses hotkey 'u'.
                        if (GameState.buildMenuOpen)
                        {
                            DrawBuildMenu(ProgramState.screenWidth - 24, 3);
                            DrawBuildOverview(0, 3);
                        }
                        else
                        {
                            // The button is right-aligned: its x is screenWidth minus the label
                            // length minus 2.
                            Graphics2D.DrawButton(ProgramState.language.GetText("buildMenu"), ProgramState.neutralInterfaceColour, ProgramState.screenWidth - ProgramState.language.GetText("buildMenu").Length - 2, 3, 0, 'u');
                        }
                    }
                    break;
            }

            DrawTileInfo(entity, GameState.showInfoForTile, 20, ProgramState.screenHeight - 20);
            DrawSignDialog(ProgramState.midScreenX, ProgramState.midScreenY + 2);
        }

        /// <summary>
        /// With a non-zero flag a diamond in that flag's colour takes column x and the name shifts
        /// one cell right.
        /// </summary>
        private void DrawEntityName(Entity entity, int x, int y)
        {
            if (entity.flag > 0)
            {
                Graphics2D.DrawCharacter(Constant.FLAG_COLOURS[entity.flag], '♦', x, y);
            }
            Graphics2D.DrawText(entity.name, entity.flag > 0 ? x + 1 : x, y);
        }
        
        /// <summary>
        /// Shown only while GameState.showInfoForTile is above -1. Values up to 255 are tile codes,
        /// previewed after the name as a ground or air tile; ground uses the planet soil colour on
        /// type 3 and the general soil colour otherwise. Larger values draw a triangle in faction
        /// 4's colour instead.
        /// </summary>
        private void DrawTileInfo(Entity entity, short tile, int x, int y)
        {
            if (GameState.showInfoForTile > -1)
            {
                string s = ProgramState.language.GetTileName(tile);
                // The multiline info box is drawn first and the title is then written over its top
                // row at x + 2.
                Graphics2D.DrawMultilineButton(ProgramState.language.GetTileInfo(tile), ProgramState.actionInterfaceColour, x, y, 2);
                Graphics2D.DrawText(s, x + 2, y);
                if (tile <= 255)
                {
                    byte airTile = (byte) tile;
                    if (TileUtil.TileIsGround(airTile))
                    {
                        if (entity.type == 3)
                        {
                            TileDrawUtil.DrawNormalGroundTile(airTile, x + s.Length + 3, y, 0, 0, SpaceDrawUtil.GetPlanetSoilColour(entity.subType), false);
                        }
                        else
                        {
                            TileDrawUtil.DrawNormalGroundTile(airTile, x + s.Length + 3, y, 0, 0, SpaceDrawUtil.GetGeneralSoilColour(entity.subType), false);
                        }
                    }
                    else
                    {
                        TileDrawUtil.DrawNormalAirTile(airTile, x + s.Length + 3, y, 0, 0, false);
                    }
                }
                else
                {
                    Graphics2D.DrawCharacter(GameUtil.GetFactionColour(4), '▲', x + s.Length + 3, y);
                }
            }
        }

        /// <summary>
        /// Only while GameState.placingSign. The width is the larger of the prompt length and the
        /// typed text plus one cell for the cursor: a 12-character prompt and 15 typed characters
        /// give 16, halfSignLength 8, and a box from x - 10 to x + 10. The cursor blinks right
        /// after the last typed character.
        /// </summary>
        private void DrawSignDialog(int x, int y)
        {
            if (GameState.placingSign)
            {
                int length = ProgramState.language.GetText("placingSign").Length;
                if (ProgramState.typedString.Length + 1 > length)
                {
                    length = ProgramState.typedString.Length + 1;
                }

                int halfSignLength = length / 2;
                
                Graphics2D.DrawRoundedBox(ProgramState.actionInterfaceColour, x - halfSignLength - 2, y, x + halfSignLength + 2, y + 4);
                Graphics2D.DrawText(ProgramState.language.GetText("placingSign"), x - halfSignLength, y + 1);
                // The entry rows y + 2 and y + 3 are filled with colour 0 before the typed text is
                // written on y + 2.
                Graphics2D.DrawBox(0, x - halfSignLength, y + 2, x + halfSignLength, y + 3);
                Graphics2D.DrawText(ProgramState.typedString, x - halfSignLength, y + 2);

                if (ProgramState.flash)
                {
                    Graphics2D.DrawCharacter((short) 15, '▌', x + ProgramState.typedString.Length - halfSignLength, y + 2);
                }
            }
        }
        
        /// <summary>
        /// Stacks three buttons three rows apart: the air tile at the player, the ground tile under
        /// it with the soil colour chosen as in DrawTileInfo, then the movement help.
        /// </summary>
        private void DrawControlsHelp(Entity entity, int x, int y)
        {
            DrawAirPreview(x, y);

            if (entity.type == 3)
            {
                DrawGroundPreview(x, y + 3, SpaceDrawUtil.GetPlanetSoilColour(entity.subType));
            }
            else
            {
                DrawGroundPreview(x, y + 3, SpaceDrawUtil.GetGeneralSoilColour(entity.subType));
            }
            
            Graphics2D.DrawButton(ProgramState.language.GetText("moveHelp"), ProgramState.actionInterfaceColour, x, y + 6);
        }

        /// <summary>
        /// Builds the label from the tile name, adding the localised status name when
        /// transientAirStatus is above 0, and inserts it into the "aboveGround" text. Two trailing
        /// spaces pad the button; the tile glyph is drawn at x + text.Length + 2 on row y + 1.
        /// </summary>
        private void DrawAirPreview(int x, int y)
        {
            string tileName = ProgramState.language.GetTileName(GameState.transientAirTile);

            if (GameState.transientAirStatus > 0)
            {
                tileName += " " + ProgramState.language.GetTileStatusName(GameState.transientAirStatus);
            }
            
            string text = ProgramState.language.GetText("aboveGround", tileName);
            
            Graphics2D.DrawButton(text + "  ", ProgramState.actionInterfaceColour, x, y);
            TileDrawUtil.DrawNormalAirTile(GameState.transientAirTile, x + text.Length + 2, y + 1, 0, 0, false);
        }
        
        /// <summary>
        /// Same layout as DrawAirPreview for the ground tile, drawn with the given soil colour and
        /// without a status suffix.
        /// </summary>
        private void DrawGroundPreview(int x, int y, short groundColour)
        {
            string text = ProgramState.language.GetText("onGround", ProgramState.language.GetTileName(GameState.transientGroundTile));
            
            Graphics2D.DrawButton(text + "  ", ProgramState.actionInterfaceColour, x, y);
            TileDrawUtil.DrawNormalGroundTile(GameState.transientGroundTile, x + text.Length + 2, y + 1, 0, 0, groundColour, false);
        }
        
        /// <summary>
        /// Draws a 20-row panel with soil colour swatches, the conversion state and the leave hint
        /// on 'l'. Four swatches sit two columns apart from x + 4, in a different order for type 3;
        /// the arrow beneath is at x + 4 + subType times 2, so subType 0 to 3 points at swatches
        /// one to four, e.g. subType 2 at x + 8.
        /// </summary>
        private void DrawTerraformerInterface(Entity entity, int boxStartX, int boxStartY, int boxEndX)
        {
            Graphics2D.DrawRoundedBox(ProgramState.actionInterfaceColour, boxStartX, boxStartY, boxEndX, boxStartY + 20);
            Graphics2D.DrawText(ProgramState.language.GetText("terraformer"), boxStartX + 2, boxStartY + 1);
            Graphics2D.DrawText(ProgramState.language.GetText("soilColour"), boxStartX + 3, boxStartY + 3);

            if (entity.type == 3)
            {
                Graphics2D.DrawCharacter((short) 4, '█', boxStartX + 4, boxStartY + 4);
                Graphics2D.DrawCharacter((short) 6, '█', boxStartX + 6, boxStartY + 4);
                Graphics2D.DrawCharacter((short) 5, '█', boxStartX + 8, boxStartY + 4);
                Graphics2D.DrawCharacter((short) 8, '█', boxStartX + 10, boxStartY + 4);
                Graphics2D.DrawCharacter((short) 4, '↑', boxStartX + 4 + entity.subType * 2, boxStartY + 5);
            }
            else
            {
                Graphics2D.DrawCharacter((short) 8, '█', boxStartX + 4, boxStartY + 4);
                Graphics2D.DrawCharacter((short) 6, '█', boxStartX + 6, boxStartY + 4);
                Graphics2D.DrawCharacter((short) 5, '█', boxStartX + 8, boxStartY + 4);
                Graphics2D.DrawCharacter((short) 4, '█', boxStartX + 10, boxStartY + 4);
                Graphics2D.DrawCharacter((short) 4, '↑', boxStartX + 4 + entity.subType * 2, boxStartY + 5);
            }

            // With an atmosphere the panel shows the organicating text; otherwise the oxorinating
            // text with entity.transientOxorineConversionPercentage filled in.
            if (entity.HasAtmosphere())
            {
                Graphics2D.DrawText(ProgramState.language.GetText("organicating"), boxStartX + 3, boxStartY + 6);
            }
            else
            {
                Graphics2D.DrawText(ProgramState.language.GetText("oxorinating", entity.transientOxorineConversionPercentage), boxStartX + 3, boxStartY + 6);
            }
            
            Graphics2D.DrawRightText(ProgramState.language.GetText("leave"), boxEndX - 3, boxStartY + 18, 'l');
        }

        /// <summary>
        /// Draws the energy funnel panel according to the air tile at the player: 216 shows online
        /// or offline depending on GameUtil.SystemHasSun, 217 shows the charged state and the aim
        /// preview. A blinking warning appears while entity.ratingScience is below 100. The preview
        /// area is a rounded box from boxEndX - 30 to boxEndX - 2 over rows +1 to +14.
        /// </summary>
        private void DrawEnergyFunnelInterface(System system, Entity entity, int boxStartX, int boxStartY, int boxEndX)
        {
            Graphics2D.DrawRoundedBox(ProgramState.actionInterfaceColour, boxStartX, boxStartY, boxEndX, boxStartY + 20);
            Graphics2D.DrawText(ProgramState.language.GetText("energyFunnel"), boxStartX + 2, boxStartY + 1);

            Graphics2D.DrawRoundedBox(0, boxEndX - 30, boxStartY + 1, boxEndX - 2, boxStartY + 14);
            
            if (GameState.transientAirTile == 216)
            {
                if (GameUtil.SystemHasSun(system))
                {
                    Graphics2D.DrawText(ProgramState.language.GetText("energyFunnelOnline"), boxStartX + 3, boxStartY + 3);
                    Graphics2D.DrawText(ProgramState.language.GetText("energyFunnelFunnel1"), boxStartX + 3, boxStartY + 5, 'f');
                    Graphics2D.DrawText(ProgramState.language.GetText("energyFunnelFunnel2"), boxStartX + 3, boxStartY + 6, 'f');
                    Graphics2D.DrawText(ProgramState.language.GetText("energyFunnelNotCharged"), boxStartX + 3, boxStartY + 7);
                }
                else
                {
                    Graphics2D.DrawText(ProgramState.language.GetText("energyFunnelOffline"), boxStartX + 3, boxStartY + 3);
                }
            }

            if (GameState.transientAirTile == 217)
            {
                // The target is looked up by GameState indices; with an empty entity list
                // aimedEntity is null, which the zoomed-in view reports as no entity.
                System aimedSystem = GameState.systems[GameState.energyFunnelAimSystem];
                Entity aimedEntity = aimedSystem.entities.Length == 0 ? null : aimedSystem.entities[GameState.energyFunnelAimEntity];

                Graphics2D.DrawText(ProgramState.language.GetText("energyFunnelCharged"), boxStartX + 3, boxStartY + 5);
                Graphics2D.DrawText(ProgramState.language.GetText("energyFunnelAimedAt"), boxStartX + 3, boxStartY + 7);
                Graphics2D.DrawText(aimedSystem.name, boxStartX + 4, boxStartY + 8);

                // Centre of the preview box: boxEndX - 16 is midway between boxEndX - 30 and
                // boxEndX - 2, and row boxStartY + 7 lies in the middle of rows 1 to 14.
                int boxDisplayCentreX = boxEndX - 16;
                int boxDisplayCentreY = boxStartY + 7;

                if (GameState.energyFunnelZoomedIn)
                {
                    DrawEnergyFunnelZoomedInInterface(aimedSystem, aimedEntity, boxStartX, boxStartY, boxDisplayCentreX, boxDisplayCentreY, boxEndX);
                }
                else
                {
                    DrawEnergyFunnelZoomedOutInterface(aimedSystem, boxStartY, boxDisplayCentreX, boxDisplayCentreY, boxEndX);
                }
            }

            if (entity.ratingScience < 100)
            {
                string text = ProgramState.language.GetText("energyFunnelLowScience");
                // The warning is centred by subtracting half its length from the panel's middle
                // column; its colour alternates between 4 and 15 with flash.
                Graphics2D.DrawColouredText(text, ProgramState.flash ? (short) 4 : (short) 15, ((boxStartX + boxEndX) / 2) - (text.Length / 2), boxStartY + 16);
            }
            
            Graphics2D.DrawRightText(ProgramState.language.GetText("leave"), boxEndX - 3, boxStartY + 18, 'l');
        }

        /// <summary>
        /// Zoomed-in view: hint lines on rows 15 and 16, then the aimed entity. A null entity gives
        /// the destroyed message when the list has entries and the no-entity message when it is
        /// empty.
        /// </summary>
        private void DrawEnergyFunnelZoomedInInterface(System aimedSystem, Entity aimedEntity, int boxStartX, int boxStartY, int boxDisplayCentreX, int boxDisplayCentreY, int boxEndX)
        {
            Graphics2D.DrawRightText(ProgramState.language.GetText("energyFunnelAimSystem"), boxEndX - 3, boxStartY + 15);
            Graphics2D.DrawRightText(ProgramState.language.GetText("energyFunnelZoomOut"), boxEndX - 3, boxStartY + 16, GameState.energyFunnelZoomedIn ? 'o' : 'i');
            
            if (aimedEntity == null)
            {
                if (aimedSystem.entities.Length != 0)
                {
                    Graphics2D.DrawCentreText(ProgramState.language.GetText("energyFunnelEntityDestroyed"), boxDisplayCentreX, boxDisplayCentreY);
                }
                else
                {
                    Graphics2D.DrawCentreText(ProgramState.language.GetText("energyFunnelNoEntity"), boxDisplayCentreX, boxDisplayCentreY);
                }
            }
            else
            {
                DrawAimedEnergyFunnelInterface(aimedSystem, aimedEntity, boxStartX, boxStartY, boxDisplayCentreX, boxDisplayCentreY);
            }
        }

        /// <summary>
        /// Draws the aimed entity's name, the fire hint on 'p' and the disclaimer, then a small
        /// picture chosen by entity type. inSystem is false for system types 1, 3 and 7; there
        /// types 2, 3, 4 and 12 are drawn as filled circles instead of shaded spheres that take the
        /// entity angle and distance / 10.
        /// </summary>
        private void DrawAimedEnergyFunnelInterface(System aimedSystem, Entity aimedEntity, int boxStartX, int boxStartY, int boxDisplayCentreX, int boxDisplayCentreY)
        {
            bool inSystem = aimedSystem.type != 1 && aimedSystem.type != 7 && aimedSystem.type != 3;

            Graphics2D.DrawText(aimedEntity.name, boxStartX + 4, boxStartY + 9);
            Graphics2D.DrawText(ProgramState.language.GetText("energyFunnelFire"), boxStartX + 3, boxStartY + 11, 'p');
            Graphics2D.DrawText(ProgramState.language.GetText("energyFunnelDisclaimer"), boxStartX + 3, boxStartY + 18);

            short colour;
            switch (aimedEntity.type)
            {
                case 2:
                    colour = SpaceDrawUtil.GetGeneralSoilColour(aimedEntity.subType);
                    if (inSystem)
                    {
                        if (aimedEntity.HasAtmosphere())
                        {
                            SpaceDrawUtil.DrawSphere(9, 1, boxDisplayCentreX, boxDisplayCentreY, 4, aimedEntity.angle, aimedEntity.distance / 10);
                        }
                        SpaceDrawUtil.DrawSphere(Colour.Brighten(colour), colour, boxDisplayCentreX, boxDisplayCentreY, 3, aimedEntity.angle, aimedEntity.distance / 10);
                    }
                    else
                    {
                        if (aimedEntity.HasAtmosphere())
                        {
                            SpaceDrawUtil.DrawFilledCircle(1, boxDisplayCentreX, boxDisplayCentreY, 4);
                        }
                        SpaceDrawUtil.DrawFilledCircle(colour, boxDisplayCentreX, boxDisplayCentreY, 3);
                    }
                    break;
                case 3:
                    // Type 3 takes its colour from the subtype here: 1 gives 6, 2 gives 5, 3 gives
                    // 8, 4 gives 14, 5 to 8 give 1, and anything else 4. When inSystem, colour 14
                    // is drawn with DrawEgg instead of a sphere.
                    switch (aimedEntity.subType)
                    {
                        case 1:
                            colour = 6;
                            break;
                        case 2:
                            colour = 5;
                            break;
                        case 3:
                            colour = 8;
                            break;
                        case 4:
                            colour = 14;
                            break;
                        case 5:
                        case 6:
                        case 7:
                        case 8:
                            colour = 1;
                            break;
                        default:
                            colour = 4;
                            break;
                    }

                    if (inSystem)
                    {
                        // The atmosphere is drawn first and one size larger, so the body is drawn
                        // over it; types 2 and 12 follow the same pattern.
                        if (aimedEntity.HasAtmosphere())
                        {
                            SpaceDrawUtil.DrawSphere(9, 1, boxDisplayCentreX, boxDisplayCentreY, 5, aimedEntity.angle, aimedEntity.distance / 10);
                        }

                        if (colour == 14)
                        {
                            SpaceDrawUtil.DrawEgg(7, 14, boxDisplayCentreX, boxDisplayCentreY, 4, aimedEntity.angle);
                        }
                        else
                        {
                            SpaceDrawUtil.DrawSphere(Colour.Brighten(colour), colour, boxDisplayCentreX, boxDisplayCentreY, 4, aimedEntity.angle, aimedEntity.distance / 10);
                        }
                    }
                    else
                    {
                        if (aimedEntity.HasAtmosphere())
                        {
                            SpaceDrawUtil.DrawFilledCircle(1, boxDisplayCentreX, boxDisplayCentreY, 5);
                        }
                        SpaceDrawUtil.DrawFilledCircle(colour, boxDisplayCentreX, boxDisplayCentreY, 4);
                    }
                    break;
                case 4:
                    colour = SpaceDrawUtil.GetGasGiantColour(aimedEntity.subType);
                    if (inSystem)
                    {
                        SpaceDrawUtil.DrawSphere(Colour.Brighten(colour), colour, boxDisplayCentreX, boxDisplayCentreY, 5, aimedEntity.angle, aimedEntity.distance / 10);
                    }
                    else
                    {
                        SpaceDrawUtil.DrawFilledCircle(colour, boxDisplayCentreX, boxDisplayCentreY, 5);
                    }
                    // Type 4 gets a ring of '≡' at size 9 in either view, with
                    // ProgramState.wipeColour as the second colour.
                    SpaceDrawUtil.DrawCircle((short) 15, ProgramState.wipeColour, boxDisplayCentreX, boxDisplayCentreY, 9, '≡');
                    break;
                case 8:
                    // Type 8 is a chain of spheres three columns apart. Each follower's row is the
                    // centre plus (int)(sin + 0.5), which truncates to 0 or 1: with wormAngle 60
                    // the +30 segment gets sin 90° = 1, so 1.5 and offset 1; with wormAngle 200 it
                    // gets sin 230° ≈ -0.77, so -0.27 and offset 0. varA adds two more segments;
                    // varC above 0 and above 2 add one and two arrows left of the head.
                    SpaceDrawUtil.DrawSphere(12, 4, boxDisplayCentreX, boxDisplayCentreY, 3, aimedEntity.angle, aimedEntity.distance / 10);
                    SpaceDrawUtil.DrawSphere(12, 4, boxDisplayCentreX + 3, (int) (boxDisplayCentreY + (Math.Sin((GameState.wormAngle + 30) * (Math.PI / 180)) + 0.5)), 2, aimedEntity.angle, aimedEntity.distance / 10);
                    SpaceDrawUtil.DrawSphere(12, 4, boxDisplayCentreX + 6, (int) (boxDisplayCentreY + (Math.Sin((GameState.wormAngle + 60) * (Math.PI / 180)) + 0.5)), 2, aimedEntity.angle, aimedEntity.distance / 10);
                    if (aimedEntity.varA)
                    {
                        SpaceDrawUtil.DrawSphere(12, 4, boxDisplayCentreX + 9, (int) (boxDisplayCentreY + (Math.Sin((GameState.wormAngle + 90) * (Math.PI / 180)) + 0.5)), 2, aimedEntity.angle, aimedEntity.distance / 10);
                        SpaceDrawUtil.DrawSphere(12, 4, boxDisplayCentreX + 12, (int) (boxDisplayCentreY + (Math.Sin((GameState.wormAngle + 120) * (Math.PI / 180)) + 0.5)), 2, aimedEntity.angle, aimedEntity.distance / 10);
                    }
                    if (aimedEntity.varC > 0)
                    {
                        Graphics2D.DrawCharacter((short) 7, ProgramState.wipeColour, '◄', boxDisplayCentreX - 3, boxDisplayCentreY - 1);
                    }
                    if (aimedEntity.varC > 2)
                    {
                        Graphics2D.DrawCharacter((short) 7, ProgramState.wipeColour, '◄', boxDisplayCentreX - 3, boxDisplayCentreY);
                    }
                    break;
                case 9:
                    // Type 9 uses the same wave with GameState.wormholeAngle and 10° steps; the
                    // '☼' takes the row of the +20 phase but sits at column +3, over the second
                    // sphere.
                    SpaceDrawUtil.DrawSphere(8, 5, boxDisplayCentreX, boxDisplayCentreY, 2, aimedEntity.angle, aimedEntity.distance / 10);
                    SpaceDrawUtil.DrawSphere(8, 9, boxDisplayCentreX + 3, (int) (boxDisplayCentreY + (Math.Sin((GameState.wormholeAngle + 10) * (Math.PI / 180)) + 0.5)), 3, aimedEntity.angle, aimedEntity.distance / 10);
                    SpaceDrawUtil.DrawSphere(8, 5, boxDisplayCentreX + +6, (int) (boxDisplayCentreY + (Math.Sin((GameState.wormholeAngle + 20) * (Math.PI / 180)) + 0.5)), 3, aimedEntity.angle, aimedEntity.distance / 10);
                    Graphics2D.DrawCharacter(ProgramState.flash ? (short) 3 : (short) 9, '☼', boxDisplayCentreX + 3, (int) (boxDisplayCentreY + (Math.Sin((GameState.wormholeAngle + 20) * (Math.PI / 180)) + 0.5)));
                    SpaceDrawUtil.DrawSphere(8, 9, boxDisplayCentreX + 9, (int) (boxDisplayCentreY + (Math.Sin((GameState.wormholeAngle + 30) * (Math.PI / 180)) + 0.5)), 2, aimedEntity.angle, aimedEntity.distance / 10);
                    SpaceDrawUtil.DrawSphere(8, 5, boxDisplayCentreX + 12, (int) (boxDisplayCentreY + (Math.Sin((GameState.wormholeAngle + 40) * (Math.PI / 180)) + 0.5)), 2, aimedEntity.angle, aimedEntity.distance / 10);
                    break;
                case 12:
                    colour = SpaceDrawUtil.GetGeneralSoilColour(aimedEntity.subType);
                    if (inSystem)
                    {
                        if (aimedEntity.HasAtmosphere())
                        {
                            SpaceDrawUtil.DrawSphere(9, 1, boxDisplayCentreX, boxDisplayCentreY, 2, aimedEntity.angle, aimedEntity.distance / 10);
                        }
                        SpaceDrawUtil.DrawSphere(Colour.Brighten(colour), colour, boxDisplayCentreX, boxDisplayCentreY, 1, aimedEntity.angle, aimedEntity.distance / 10);
                    }
                    else
                    {
                        if (aimedEntity.HasAtmosphere())
                        {
                            SpaceDrawUtil.DrawFilledCircle(1, boxDisplayCentreX, boxDisplayCentreY, 2);
                        }
                        SpaceDrawUtil.DrawFilledCircle(colour, boxDisplayCentreX, boxDisplayCentreY, 1);
                    }
                    break;
                default:
                    // Any other type draws the single character Constant.ENTITY_CHARACTERS gives
                    // for it, in colour 15.
                    Constant.ENTITY_CHARACTERS.TryGetValue((short) aimedEntity.type, out char entityCharacter);
                    Graphics2D.DrawCharacter((short) 15, entityCharacter, boxDisplayCentreX, boxDisplayCentreY);
                    break;
            }
        }

        /// <summary>
        /// Zoomed-out view: the aimed system's centre character in the middle and, for each
        /// neighbour index n, e, s or w above -1, a line and that neighbour's character 5 rows up
        /// or down or 10 columns left or right. Each flag sits one row above its character; the
        /// aimed system's own flag is drawn last, on the first cell of the north line, so it stays
        /// on top.
        /// </summary>
        private void DrawEnergyFunnelZoomedOutInterface(System aimedSystem, int boxStartY, int boxDisplayCentreX, int boxDisplayCentreY, int boxEndX)
        {
            Graphics2D.DrawRightText(ProgramState.language.GetText("energyFunnelAimCosmos"), boxEndX - 3, boxStartY + 15);
            Graphics2D.DrawRightText(ProgramState.language.GetText("energyFunnelZoomIn"), boxEndX - 3, boxStartY + 16, GameState.energyFunnelZoomedIn ? 'o' : 'i');

            char c;
            Constant.CENTRE_CHARACTERS.TryGetValue(aimedSystem.type, out c);
            Graphics2D.DrawCharacter((short) 15, (short) 0, c, boxDisplayCentreX, boxDisplayCentreY);
            if (aimedSystem.n > -1)
            {
                System neighbour = GameState.systems[aimedSystem.n];
                Constant.CENTRE_CHARACTERS.TryGetValue(neighbour.type, out char neighbourCharacter);
                Graphics2D.DrawLine((short) 8, boxDisplayCentreX, boxDisplayCentreY - 1, boxDisplayCentreX, boxDisplayCentreY - 5, (byte) 0);
                Graphics2D.DrawCharacter((short) 15, (short) 0, neighbourCharacter, boxDisplayCentreX, boxDisplayCentreY - 5);
                if (neighbour.flag > 0)
                {
                    Graphics2D.DrawCharacter(Constant.FLAG_COLOURS[neighbour.flag], (short) 0, '♦', boxDisplayCentreX, boxDisplayCentreY - 6);
                }
            }
            if (aimedSystem.e > -1)
            {
                System neighbour = GameState.systems[aimedSystem.e];
                Constant.CENTRE_CHARACTERS.TryGetValue(neighbour.type, out char neighbourCharacter);
                Graphics2D.DrawLine((short) 8, boxDisplayCentreX + 1, boxDisplayCentreY, boxDisplayCentreX + 10, boxDisplayCentreY, (byte) 1);
                Graphics2D.DrawCharacter((short) 15, (short) 0, neighbourCharacter, boxDisplayCentreX + 10, boxDisplayCentreY);
                if (neighbour.flag > 0)
                {
                    Graphics2D.DrawCharacter(Constant.FLAG_COLOURS[neighbour.flag], (short) 0, '♦', boxDisplayCentreX + 10, boxDisplayCentreY - 1);
                }
            }
            if (aimedSystem.s > -1)
            {
                System neighbour = GameState.systems[aimedSystem.s];
                Constant.CENTRE_CHARACTERS.TryGetValue(neighbour.type, out char neighbourCharacter);
                Graphics2D.DrawLine((short) 8, boxDisplayCentreX, boxDisplayCentreY + 1, boxDisplayCentreX, boxDisplayCentreY + 5, (byte) 2);
                Graphics2D.DrawCharacter((short) 15, (short) 0, neighbourCharacter, boxDisplayCentreX, boxDisplayCentreY + 5);
                if (neighbour.flag > 0)
                {
                    Graphics2D.DrawCharacter(Constant.FLAG_COLOURS[neighbour.flag], (short) 0, '♦', boxDisplayCentreX, boxDisplayCentreY + 4);
                }
            }
            if (aimedSystem.w > -1)
            {
                System neighbour = GameState.systems[aimedSystem.w];
                Constant.CENTRE_CHARACTERS.TryGetValue(neighbour.type, out char neighbourCharacter);
                Graphics2D.DrawLine((short) 8, boxDisplayCentreX - 1, boxDisplayCentreY, boxDisplayCentreX - 10, boxDisplayCentreY, (byte) 3);
                Graphics2D.DrawCharacter((short) 15, (short) 0, neighbourCharacter, boxDisplayCentreX - 10, boxDisplayCentreY);
                if (neighbour.flag > 0)
                {
                    Graphics2D.DrawCharacter(Constant.FLAG_COLOURS[neighbour.flag], (short) 0, '♦', boxDisplayCentreX - 10, boxDisplayCentreY - 1);
                }
            }
            if (aimedSystem.flag > 0)
            {
                Graphics2D.DrawCharacter(Constant.FLAG_COLOURS[aimedSystem.flag], (short) 0, '♦', boxDisplayCentreX, boxDisplayCentreY - 1);
            }
        }

        /// <summary>
        /// Draws the ship factory panel: the chit balance top-right, a six-row list around the
        /// current choice, the selected item's image and the buy or install hint. The list and
        /// image draw only while GameState.currentMenu is set; the info and leave hints draw in
        /// either case.
        /// </summary>
        private void DrawShipFactoryInterface(System system, Entity entity, int boxStartX, int boxStartY, int boxEndX)
        {
            Graphics2D.DrawRoundedBox(ProgramState.actionInterfaceColour, boxStartX, boxStartY, boxEndX, boxStartY + 13);
            Graphics2D.DrawText(ProgramState.language.GetText("shipFactory"), boxStartX + 2, boxStartY + 1);

            Graphics2D.DrawColouredRightText(ProgramState.language.GetText("chits") + ": ¢" + GameState.chits, 4, boxEndX - 2, boxStartY + 1);
            Graphics2D.DrawBox(0, boxStartX + 2, boxStartY + 3, boxEndX - 23, boxStartY + 9);
            Graphics2D.DrawRoundedBox(0, boxEndX - 22, boxStartY + 2, boxEndX - 2, boxStartY + 10);
            
            if (GameState.currentMenu != null)
            {
                // Rows i = -2 to 3 go to boxStartY + 5 + i, so the arrow drawn at row 5 marks i =
                // 0, the current choice. With a 4-entry menu and menuChoice 3, i = 3 gives 6,
                // wrapped to entry 2.
                for (int i = -2; i <= 3; i++)
                {
                    int offset = GameState.menuChoice + i;

                    // The wrap repeats, so menus of fewer than three entries stay inside it too.
                    while (offset < 0)
                    {
                        offset += GameState.currentMenu.GetLength(0);
                    }
                
                    while (offset >= GameState.currentMenu.GetLength(0))
                    {
                        offset -= GameState.currentMenu.GetLength(0);
                    }

                    short offsetTile = (short) GameState.currentMenu[offset].ItemId;
                    string item = ProgramState.language.GetTileName(offsetTile);
                    Graphics2D.DrawText(item, boxStartX + 3, boxStartY + 5 + i);
                
                    // Buy name price or installation status
                    if (GameState.currentMenu[offset].BuyPrice > -1)
                    {
                        Graphics2D.DrawColouredRightText("¢" + GameState.currentMenu[offset].BuyPrice, 4, boxEndX - 24, boxStartY + 5 + i);
                    }
                    else
                    {
                        // An entry whose BuyPrice is not above -1 shows the inventory count, in
                        // colour 4 when above 0, and an install status: tiles 147, 148 and 149
                        // compare GameState.engineColour with 12, 9 and 10, other tiles look up
                        // addon tile + 1 - 145, e.g. tile 150 checks addon 6.
                        int amount = InventoryUtil.GetAmount(GameState.inventory, offsetTile);
                        Graphics2D.DrawColouredText("x" + amount, amount > 0 ? (short) 4 : (short) 15, boxStartX + 32, boxStartY + 5 + i);
                        switch (offsetTile)
                        {
                            case 147:
                            {
                                Graphics2D.DrawRightText(ProgramState.language.GetText(GameState.engineColour == 12 ? "installed" : "install"), boxEndX - 24, boxStartY + 5 + i);
                                break;
                            }
                            case 148:
                            {
                                Graphics2D.DrawRightText(ProgramState.language.GetText(GameState.engineColour == 9 ? "installed" : "install"), boxEndX - 24, boxStartY + 5 + i);
                                break;
                            }
                            case 149:
                            {
                                Graphics2D.DrawRightText(ProgramState.language.GetText(GameState.engineColour == 10 ? "installed" : "install"), boxEndX - 24, boxStartY + 5 + i);
                                break;
                            }
                            default:
                            {
                                Graphics2D.DrawRightText(ProgramState.language.GetText(AttributeUtil.Contains(GameState.addons, (byte) (offsetTile + 1 - 145)) ? "installed" : "install"), boxEndX - 24, boxStartY + 5 + i);
                                break;
                            }
                        }
                    }
                }

                // Image and hint follow the selected entry; a buyable entry's image sits three
                // columns further right than an installable one's.
                if (GameState.currentMenu[GameState.menuChoice].BuyPrice > -1)
                {
                    ImageDrawUtil.DrawImage(Resource.items[GameState.currentMenu[GameState.menuChoice].ItemId], boxEndX - 17, boxStartY + 3);
                    Graphics2D.DrawRightText(ProgramState.language.GetText("buyHelp"), boxEndX - 24, boxStartY + 10, ' ');
                }
                else
                {
                    ImageDrawUtil.DrawImage(Resource.items[GameState.currentMenu[GameState.menuChoice].ItemId], boxEndX - 20, boxStartY + 3);
                    Graphics2D.DrawRightText(ProgramState.language.GetText("installHelp"), boxEndX - 24, boxStartY + 10, ' ');
                }
                
                Graphics2D.DrawCharacter((short) 4, '→', boxStartX + 2, boxStartY + 5);
            }
            
            Graphics2D.DrawText(ProgramState.language.GetText("info"), boxStartX + 2, boxStartY + 10, 'i');
            Graphics2D.DrawRightText(ProgramState.language.GetText("leave"), boxEndX - 3, boxStartY + 11, 'l');
        }
        
        /// <summary>
        /// Draws the build menu from x to the right screen edge: the title with hotkey 'u', a rule,
        /// one row per Constant.BUILD_MENU entry with its tile glyph at x + 2 and name at x + 4,
        /// arrows on both sides of row y + 3 + buildChoice, then a closing rule and the
        /// instructions under the last entry.
        /// </summary>
        private void DrawBuildMenu(int x, int y)
        {
            int buildMenuLength = Constant.BUILD_MENU.GetLength(0);
            Graphics2D.DrawRoundedBox(ProgramState.neutralInterfaceColour, x, y, ProgramState.screenWidth, y + 6 + Constant.BUILD_MENU.Length);
            Graphics2D.DrawText(ProgramState.language.GetText("buildMenu"), x + 1, y + 1, 'u');
            Graphics2D.DrawLine((short) 15, x + 1, y + 2, ProgramState.screenWidth - 2, y + 2);
            Graphics2D.DrawCharacter((short) 4, '→', x + 1, y + 3 + GameState.buildChoice);
            Graphics2D.DrawCharacter((short) 4, '←', ProgramState.screenWidth - 3, y + 3 + GameState.buildChoice);
            for (int i = 0; i < buildMenuLength; i++)
            {
                BuildTemplate buildTemplate = Constant.BUILD_MENU[i];
                Graphics2D.DrawText(ProgramState.language.GetTileName(buildTemplate.tile), x + 4, y + 3 + i);
                TileDrawUtil.DrawNormalAirTile(buildTemplate.tile, x + 2, y + 3 + i, 0, 0, true);
            }
            Graphics2D.DrawLine((short) 15, x + 1, y + 3 + buildMenuLength, ProgramState.screenWidth - 2, y + 3 + buildMenuLength);
            Graphics2D.DrawText(ProgramState.language.GetText("buildMenuInstructions"), x + 1, y + 4 + buildMenuLength);
        }
        
        /// <summary>
        /// Describes the selected build template: "place" for cargo tiles and "build" otherwise,
        /// one row per resource with owned and required counts, the build hint when
        /// ActionUtil.CanPerform(20) allows it, and a picture. A shortfall is drawn in colour 4
        /// only in flash phases, so missing resources blink.
        /// </summary>
        private void DrawBuildOverview(int x, int y)
        {
            BuildTemplate buildTemplate = Constant.BUILD_MENU[GameState.buildChoice];
            Graphics2D.DrawRoundedBox(ProgramState.neutralInterfaceColour, x, y, x + 30, y + 20);
            string buildName = ProgramState.language.GetText(TileUtil.IsCargo(buildTemplate.tile) ? "place" : "build", ProgramState.language.GetTileName(buildTemplate.tile));
            Graphics2D.DrawText(buildName, 1, 4);
            TileDrawUtil.DrawNormalAirTile(buildTemplate.tile, x + buildName.Length + 2, y + 1, 0, 0, true);

            for (int i = 0; i < buildTemplate.resources.GetLength(0); i++)
            {
                // resources is a two-column table: column 0 holds the tile, column 1 the amount
                // needed. A row needing 5 with 3 owned shows "(3/5)" and blinks.
                byte resourceTile = buildTemplate.resources[i, 0];
                int resourceAmount = InventoryUtil.GetAmount(GameState.inventory, resourceTile);
                int requiredAmount = buildTemplate.resources[i, 1];

                if (resourceAmount < requiredAmount && ProgramState.flash)
                {
                    Graphics2D.DrawColouredText(ProgramState.language.GetTileName(resourceTile) + " (" + resourceAmount + "/" + requiredAmount + ")", 4, x + 3, y + 2 + i);
                }
                else
                {
                    Graphics2D.DrawText(ProgramState.language.GetTileName(resourceTile) + " (" + resourceAmount + "/" + requiredAmount + ")", x + 3, y + 2 + i);
                }

                TileDrawUtil.DrawNormalAirTile(resourceTile, x + 1, y + 2 + i, 0, 0, false);
            }

            if (ActionUtil.CanPerform(20))
            {
                Graphics2D.DrawText(ProgramState.language.GetText("buildInstructions"), x + 1, y + 9);
            }

            short[,] buildImage;
            // A building image from Constant.BUILDING_IMAGES gets its own framed box; otherwise
            // the item image is tried, and any exception from that is caught so the rest of the
            // frame still draws.
            if (Constant.BUILDING_IMAGES.TryGetValue(buildTemplate.tile, out buildImage))
            {
                Graphics2D.DrawRoundedBox(0, x + 1, y + 11, x + 19, y + 19);
                ImageDrawUtil.DrawImage(buildImage, x + 2, y + 12);
            }
            else // item
            {
                try
                {
                    ImageDrawUtil.DrawImage(Resource.items[buildTemplate.tile], x + 2, y + 12);
                }
                catch (Exception) { }
            }
        }
    }
}
