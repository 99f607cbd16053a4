namespace Game
{
    /**
     * Drawing Utilities
     */
    internal class SpaceDrawUtil
    {
        /** Char location buffer on screen - for drawing circle of any size */
        private static readonly byte[,] circleBuffer;

        /** Static star field points */
        private static readonly byte[,] stars;

        /** Random number generator */
        private static readonly global::System.Random random;

        /**
         * Static constructor - create all stars and other objects
         */
        static SpaceDrawUtil()
        {
            //circle buffer
            circleBuffer = new byte[96, 128];

            //generate stars
            stars = InitialisationUtil.GenerateStarField(ProgramState.screenWidth, ProgramState.screenHeight, GameState.cosmosName.Length);

            //random small number generator
            random = new global::System.Random();
        }

        /**
         * Clear buffers for circles
         */
        public static void ClearCircleBuffer()
        {
            // Resets every cell to 0 (empty) so shapes from the previous call do not bleed into
            // the next one; every buffer-based draw calls this first.
            for (var i = 0; i < 96; ++i)
            {
                for (var z = 0; z < 128; ++z)
                {
                    circleBuffer[i, z] = 0;
                }
            }
        }

        /**
         * Draw the circle buffer to the screen
         * 
         * @param short
         *            frontColour
         * @param short
         *            backColour
         * @param int
         *            x
         * @param int
         *            y
         */
        private static void DrawCircleBuffer(short frontColour, short backColour, int x, int y)
        {
            // Rows of the buffer map to screen columns: buffer row i is drawn at screen x + i -
            // 48, so row 48 is the shape's centre column.
            for (var i = 0; i < 96; ++i)
            {
                // Buffer columns are taken in pairs because one console cell holds two vertical
                // half-blocks; column z is the upper half and z + 1 the lower half, and pair z
                // lands on screen row y + (z - 64) / 2.
                for (var z = 0; z < 128; z += 2)
                {
                    // Cell values are 0 for empty, 1 for the back colour and 2 for the front
                    // colour; the nested switch picks the half-block glyph and colour pair for
                    // each of the nine combinations.
                    switch (circleBuffer[i, z])
                    {
                        // empty
                        case 0:
                            // Upper half empty: only the lower half-block is drawn, and a fully
                            // empty pair draws nothing so the background shows through.
                            switch (circleBuffer[i, z + 1])
                            {
                                // empty
                                case 0:
                                    break;
                                // backColour
                                case 1:
                                    // Example: with y = 20, pair z = 70 is drawn on screen row 20
                                    // + (70 - 64) * 0.5 = 23.
                                    Graphics2D.DrawCharacter(backColour, '▄', x + i - 48, (int)(y + (z - 64) * 0.5f));
                                    break;
                                // frontColour
                                case 2:
                                    Graphics2D.DrawCharacter(frontColour, '▄', x + i - 48, (int)(y + (z - 64) * 0.5f));
                                    break;
                            }
                            break;
                        // backColour
                        case 1:
                            switch (circleBuffer[i, z + 1])
                            {
                                // empty
                                case 0:
                                    Graphics2D.DrawCharacter(backColour, '▀', x + i - 48, (int)(y + (z - 64) * 0.5f));
                                    break;
                                // backColour
                                case 1:
                                    // Both halves share a colour, so a full block is used instead
                                    // of a half-block.
                                    Graphics2D.DrawCharacter(backColour, backColour, '█', x + i - 48, (int)(y + (z - 64) * 0.5f));
                                    break;
                                // frontColour
                                case 2:
                                    // Upper half is back colour and lower half is front colour, so
                                    // the lower half-block takes the front colour and the cell
                                    // background supplies the upper half.
                                    Graphics2D.DrawCharacter(frontColour, backColour, '▄', x + i - 48, (int)(y + (z - 64) * 0.5f));
                                    break;
                            }
                            break;
                        // frontColour
                        case 2:
                            switch (circleBuffer[i, z + 1])
                            {
                                // empty
                                case 0:
                                    Graphics2D.DrawCharacter(frontColour, '▀', x + i - 48, (int)(y + (z - 64) * 0.5f));
                                    break;
                                // backColour
                                case 1:
                                    // Upper half is front colour over a back-coloured cell, so the
                                    // upper half-block is used.
                                    Graphics2D.DrawCharacter(frontColour, backColour, '▀', x + i - 48, (int)(y + (z - 64) * 0.5f));
                                    break;
                                // frontColour
                                case 2:
                                    Graphics2D.DrawCharacter(frontColour, frontColour, '█', x + i - 48, (int)(y + (z - 64) * 0.5f));
                                    break;
                            }
                            break;
                    }
                }
            }
        }

        /**
		 * Create circle outline
		 * 
		 * @param short
		 *            frontColour
		 * @param int
		 *            x
		 * @param int
		 *            y
		 * @param int
		 *            radius
		 * @param char
		 *            character
		 */
        public static void DrawCircle(short frontColour, int x, int y, int radius, char character)
        {
            // Outline overload that steps around the circle every 3 degrees.
            DrawCircle(frontColour, x, y, radius, character, 3);
        }

        /**
		 * Create circle outline
		 * 
		 * @param short
		 *            frontColour
		 * @param int
		 *            x
		 * @param int
		 *            y
		 * @param int
		 *            radius
		 * @param char
		 *            character
		 */
        public static void DrawCircle(short frontColour, int x, int y, int radius, char character, int increment)
        {
            // Plots one character per angle step directly to the screen with no buffer, so larger
            // increments give sparser outlines; an increment of 0 or less never ends the loop.
            for (var k = 0; k < 360; k += increment)
            {
                // 0.017453292519943295 is pi / 180 and converts degrees to radians; angle 0 starts
                // at the top because Y uses negative cosine.
                var circleChangeX = (int)(global::System.Math.Sin(k * 0.017453292519943295) * radius);
                // Y is halved because console cells are about twice as tall as wide, so the
                // outline looks round. Example: radius 10 gives a vertical half-span of 5 rows.
                var circleChangeY = (int)(-global::System.Math.Cos(k * 0.017453292519943295) * radius * 0.5f);

                Graphics2D.DrawCharacter(frontColour, character, x + circleChangeX, y + circleChangeY);
            }
        }

        /**
		 * Create circle outline
		 * 
		 * @param short
		 *            frontColour
		 * @param int
		 *            x
		 * @param int
		 *            y
		 * @param int
		 *            radius
		 * @param char
		 *            character
		 */
        public static void DrawCircle(short frontColour, short backColour, int x, int y, int radius, char character)
        {
            // Outline overload with a back colour that steps every 3 degrees.
            DrawCircle(frontColour, backColour, x, y, radius, character, 3);
        }

        /**
		 * Create circle outline
		 * 
		 * @param short
		 *            frontColour
		 * @param int
		 *            x
		 * @param int
		 *            y
		 * @param int
		 *            radius
		 * @param char
		 *            character
		 */
        public static void DrawCircle(short frontColour, short backColour, int x, int y, int radius, char character, int increment)
        {
            // Same plotting as the single-colour outline, but each character also sets the cell
            // background colour.
            for (var k = 0; k < 360; k += increment)
            {
                var circleChangeX = (int)(global::System.Math.Sin(k * 0.017453292519943295) * radius);
                var circleChangeY = (int)(-global::System.Math.Cos(k * 0.017453292519943295) * radius * 0.5f);

                Graphics2D.DrawCharacter(frontColour, backColour, character, x + circleChangeX, y + circleChangeY);
            }
        }

        /**
         * Create circle
         * 
         * @param short
         *            colour
         * @param int
         *            x
         * @param int
         *            y
         * @param int
         *            radius
         */
        public static void DrawCircle(short colour, int x, int y, int radius)
        {
            // The buffer is 96 rows wide around a centre at 48, so the radius is capped at 47 to
            // keep 48 + offset inside 0..95. Negative radii are not checked.
            if(radius >= 48)
            {
                radius = 47;
            }

            ClearCircleBuffer();

            // Only the ring at the exact radius is marked, every 3 degrees; Y is not halved here
            // because each buffer column is already a half-cell.
            for (var i = 0; i < 360; i += 3)
            {
                var circleChangeX = (int)(global::System.Math.Sin(i * 0.017453292519943295) * radius);
                var circleChangeY = (int)(-global::System.Math.Cos(i * 0.017453292519943295) * radius);

                // Offsets are relative to the buffer centre at row 48 and column 64; with radius
                // at most 47 the column index stays within 17..111 of 0..127.
                circleBuffer[48 + circleChangeX, 64 + circleChangeY] = 1;
            }

            // Front and back colour are the same, so every marked half-cell draws in one colour.
            DrawCircleBuffer(colour, colour, x, y);
        }

        /**
         * Create filled circle
         * 
         * @param short
         *            colour
         * @param int
         *            x
         * @param int
         *            y
         * @param int
         *            radius
         */
        public static void DrawFilledCircle(short colour, int x, int y, int radius)
        {
            // Capped at 47 for the same buffer-bounds reason as the outline circle.
            if (radius >= 48)
            {
                radius = 47;
            }

            ClearCircleBuffer();

            // Every degree and half-unit radius step is visited so adjacent rays overlap and the
            // disc has no gaps near the rim.
            for (var i = 0; i < 360; ++i)
            {
                // Radius starts at 1 and goes up to radius + 0.5 in half steps; the centre cell is
                // still filled because the truncated offsets of the first step reach 0.
                for (var z = 1f; z <= radius + 0.5f; z += 0.5f)
                {
                    var circleChangeX = (int)(global::System.Math.Sin(i * 0.017453292519943295) * z);
                    var circleChangeY = (int)(-global::System.Math.Cos(i * 0.017453292519943295) * z);

                    circleBuffer[48 + circleChangeX, 64 + circleChangeY] = 1;
                }
            }

            DrawCircleBuffer(colour, colour, x, y);
        }

        /**
         * Create a slice of a filled circle
         * 
         * @param short
         *            colour
         * @param int
         *            x
         * @param int
         *            y
         * @param int
         *            radius
         * @param int
         *            fromAngle
         * @param int
         *            toAngle
         */
        public static void DrawPieSlice(short colour, int x, int y, int radius, int fromAngle, int toAngle)
        {
            // Capped at 47 for the same buffer-bounds reason as the other buffer shapes.
            if (radius >= 48)
            {
                radius = 47;
            }

            ClearCircleBuffer();

            // Fills from fromAngle up to but not including toAngle in 3-degree rays; if toAngle is
            // not greater than fromAngle nothing is marked and the call only clears the buffer.
            for (var i = fromAngle; i < toAngle; i += 3)
            {
                // Same half-unit radial fill as the filled circle, limited to the slice's angles.
                for (var z = 1f; z <= radius + 0.5f; z += 0.5f)
                {
                    var circleChangeX = (int)(global::System.Math.Sin(i * 0.017453292519943295) * z);
                    var circleChangeY = (int)(-global::System.Math.Cos(i * 0.017453292519943295) * z);

                    circleBuffer[48 + circleChangeX, 64 + circleChangeY] = 1;
                }
            }

            DrawCircleBuffer(colour, colour, x, y);
        }

        /**
         * Draw random static stars
         * 
         * @param System
         *            system
         */
        public static void DrawSystemStars(System system)
        {
            //change the gap between character movement
            var gap = 1;

            //distance influences the gap
            var distance = system.x * system.x + system.z * system.z;

            // Gap starts at 1 and grows with the system's distance from the origin, so farther
            // systems show fewer stars. Example: x = 30, z = 40 gives sqrt(2500) / 3 = 16.
            if (distance > 0)
            {
                gap = (int)(global::System.Math.Sqrt(distance) / 3);
            }

            // A small distance makes the division give 0, which would make the modulo below divide
            // by zero, so the gap is forced back to at least 1.
            if (gap <= 0)
            {
                gap = 1;
            }

            for (short x = 0; x < ProgramState.screenWidth; ++x)
            {
                for (short y = 0; y < ProgramState.screenHeight; ++y)
                {
                    // Only star cells whose x + y is a multiple of the gap are drawn, which thins
                    // the field evenly.
                    if (stars[x, y] > 0 && (x + y) % gap == 0)
                    {
                        // Adding inSystem shifts the field per system and subtracting the camera
                        // makes the stars scroll against camera movement.
                        var drawX = x + GameState.inSystem - GameState.systemCamPosX;
                        var drawY = y + GameState.inSystem - GameState.systemCamPosZ;

                        // The shifted position is wrapped into 0..screenWidth - 1 so stars that
                        // leave one edge reappear on the other.
                        while(drawX < 0)
                        {
                            drawX += ProgramState.screenWidth;
                        }
                        for (; drawX >= ProgramState.screenWidth; drawX -= ProgramState.screenWidth) { }

                        while (drawY < 0)
                        {
                            drawY += ProgramState.screenHeight;
                        }
                        for (; drawY >= ProgramState.screenHeight; drawY -= ProgramState.screenHeight) { }

                        // Star value 1 draws in colour 15, 2 in colour 7, and anything higher in
                        // colour 8.
                        Graphics2D.DrawCharacter(stars[x, y] == 1 ? (short)15 : stars[x, y] == 2 ? (short)7 : (short)8, ProgramState.wipeColour, '·', drawX, drawY);
                    }
                }
            }
        }

        /**
		 * Draws a number of visible entities inside a star system
		 * 
		 * @param System
		 *            system
		 * @param Entity
		 *            entity
		 * @param boolean
		 *            systemLit
		 */
        public static void DrawBackground(System system, Entity entity, bool systemLit)
        {
            //draw the static star background
            DrawBodyStars(system, entity);

            if(entity != null)
            {
                //move things at a different speed than the background
                int planetDisplacement;

                // Types 2, 3 and 12 take a displacement tied to the entity's editable width plus
                // the body camera X, so the background moves with that surface; every other type
                // uses the body camera X alone.
                switch (entity.type)
                {
                    //move the same as the planet surface
                    case 2:
                    case 3:
                    case 12:
                        planetDisplacement = entity.GetEditableWidth() + GameState.bodyCamPosX - entity.GetEditableWidth() / 2;
                        break;
                    default:
                        planetDisplacement = GameState.bodyCamPosX;
                        break;
                }

                // Any non-zero perspective draws the background from the entity's own position;
                // perspective 0 offsets the camera by a tenth of the displacement and 10 units in
                // Z, and only when background entities are enabled.
                if (GameState.perspective != 0)
                {
                    DrawBackgroundEntities(system, entity.x, entity.z, systemLit);
                }
                else if (ProgramState.drawBackgroundEntities)
                {
                    // The Z offset is -10 or +10 depending on flipSide, which places the camera on
                    // the side being viewed.
                    DrawBackgroundEntities(system, (int)(entity.x + planetDisplacement * 0.1f), entity.z + (!GameState.flipSide ? -10 : 10), systemLit);
                }
            }
        }

        /**
         * Draw static stars based on the angle the player is currently facing and also fly about if the ship is moving through space
         * 
         * @param System
         *            system
         * @param Entity
         *            entity
         */
        public static void DrawBodyStars(System system, Entity entity)
        {
            //how far appart the dots are
            var gap = 1;

            //distance influences the gap
            var distance = system.x * system.x + system.z * system.z;

            // Gap from distance and the clamp to at least 1 follow the same rule as the system
            // star field, which keeps the modulo below from dividing by zero.
            if (distance > 0)
            {
                gap = (int)(global::System.Math.Sqrt(distance) / 3);
            }

            if (gap <= 0)
            {
                gap = 1;
            }

            // Vertical drift of the star field is a quarter of the body camera Z.
            var shipBulletHolesMoveSpeed = GameState.bodyCamPosZ / 4;

            int angleDiffScreens;
            // Converts the camera heading into a horizontal shift across a field two screens wide;
            // with an entity, the entity's angle is also included.
            if (entity == null)
            {
                angleDiffScreens = (int)((360d - (GameState.camera3dAngleY * 3d) / 360d) * ProgramState.screenWidth * 2);
            }
            else
            {
                angleDiffScreens = (int)((360d - ((entity.angle - (GameState.camera3dAngleY * 3d)) / 360d)) * ProgramState.screenWidth * 2);
            }

            // The star array here is two screens wide so the field can rotate a full turn without
            // repeating within view.
            for (short x = 0; x < ProgramState.screenWidth * 2; ++x)
            {
                for (short y = 0; y < ProgramState.screenHeight; ++y)
                {
                    if (GameState.stars[x, y] > 0 && (x + y) % gap == 0)
                    {
                        var drawX = x + GameState.inSystem + GameState.bodyCamPosX - angleDiffScreens;
                        var drawY = y + GameState.inSystem - shipBulletHolesMoveSpeed - (int)GameState.camera3dAngleX;

                        // On the flipped side the field is read from the second screen-width half.
                        var arrayOffsetX = GameState.flipSide ? ProgramState.screenWidth : 0;

                        var newTakenX = drawX - arrayOffsetX;
                        var newTakenY = drawY;

                        // X wraps over two screen widths to match the field width, while Y wraps
                        // over one screen height.
                        while (newTakenX < 0)
                        {
                            newTakenX += ProgramState.screenWidth * 2;
                        }
                        for (; newTakenX >= ProgramState.screenWidth * 2; newTakenX -= ProgramState.screenWidth * 2) { }

                        while (newTakenY < 0)
                        {
                            newTakenY += ProgramState.screenHeight;
                        }
                        for (; newTakenY >= ProgramState.screenHeight; newTakenY -= ProgramState.screenHeight) { }

                        Graphics2D.DrawCharacter(GameState.stars[x, y] == 1 ? (short)15 : GameState.stars[x, y] == 2 ? (short)7 : (short)8, ProgramState.wipeColour, '.', newTakenX, newTakenY);
                    }
                }
            }

            //shooting star
            if (GameState.shootingStarX >= 0 && GameState.shootingStarX < ProgramState.screenWidth && GameState.shootingStarY >= 0 && GameState.shootingStarY < ProgramState.screenHeight)
            {
                Graphics2D.DrawCharacter('\\', GameState.shootingStarX, GameState.shootingStarY);
            }
        }

        /**
         * Draw entities that aren't affected by normal draw, background
         * 
         * @param System
         *            system
         * @param int
         *            cameraX
         * @param int
         *            cameraZ
         */
        private static void DrawBackgroundEntities(System system, int cameraX, int cameraZ, bool systemLit)
        {
            //ship direction influence depends on zoom
            var zoom3dAngleMultiplier = 90;

            // At zoom 100 the ship's direction turns the view a third as much as at other zoom
            // levels.
            if (GameState.zoom == 100)
            {
                zoom3dAngleMultiplier = 30;
            }
            else
            {
                zoom3dAngleMultiplier = 90;
            }

            // Perspective 0 faces straight ahead at 0 or 180 degrees depending on side; other
            // perspectives derive the view angle from the camera heading plus a zoom-weighted ship
            // direction. The value is kept in GameState because the body drawers read it to shade
            // toward the camera.
            GameState.transientCameraAngleY = GameState.perspective == 0 ? (!GameState.flipSide ? 0 : 180) : 360d - (GameState.camera3dAngleY + 90d) - (GameState.shipDirection * zoom3dAngleMultiplier);

            //planets background position
            var counter = 0;
            // Entities are drawn in two passes around the central object: first the far side, then
            // the centre, then the near side, so near bodies overlap the centre and far bodies sit
            // behind it.
            var entities = system.entities;

            foreach (var e in entities)
            {
                //can be null
                if (e == null)
                {
                    // The counter advances even for skipped slots so it stays equal to the array
                    // index, which is what inEntity and the rock and ring seeds depend on.
                    ++counter;
                    continue;
                }

                //skip entity player is closest to
                if (counter == GameState.inEntity)
                {
                    // The entity the player is at is skipped here because it is drawn separately.
                    ++counter;
                    continue;
                }

                //is body in correct postion on x z axis
                if ((!GameState.flipSide && e.z <= 0) || (GameState.flipSide && e.z > 0))
                {
                    //work out distance from players camera
                    var distanceFromCamera = global::System.Math.Sqrt((cameraX - e.x) * (cameraX - e.x) + (cameraZ - e.z) * (cameraZ - e.z));
                    var drawX = Graphics3D.GetDrawX(e.x, e.z, cameraX, cameraZ, GameState.transientCameraAngleY);
                    // Y moves with the body camera Z and is pulled back by a share that shrinks
                    // with distance. At distance 0 this divides by zero, giving an infinite value
                    // before the int cast.
                    var drawY = (int)(ProgramState.midScreenY - GameState.bodyCamPosZ + GameState.bodyCamPosZ / distanceFromCamera);

                    if (GameState.perspective == 1)
                    {
                        drawY = ProgramState.midScreenY;
                    }

                    // Far bodies use 50 / distance, half the scale of the near pass. Example:
                    // distance 25 gives scale 2.
                    var scale = (float)(50 / distanceFromCamera);

                    // Only bodies up to half a screen beyond either edge are drawn, so large
                    // bodies can still overlap the edge.
                    if (drawX > -ProgramState.midScreenX && drawX < ProgramState.screenWidth + ProgramState.midScreenX)
                    {
                        switch (e.type)
                        {
                            //asteroid field/rocks
                            case 1:
                                DrawRocks(e, drawX, drawY, false, counter, scale);
                                break;
                            //small moon
                            case 2:
                                DrawMoon(e, drawX, drawY, false, systemLit, false, scale);
                                break;
                            //planet
                            case 3:
                                DrawPlanet(e, drawX, drawY, false, systemLit, false, scale);
                                break;
                            //gas giant
                            case 4:
                                DrawGasGiant(e, drawX, drawY, false, systemLit, false, counter, scale);
                                break;
                            //space station
                            case 5:
                                DrawEntityAsCharacter(e, drawX, drawY, false);
                                break;
                            //star port planet
                            case 6:
                                DrawEntityAsCharacter(e, drawX, drawY, false);
                                break;
                            //star port
                            case 7:
                                DrawEntityAsCharacter(e, drawX, drawY, false);
                                break;
                            //guttelus
                            case 8:
                                DrawGuttelus(e, drawX, drawY, false, systemLit);
                                break;
                            //drengelus
                            case 9:
                                DrawDrengelus(e, drawX, drawY, false, systemLit);
                                break;
                            //beacon
                            case 10:
                                DrawEntityAsCharacter(e, drawX, drawY, false);
                                break;
                            //strange slimey objects
                            case 11:
                                DrawEntityAsCharacter(e, drawX, drawY, false);
                                break;
                            //comet
                            case 12:
                                DrawComet(e, drawX, drawY, false, systemLit, false, scale);
                                break;
                            default:
                                DrawEntityAsCharacter(e, drawX, drawY, false);
                                break;
                        }
                    }
                }

                // Index advances for every drawn or filtered entity.
                ++counter;
            }

            //check draw centre objects X axis

            //work out distance from players camera
            var distanceFromCentreCamera = global::System.Math.Sqrt((cameraX * cameraX) + (cameraZ * cameraZ));
            var drawCentreX = Graphics3D.GetDrawX(0, 0, cameraX, cameraZ, GameState.transientCameraAngleY);
            var drawCentreY = (int)(ProgramState.midScreenY - GameState.bodyCamPosZ + GameState.bodyCamPosZ / distanceFromCentreCamera);

            if (GameState.perspective == 1)
            {
                drawCentreY = ProgramState.midScreenY;
            }

            // Centre scale uses the same 50 / distance as the far pass.
            var scaleCentre = (float)(50 / distanceFromCentreCamera);

            //draw objects at centre
            DrawCentre(system.type, drawCentreX, drawCentreY, false, scaleCentre);

            //planets background position
            counter = 0;
            entities = system.entities;

            foreach (var e in entities)
            {
                //can be null
                if (e == null)
                {
                    ++counter;
                    continue;
                }

                //skip entity player is closest to
                if (counter == GameState.inEntity)
                {
                    ++counter;
                    continue;
                }

                //is body in correct side
                if ((GameState.flipSide && e.z <= 0) || (!GameState.flipSide && e.z > 0))
                {
                    //work out distance from players camera
                    var distanceFromCamera = global::System.Math.Sqrt((cameraX - e.x) * (cameraX - e.x) + (cameraZ - e.z) * (cameraZ - e.z));
                    var drawX = Graphics3D.GetDrawX(e.x, e.z, cameraX, cameraZ, GameState.transientCameraAngleY);
                    var drawY = (int)(ProgramState.midScreenY - GameState.bodyCamPosZ + GameState.bodyCamPosZ / distanceFromCamera);

                    if (GameState.perspective == 1)
                    {
                        drawY = ProgramState.midScreenY;
                    }

                    // Near bodies use 100 / distance, twice the far-pass scale, so they appear
                    // larger.
                    var scale = (float)(100 / distanceFromCamera);

                    if (drawX > -ProgramState.midScreenX && drawX < ProgramState.screenWidth + ProgramState.midScreenX)
                    {
                        switch (e.type)
                        {
                            //asteroid field/rocks
                            case 1:
                                DrawRocks(e, drawX, drawY, false, counter, scale);
                                break;
                            //small moon
                            case 2:
                                DrawMoon(e, drawX, drawY, false, systemLit, false, scale);
                                break;
                            //planet
                            case 3:
                                DrawPlanet(e, drawX, drawY, false, systemLit, false, scale);
                                break;
                            //gas giant
                            case 4:
                                DrawGasGiant(e, drawX, drawY, false, systemLit, false, counter, scale);
                                break;
                            //space station
                            case 5:
                                DrawEntityAsCharacter(e, drawX, drawY, false);
                                break;
                            //star port planet
                            case 6:
                                DrawEntityAsCharacter(e, drawX, drawY, false);
                                break;
                            //star port
                            case 7:
                                DrawEntityAsCharacter(e, drawX, drawY, false);
                                break;
                            //guttelus
                            case 8:
                                DrawGuttelus(e, drawX, drawY, false, systemLit);
                                break;
                            //drengelus
                            case 9:
                                DrawDrengelus(e, drawX, drawY, false, systemLit);
                                break;
                            //beacon
                            case 10:
                                DrawEntityAsCharacter(e, drawX, drawY, false);
                                break;
                            //strange slimey objects
                            case 11:
                                DrawEntityAsCharacter(e, drawX, drawY, false);
                                break;
                            //comet
                            case 12:
                                DrawComet(e, drawX, drawY, false, systemLit, false, scale);
                                break;
                            default:
                                DrawEntityAsCharacter(e, drawX, drawY, false);
                                break;
                        }
                    }
                }

                ++counter;
            }
        }

        /**
		 * Draw background image
		 * 
		 * @param byte
		 *            type
		 * @param int
		 *            centrePosX
		 * @param int
		 *            centrePosY
		 * @param boolean
		 *            fromAbove
		 * @param float
		 *            scale
		 */
        public static void DrawCentre(byte type, int centrePosX, int centrePosY, bool fromAbove, float scale)
        {
            // Types 0 to 16 are single objects; 17 to 52 are pairs that reuse single types through
            // DrawBinaryCentres. Types above 52 draw nothing.
            switch (type)
            {
                //unknown or none
                case 0:
                    break;
                //rocky field / asteroids
                case 1:
                    DrawFilledCircle(0, centrePosX, centrePosY, (int)(20f * scale) - 1);
                    break;
                //wormholes
                case 2:
                    DrawFilledCircle(15, centrePosX, centrePosY, (int)(20f * scale) - 1);
                    // The white disc is drawn first and the two swirls are drawn over it, running
                    // against the wormhole angle.
                    DrawSwirl(centrePosX, centrePosY, (int)(20f * scale), 2, 0.2f, 360f - GameState.wormholeAngle, '∙');

                    DrawSwirl(centrePosX, centrePosY, (int)(20f * scale), 2, 0.1f, 360f - GameState.wormholeAngle, '○');
                    break;
                //red worm hole
                case 3:
                    DrawWormHole(centrePosX, centrePosY, (int)(20f * scale), 2, GameState.wormholeAngle);
                    break;
                case 4:
                    // Types 4 to 6 draw the same small sun, with a radius of three times the
                    // scale.
                    DrawSun(15, 11, centrePosX, centrePosY, (int)(3f * scale));
                    break;
                case 5:
                    DrawSun(15, 11, centrePosX, centrePosY, (int)(3f * scale));
                    break;
                case 6:
                    DrawSun(15, 11, centrePosX, centrePosY, (int)(3f * scale));
                    break;
                //nebula central
                case 7:
                    // Nebula radius is 600 times scale, and the spin per step is 0.1 times the
                    // last digit of inSystem; a digit of 0 gives 0, which DrawNebula raises to
                    // 0.1.
                    DrawNebula(centrePosX, centrePosY, (int)(150f * scale * 4f), 2, 0.1f * (GameState.inSystem % 10));
                    break;
                //sun for planet
                case 8:
                    DrawSun(0, 8, centrePosX, centrePosY, (int)(7f * scale));
                    break;
                case 9:
                    DrawSun(8, 4, centrePosX, centrePosY, (int)(7f * scale));
                    break;
                case 10:
                    DrawSun(6, 4, centrePosX, centrePosY, (int)(7f * scale));
                    break;
                case 11:
                    DrawSun(15, 7, centrePosX, centrePosY, (int)(7f * scale));
                    break;
                case 12:
                    DrawSun(14, 6, centrePosX, centrePosY, (int)(11f * scale));
                    break;
                case 13:
                    DrawSun(12, 4, centrePosX, centrePosY, (int)(13f * scale));
                    break;
                case 14:
                    DrawSun(11, 1, centrePosX, centrePosY, (int)(15f * scale));
                    break;
                case 15:
                    DrawSun(12, 4, centrePosX, centrePosY, (int)(21f * scale));
                    break;
                case 16:
                    DrawSun(11, 1, centrePosX, centrePosY, (int)(19f * scale));
                    break;
                
                //2x multi star
                case 17:
                    // Each pair names two single centre types with an orbit radius for each; for
                    // example 1 and 20 is an asteroid field orbiting at radius 20.
                    DrawBinaryCentres(1, 20, 1, 20, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 18:
                    DrawBinaryCentres(1, 20, 8, 7, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 19:
                    DrawBinaryCentres(1, 20, 9, 7, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 20:
                    DrawBinaryCentres(1, 20, 10, 7, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 21:
                    DrawBinaryCentres(1, 20, 11, 7, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 22:
                    DrawBinaryCentres(1, 20, 12, 11, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 23:
                    DrawBinaryCentres(1, 20, 13, 13, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 24:
                    DrawBinaryCentres(1, 20, 14, 15, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 25:
                    DrawBinaryCentres(8, 7, 8, 7, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 26:
                    DrawBinaryCentres(8, 7, 9, 7, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 27:
                    DrawBinaryCentres(8, 7, 10, 7, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 28:
                    DrawBinaryCentres(8, 7, 11, 7, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 29:
                    DrawBinaryCentres(8, 7, 12, 11, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 30:
                    DrawBinaryCentres(8, 7, 13, 13, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 31:
                    DrawBinaryCentres(8, 7, 14, 15, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 32:
                    DrawBinaryCentres(9, 7, 9, 7, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 33:
                    DrawBinaryCentres(9, 7, 10, 7, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 34:
                    DrawBinaryCentres(9, 7, 11, 7, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 35:
                    DrawBinaryCentres(9, 7, 12, 11, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 36:
                    DrawBinaryCentres(9, 7, 13, 13, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 37:
                    DrawBinaryCentres(9, 7, 14, 15, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 38:
                    DrawBinaryCentres(10, 7, 10, 7, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 39:
                    DrawBinaryCentres(10, 7, 11, 7, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 40:
                    DrawBinaryCentres(10, 7, 12, 11, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 41:
                    DrawBinaryCentres(10, 7, 13, 13, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 42:
                    DrawBinaryCentres(10, 7, 14, 15, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 43:
                    DrawBinaryCentres(11, 7, 11, 7, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 44:
                    DrawBinaryCentres(11, 7, 12, 11, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 45:
                    DrawBinaryCentres(11, 7, 13, 13, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 46:
                    DrawBinaryCentres(11, 7, 14, 15, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 47:
                    DrawBinaryCentres(12, 11, 12, 11, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 48:
                    DrawBinaryCentres(12, 11, 13, 13, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 49:
                    DrawBinaryCentres(12, 11, 14, 15, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 50:
                    DrawBinaryCentres(13, 13, 13, 13, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 51:
                    DrawBinaryCentres(13, 13, 14, 15, centrePosX, centrePosY, fromAbove, scale);
                    break;
                case 52:
                    DrawBinaryCentres(14, 15, 14, 15, centrePosX, centrePosY, fromAbove, scale);
                    break;
            }
        }

        /**
         * Draw a special wormhole effect
		 * 
		 * @param x
		 *            x star position
		 * @param y
		 *            y star position
		 * @param radius
		 *            how far from star position
		 * @param gapSize
		 *            speed of animation
		 * @param masterAngleOffset
		 *            final angle
		 */
        public static void DrawWormHole(int x, int y, int radius, int gapSize, float masterAngleOffset)
        {
            // The light layer is drawn before the dense layer, so the dense layer's characters win
            // where they overlap.
            DrawSwirl(x, y, radius, gapSize, 0.2f, masterAngleOffset, '░');

            DrawSwirl(x, y, radius, gapSize, 0.1f, masterAngleOffset, '▓');
        }

        /**
		 * Draw a star
		 * 
		 * @param short
		 *            frontColour
		 * @param short
		 *            backColour
		 * @param int
		 *            x
		 * @param int
		 *            y
		 * @param int
		 *            radius
		 */
        public static void DrawSun(short frontColour, short backColour, int x, int y, int radius)
        {
            // Capped at 47 for the same buffer-bounds reason as the other buffer shapes.
            if(radius >= 48)
            {
                radius = 47;
            }
            
            ClearCircleBuffer();

            //new increments for star
            var increment = 2;

            // Suns larger than radius 6 are sampled every degree instead of every 2 so the larger
            // disc has no gaps.
            if (radius > 6)
            {
                increment = 1;
            }

            //true circle
            for (var i = 0; i < 360; i += increment)
            {
                for (var z = 1f; z <= radius + 0.5f; z += 0.5f)
                {
                    var circleChangeX = (int)(global::System.Math.Sin(i * 0.017453292519943295) * z);
                    var circleChangeY = (int)(-global::System.Math.Cos(i * 0.017453292519943295) * z);

                    // Each half-cell randomly gets the back or front colour, so the surface
                    // flickers each frame.
                    circleBuffer[48 + circleChangeX, 64 + circleChangeY] = (byte)(1 + random.Next(2));
                }
            }

            DrawCircleBuffer(frontColour, backColour, x, y);
        }

        /**
         * Draw animated nebula
		 * 
		 * @param x
		 *            x star position
		 * @param y
		 *            y star position
		 * @param radius
		 *            how far from star position
		 * @param gapSize
		 *            speed of animation
		 * @param masterAngleOffset
		 *            final angle
		 */
        public static void DrawNebula(int x, int y, int radius, int gapSize, float masterAngleOffset)
        {
            // A non-positive offset would stop the pattern rotating, so it is raised to 0.1.
            if (masterAngleOffset <= 0)
            {
                masterAngleOffset = 0.1f;
            }

            // The radius is split into thirds: the inner third draws colour 1, the middle third
            // colour 4, and the outer third colour 5.
            var midRadius = radius / 3;
            var highRadius = 2 * midRadius;
            var angle = 0f;

            // Rings are drawn from the centre outward in steps of gapSize; a gapSize of 0 or less
            // never ends the loop.
            for (var z = 1; z <= radius; z += gapSize)
            {
                // Each ring starts where the accumulated angle left off, which twists the rings
                // into a spiral.
                var angleRadial = (int)angle;

                short colour;

                //colour depending on radius
                if (z < midRadius)
                {
                    colour = 1;
                }
                else if (z < highRadius)
                {
                    colour = 4;
                }
                else
                {
                    colour = 5;
                }

                //no gap, make it more circular, make animated
                for (var xCounter = angleRadial; xCounter < 360 + angleRadial; xCounter += radius + 1 - z)
                {
                    var changeAngleX = (int)(global::System.Math.Sin(xCounter * 0.017453292519943295) * z);
                    var changeAngleY = (int)(-global::System.Math.Cos(xCounter * 0.017453292519943295) * z * 0.5f);

                    //wrap x and y values
                    var drawX = x + changeAngleX;
                    var drawY = y + changeAngleY;

                    // Points past an edge wrap to the opposite side instead of being dropped.
                    while (drawX < 0)
                    {
                        drawX += ProgramState.screenWidth;
                    }
                    for (; drawX >= ProgramState.screenWidth; drawX -= ProgramState.screenWidth) { }

                    while (drawY < 0)
                    {
                        drawY += ProgramState.screenHeight;
                    }
                    for (; drawY >= ProgramState.screenHeight; drawY -= ProgramState.screenHeight) { }

                    Graphics2D.DrawCharacter(colour, '≡', drawX, drawY);

                    // The angle grows per point drawn, so larger rings add more twist.
                    angle += masterAngleOffset;
                }
            }
        }

        /**
		 * Draw binary star centre
		 * 
		 * @param byte
		 *            centreA
		 * @param int
		 *            radiusA
		 * @param byte
		 *            centreB
		 * @param int
		 *            radiusB
		 * @param int
		 *            centrePosX
		 * @param int
		 *            centrePosY
		 * @param boolean
		 *            fromAbove
		 * @param float
		 *            scale
		 */
        private static void DrawBinaryCentres(byte centreA, int radiusA, byte centreB, int radiusB, int centrePosX, int centrePosY, bool fromAbove, float scale)
        {
            // Both stars circle once every 360 clock ticks.
            var angle = (int)(GameState.cosmosClock % 360);

            var cosAngle = global::System.Math.Cos(angle * 0.017453292519943295);
            var sinAngle = global::System.Math.Sin(angle * 0.017453292519943295);

            // From above, the pair orbits on an ellipse (X doubled for cell aspect); from the side
            // only X moves, so they sweep left and right through each other.
            if (fromAbove)
            {
                DrawCentre(centreA, centrePosX + (int)(cosAngle * radiusA * scale * 2), centrePosY + (int)(sinAngle * radiusA * scale), fromAbove, scale);

                //opposite angle
                DrawCentre(centreB, centrePosX + (int)(cosAngle * radiusB * -scale * 2), centrePosY + (int)(sinAngle * radiusB * -scale), fromAbove, scale);
            }
            else
            {
                DrawCentre(centreA, centrePosX + (int)(cosAngle * radiusA * scale * 2), centrePosY, fromAbove, scale);

                //opposite angle
                DrawCentre(centreB, centrePosX + (int)(cosAngle * radiusB * -scale * 2), centrePosY, fromAbove, scale);
            }
        }

        /**
         * Draw background planet
         */
        public static void DrawBackgroundPlanet()
        {
            // The heading picks a position across a skybox three screen widths wide; the +90
            // aligns it with the heading used elsewhere.
            var positionInSkyBox = (int)(((360d + GameState.camera3dAngleY + 90d) / 360d) * ProgramState.screenWidth * 3);
            var yPos = -(int)(ProgramState.halfMidScreenY + GameState.camera3dAngleX);

            //used to shift the background around the planet
            var xPos = ProgramState.screenWidth - positionInSkyBox;
            yPos = (int)(ProgramState.midScreenY + yPos - GameState.camera3dAngleX);

            // X wraps over four screen widths; the -32 offset shifts the image when drawn.
            while (xPos < 0)
            {
                xPos += ProgramState.screenWidth * 4;
            }
            for (; xPos >= ProgramState.screenWidth * 4; xPos -= ProgramState.screenWidth * 4) { }

            ImageDrawUtil.DrawImage(Resource.planetSkybox, xPos - 32, yPos);
        }

        /**
         * Draw animated galaxy
         * 
         * @param x
         *            x star position
         * @param y
         *            y star position
         * @param radius
         *            how far from star position
         * @param masterAngleOffset
         *            final angle
         */
        public static void DrawGalaxy(int x, int y, int radius, float masterAngleOffset)
        {
            //hollow outer part of galaxy
            DrawSwirl(x, y, radius, 5, 0.2f, masterAngleOffset, '░');
            // Several light layers with different twists overlap to build the hollow outer arms.
            DrawSwirl(x, y, radius, 5, 0.3f, masterAngleOffset, '░');
            DrawSwirl(x, y, radius, 5, 0.4f, masterAngleOffset, '░');
            DrawSwirl(x, y, radius, 5, 0.5f, masterAngleOffset, '░');
            DrawSwirl(x, y, radius, 5, 0.6f, masterAngleOffset, '░');
            DrawSwirl(x, y, radius, 5, 0.8f, masterAngleOffset, '░');
            DrawSwirl(x, y, radius, 5, 0.9f, masterAngleOffset, '░');

            //filled outer part of galaxy
            DrawSwirl(x, y, radius, 25, 0.1f, masterAngleOffset, '▓');

            //filled inner part of galaxy
            DrawSwirl(x, y, radius, 3, 0.7f, masterAngleOffset, '▓');
        }

        /**
         * Draw animated swirl
         * Based on nebula code 
		 * 
		 * @param x
		 *            x star position
		 * @param y
		 *            y star position
		 * @param radius
		 *            how far from star position
		 * @param gapSize
		 *            speed of animation
		 * @param angleOffset
		 *            override angle offset
		 * @param masterAngleOffset
		 *            final angle
		 */
        public static void DrawSwirl(int x, int y, int radius, int gapSize, float angleOffset, float masterAngle, char character)
        {
            // A non-positive offset would stop the twist, so it is raised to 0.1.
            if (angleOffset <= 0)
            {
                angleOffset = 0.1f;
            }

            var midRadius = radius / 3;
            var highRadius = 2 * midRadius;

            // Each pass e steps the rings by e, so more passes add coarser rings on top; a gapSize
            // of 1 or less draws nothing.
            for (var e = 1; e < gapSize; ++e)
            {
                for (var z = 1; z <= radius; z += e)
                {
                    // masterAngle itself grows each step, and because it is a parameter the change
                    // carries into later rings and passes, which winds the spiral further out.
                    for (var masterAngleIncreasePerLoop = masterAngle; masterAngleIncreasePerLoop < 360f + masterAngle; masterAngleIncreasePerLoop += radius + e, masterAngle += angleOffset)
                    {
                        //make the lines a weird weobbly shape, rather then circular
                        var specialRadiusOffset = masterAngleIncreasePerLoop % 25;

                        short foregroundColour;

                        //used to make lines whiggle a bit
                        var radiusIncrease = 0f;

                        //colour depending on radius
                        if (z < midRadius + specialRadiusOffset)
                        {
                            foregroundColour = 15;
                            radiusIncrease = z;
                        }
                        else if (z < highRadius + specialRadiusOffset)
                        {
                            foregroundColour = 5;
                            radiusIncrease = z;
                        }
                        else
                        {
                            foregroundColour = 1;
                            // Outer points are pushed outward by up to 30 depending on the angle,
                            // which scatters the outer arm.
                            radiusIncrease = z + (masterAngleIncreasePerLoop % 7) * 5;
                        }

                        //which direction is the line facing, always change so can get a spiral shape
                        var changeAngleX = (int)(global::System.Math.Sin(masterAngleIncreasePerLoop * 0.017453292519943295) * radiusIncrease);
                        var changeAngleY = (int)(-global::System.Math.Cos(masterAngleIncreasePerLoop * 0.017453292519943295) * (radiusIncrease * 0.5f));

                        Graphics2D.DrawCharacter(foregroundColour, character, x + changeAngleX, y + changeAngleY);
                    }
                }
            }
        }

        /**
         * Draw planet or water ball
		 * 
		 * @param litColour
		 *            lit colour
		 * @param colour
		 *            unlit colour
		 * @param x
		 *            x position
		 * @param y
		 *            y position
		 * @param radius
		 *            size
		 * @param angleFromLight
		 *            angle from light source
		 * @param lightStrength
		 *            light strength
		 */
        public static void DrawSphere(short litColour, short colour, int x, int y, int radius, int angleFromLight, int lightStrength)
        {
            // Capped at 47 for the same buffer-bounds reason as the other buffer shapes.
            if (radius >= 48)
            {
                radius = 47;
            }
            
            ClearCircleBuffer();

            //true circle
            for (var i = 0; i < 360; ++i)
            {
                for (var z = 1f; z <= radius + 0.5f; z += 0.5f)
                {
                    var circleChangeX = (int)(global::System.Math.Sin(i * 0.017453292519943295) * z);
                    var circleChangeY = (int)(-global::System.Math.Cos(i * 0.017453292519943295) * z);

                    //replicate bresenham circle drawing so don't have to draw the whole circle
                    int angle = angleFromLight;

                    // Near 0 and 360 degrees, the light angle is moved by a full turn so the lit
                    // half-circle window can span the wrap point. Example: light 330 with i = 10
                    // becomes -30, so the window is -120..60.
                    if (i < 90 && angle + 90 > 360)
                    {
                        angle = angle - 360;
                    }
                    if (i > 270 && angle - 90 < 0)
                    {
                        angle = angle + 360;
                    }

                    //squish light spherically
                    var zLitAmount = radius - (global::System.Math.Sin((angle - i + 90) * 0.017453292519943295) * lightStrength);

                    //draw depending on light position
                    circleBuffer[48 + circleChangeX, 64 + circleChangeY] = i > angle - 90 && i < angle + 90 && z > zLitAmount ? (byte)1 : (byte)2;
                }
            }

            DrawCircleBuffer(litColour, colour, x, y);
        }
        
        /**
         * Draw planet or water ball with 2x width on top and bottom
         * 
         * @param short
         *            litColour
         * @param short
         *            colour
         * @param int
         *            x
         * @param int
         *            y
         * @param int
         *            radius
         * @param int
         *            angleFromLight
         */
        public static void DrawEgg(short litColour, short colour, int x, int y, int radius, int angleFromLight)
        {
            // Capped at 43 because the top is stretched 1.5 times up from buffer column 64, which
            // must stay inside the buffer like the other buffer shapes.
            if (radius >= 44)
            {
                radius = 43;
            }
            
            ClearCircleBuffer();

            //true circle
            for (var i = 0; i < 360; ++i)
            {
                for (var z = 1f; z <= radius + 0.5f; z += 0.5f)
                {
                    var circleChangeX = (int)(global::System.Math.Sin(i * 0.017453292519943295) * z);
                    var circleChangeY = (int)(-global::System.Math.Cos(i * 0.017453292519943295) * z);

                    //replicate bresenham circle drawing so don't have to draw the whole circle
                    int angle = angleFromLight;

                    // Same wrap of the light angle as DrawSphere, so the lit window can cross 0
                    // degrees.
                    if (i < 90 && angle + 90 > 360)
                    {
                        angle = angle - 360;
                    }
                    if (i > 270 && angle - 90 < 0)
                    {
                        angle = angle + 360;
                    }

                    //draw depending on light position
                    circleBuffer[48 + circleChangeX, 64 + circleChangeY] = i > angle - 90 && i < angle + 90 ? (byte)1 : (byte)2;

                    //double width on top and bottom
                    if(circleChangeY < 0)
                    {
                        circleBuffer[48 + circleChangeX, (int)(64 + (circleChangeY * 1.5))]   = i > angle - 90 && i < angle + 90 ? (byte)1 : (byte)2;
                        circleBuffer[48 + circleChangeX, (int)(64 + (circleChangeY * 1.5)) + 1] = i > angle - 90 && i < angle + 90 ? (byte)1 : (byte)2;
                    }
                }
            }

            DrawCircleBuffer(litColour, colour, x, y);
        }

        /**
		 * Draw atmosphere only in back colours Will be drawn on top of planet
		 * creating ring and depth effect in 3D environment
		 * 
		 * @param colour
		 *            back colour
		 * @param x
		 *            x position
		 * @param y
		 *            y position
		 * @param radiusMin
		 *            start at this radius
		 * @param radiusMax
		 *            end at this radius
		 */
        public static void DrawAtmosphere(short colour, int x, int y, int radiusMin, int radiusMax)
        {
            // Writes the background colour straight into the screen cells and keeps the
            // characters, so it can tint an existing planet.
            for (var i = 0; i < 360; ++i)
            {
                for (float z = radiusMin; z <= radiusMax + 0.5f; z += 0.5f)
                {
                    var drawX = x + (int)(global::System.Math.Sin(i * 0.017453292519943295) * z);
                    var drawY = y + (int)(-global::System.Math.Cos(i * 0.017453292519943295) * z * 0.5f);

                    // Cells off screen are skipped because the screen array is indexed directly
                    // here.
                    if (drawX >= 0 && drawX < ProgramState.screenWidth && drawY >= 0 && drawY < ProgramState.screenHeight)
                    {
                        Graphics2D.screen[drawX, drawY].BackColour = colour;
                    }
                }
            }
        }

        /**
         * Draw animated gas / giant big brother
         * 
         * @param primaryColour
         *            outer colour
         * @param secondaryColour
         *            inner colour
         * @param x
         *            x star position
         * @param y
         *            y star position
         * @param radius
         *            how far from star position
         * @param angleOffset
         *            override angle offset
         * @param masterAngleOffset
         *            final angle
         */
        public static void DrawGasGiantBackground(short primaryColour, short secondaryColour, int x, int y, int radius, float angleOffset, int masterAngleOffset)
        {
            var startAngle = 360f;
            var length = radius / 2;

            // Each ring is rotated by angleOffset more than the last, which twists the bands.
            for (var z = 1; z <= radius; ++z)
            {
                for (var i = (int)startAngle; i < 360f + startAngle; i += 3)
                {
                    var drawChangeX = (int)(global::System.Math.Sin((masterAngleOffset + i) * 0.017453292519943295) * z);
                    var drawChangeY = (int)(-global::System.Math.Cos((masterAngleOffset + i) * 0.017453292519943295) * z * 0.5f);

                    // Inside half the radius uses the secondary colour and outside uses the
                    // primary.
                    Graphics2D.DrawCharacter(z < length ? secondaryColour : primaryColour, '░', x + drawChangeX, y + drawChangeY);
                }

                startAngle -= angleOffset;
            }

            //draw centre
            Graphics2D.DrawCharacter(secondaryColour, '░', x, y);
        }

        /**
         * Draw planet, regular entity, no special drawing required
		 * 
		 * @param entity
		 *            entity to draw
		 * @param x
		 *            x position
		 * @param y
		 *            y position
		 * @param flash
		 *            should flash lock on animation
		 */
        public static void DrawEntityAsCharacter(Entity entity, int x, int y, bool flash)
        {
            if (ProgramState.showUi && ProgramState.flash && flash)
            {
                Graphics2D.DrawCharacter((short)1, '►', x - 1, y);
                Graphics2D.DrawCharacter((short)1, '◄', x + 1, y);
                Graphics2D.DrawCharacter((short)1, '▼', x, y - 1);
                Graphics2D.DrawCharacter((short)1, '▲', x, y + 1);
            }

            // Types missing from the character map leave the character as the default '\0'.
            Constant.ENTITY_CHARACTERS.TryGetValue(entity.type, out char entityCharacter);

            Graphics2D.DrawCharacter((short)15, entityCharacter, x, y);
        }

        /**
         * Draw asteroid field, entity has animated rock colours and characters
         * 
		 * @param entity
		 *            entity to draw
		 * @param x
		 *            x position
		 * @param y
		 *            y position
		 * @param flash
		 *            should flash lock on animation
         * @param index
         *            unique index
         * @param scale
         *            distance scale
         */
        public static void DrawRocks(Entity entity, int x, int y, bool flash, int index, float scale)
        {
            // Capped at scale 2, so the field is at most 6 by 6 cells.
            if (scale > 2f)
            {
                scale = 2f;
            }

            if (ProgramState.showUi && ProgramState.flash && flash)
            {
                Graphics2D.DrawCharacter((short)1, '►', x - 2, y);
                Graphics2D.DrawCharacter((short)1, '◄', x + 2, y);
                Graphics2D.DrawCharacter((short)1, '▼', x, y - 2);
                Graphics2D.DrawCharacter((short)1, '▲', x, y + 2);
            }

            //add random debri
            var halfWidth = (int)(3f * scale);
            var quaterWidth = halfWidth / 2;

            for (var z = 0; z < halfWidth; ++z)
            {
                for (var i = 0; i < halfWidth; ++i)
                {
                    // Only odd z and even i cells get debris, which makes a sparse checker
                    // pattern.
                    if (z % 2 != 0 && i % 2 != 1)
                    {
                        // The seed mixes the entity index with the cell position, so each field
                        // keeps its own stable pattern of colours and characters.
                        Graphics2D.DrawCharacter(GetRandomRockColour(index + (z * 3) + (i * 9)), GetRandomRockCharacter(index + (z * 3) + (i * 9)), x + z - quaterWidth, y + i - quaterWidth);
                    }
                }
            }
        }

        /**
         * Draw moon, moon specific drawing required, entity may have once had it's own atmosphere could have burnt up
         * 
		 * @param entity
		 *            entity to draw
		 * @param x
		 *            x position
		 * @param y
		 *            y position
		 * @param flash
		 *            should flash lock on animation
		 * @param systemLit
		 *            is the system facing the sun
		 * @param drawFromAbove
         *            bird eye view
         * @param scale
         *            distance scale
         */
        public static void DrawMoon(Entity entity, int x, int y, bool flash, bool systemLit, bool drawFromAbove, float scale)
        {
            if (ProgramState.showUi && ProgramState.flash && flash)
            {
                // The flash disc is drawn 2 larger and is painted first, so the moon covers all
                // but a rim.
                DrawFilledCircle(1, x, y, (int)(7f * scale) + 2);
            }

            var moonSoilColour = GetGeneralSoilColour(entity.subType);

            if (systemLit)
            {
                if(drawFromAbove)
                {
                    // The atmosphere is a sphere 1 larger drawn under the body, which leaves a
                    // one-cell ring.
                    if (entity.HasAtmosphere())
                    {
                        DrawSphere(9, 1, x, y, (int)(7f * scale) + 1, entity.angle, entity.distance / 10);
                    }

                    DrawSphere(Colour.Brighten(moonSoilColour), moonSoilColour, x, y, (int)(7f * scale), entity.angle, entity.distance / 10);
                }
                else
                {
                    // From the side, the light is reduced to left (270) or right (90) using the
                    // entity angle relative to the view angle.
                    var angle = ProgramUtil.WrapValue(entity.angle - GameState.transientCameraAngleY);

                    if (entity.HasAtmosphere())
                    {
                        DrawSphere((short)9, (short)1, x, y, (int)(7f * scale) + 1, angle > 180 ? 270 : 90, entity.distance / 10);
                    }

                    DrawSphere(Colour.Brighten(moonSoilColour), moonSoilColour, x, y, (int)(7f * scale), angle > 180 ? 270 : 90, entity.distance / 10);
                }
            }
            else
            {
                if (entity.HasAtmosphere())
                {
                    DrawFilledCircle(1, x, y, (int)(7f * scale) + 1);
                }

                // Without light, the body is a flat disc in its soil colour.
                DrawFilledCircle(moonSoilColour, x, y, (int)(7f * scale));
            }
        }

        /**
         * Draw planet, planet specific drawing required, animated lava planet colours
         * 
		 * @param entity
		 *            entity to draw
		 * @param x
		 *            x position
		 * @param y
		 *            y position
		 * @param flash
		 *            should flash lock on animation
		 * @param systemLit
		 *            is the system facing the sun
		 * @param drawFromAbove
         *            bird eye view
         * @param scale
         *            distance scale
         */
        public static void DrawPlanet(Entity entity, int x, int y, bool flash, bool systemLit, bool drawFromAbove, float scale)
        {
            if (ProgramState.showUi && ProgramState.flash && flash)
            {
                DrawFilledCircle(1, x, y, (int)(9f * scale) + 2);
            }

            short planetSoilColour;

            // Subtypes 0 to 8 map to soil colours; only 4 gives colour 14, which switches to the
            // egg shape below.
            switch (entity.subType)
            {
                case 0:
                    planetSoilColour = 4;
                    break;
                //rock
                case 1:
                    planetSoilColour = 6;
                    break;
                //concrete
                case 2:
                    planetSoilColour = 5;
                    break;
                //road
                case 3:
                    planetSoilColour = 8;
                    break;
                //corrosive water for strange sun
                case 4:
                    planetSoilColour = 14;
                    break;
                //soils
                case 5:
                case 6:
                case 7:
                case 8:
                    planetSoilColour = 1;
                    break;
                default:
                    planetSoilColour = 4;
                    break;
            }

            if (systemLit)
            {
                if (drawFromAbove)
                {
                    if (entity.HasAtmosphere())
                    {
                        DrawSphere(9, 1, x, y, (int)(9f * scale) + 1, entity.angle, entity.distance / 10);
                    }

                    //corrosive
                    if (planetSoilColour == 14)
                    {
                        // The corrosive planet uses the egg shape with fixed colours and no
                        // light-strength shading.
                        DrawEgg(7, 14, x, y, (int)(9f * scale), entity.angle);
                    }
                    else
                    {
                        DrawSphere(Colour.Brighten(planetSoilColour), planetSoilColour, x, y, (int)(9f * scale), entity.angle, entity.distance / 10);
                    }
                }
                else
                {
                    var angle = ProgramUtil.WrapValue(entity.angle - GameState.transientCameraAngleY);

                    if (entity.HasAtmosphere())
                    {
                        DrawSphere((short)9, (short)1, x, y, (int)(9f * scale) + 1, angle > 180 ? 270 : 90, entity.distance / 10);
                    }

                    //corrosive
                    if (planetSoilColour == 14)
                    {
                        DrawEgg((short)7, (short)14, x, y, (int)(9f * scale), angle > 180 ? 270 : 90);
                    }
                    else
                    {
                        DrawSphere(Colour.Brighten(planetSoilColour), planetSoilColour, x, y, (int)(9f * scale), angle > 180 ? 270 : 90, entity.distance / 10);
                    }
                }
            }
            else
            {
                if (entity.HasAtmosphere())
                {
                    DrawFilledCircle(1, x, y, (int)(9f * scale) + 1);
                }

                //corrosive
                if (planetSoilColour == 14)
                {
                    // Unlit, the egg is drawn with the same colour for both halves, so it stays
                    // flat.
                    DrawEgg(planetSoilColour, planetSoilColour, x, y, (int)(9f * scale), entity.angle);
                }
                else
                {
                    DrawFilledCircle(planetSoilColour, x, y, (int)(9f * scale));
                }
            }
        }

        /**
         * Draw gas giant bigbrother animated
         * 
		 * @param entity
		 *            entity to draw
		 * @param x
		 *            x position
		 * @param y
		 *            y position
		 * @param flash
		 *            should flash lock on animation
		 * @param systemLit
		 *            is the system facing the sun
		 * @param drawFromAbove
         *            bird eye view
         * @param index
         *            unique index
         * @param scale
         *            distance scale
         */
        public static void DrawGasGiant(Entity entity, int x, int y, bool flash, bool systemLit, bool drawFromAbove, int index, float scale)
        {
            if (ProgramState.showUi && ProgramState.flash && flash)
            {
                DrawFilledCircle(1, x, y, (int)(11f * scale) + 2);
            }

            var bigBrotherColour = GetGasGiantColour(entity.subType);

            if (systemLit)
            {
                if (drawFromAbove)
                {
                    DrawSphere(Colour.Brighten(bigBrotherColour), bigBrotherColour, x, y, (int)(11f * scale), entity.angle, entity.distance / 10);
                }
                else
                {
                    var angle = ProgramUtil.WrapValue(entity.angle - GameState.transientCameraAngleY);
                    DrawSphere(Colour.Brighten(bigBrotherColour), bigBrotherColour, x, y, (int)(11f * scale), angle > 180 ? 270 : 90, entity.distance / 10);
                }
            }
            else
            {
                DrawFilledCircle(bigBrotherColour, x, y, (int)(11f * scale));
            }

            //ring character
            if (drawFromAbove)
            {
                // The ring style is chosen per system and index: one body in ten swaps between an
                // ellipse and a flat line, and the two views use opposite choices.
                if ((GameState.inSystem + index) % 10 == 0)
                {
                    Graphics2D.DrawHorizontalLine('≡', 15, x - (int)(19f * scale), y, x + (int)(19f * scale));
                }
                else
                {
                    DrawCircle((short)15, x, y, (int)(19f * scale), '≡');
                }
            }
            else
            {
                if ((GameState.inSystem + index) % 10 == 0)
                {
                    // The ring is drawn after the body, so it lies over the sphere.
                    DrawCircle((short)15, x, y, (int)(19f * scale), '≡');
                }
                else
                {
                    Graphics2D.DrawHorizontalLine('≡', 15, x - (int)(19f * scale), y, x + (int)(19f * scale));
                }
            }
        }

        /**
         * Draw guttelus worm entity, guttelus specific drawing required, animated wormhole
         * CHeck for double body (multiEntity)
         * 
		 * @param entity
		 *            entity to draw
		 * @param x
		 *            x position
		 * @param y
		 *            y position
		 * @param flash
		 *            should flash lock on animation
         * @param systemLit
         *            is the system facing the sun
         */
        public static void DrawGuttelus(Entity entity, int x, int y, bool flash, bool systemLit)
        {
            if (ProgramState.showUi && ProgramState.flash && flash)
            {
                Graphics2D.DrawCharacter((short)1, '►', x - 5, y);
                // The right marker sits at +16 to cover the extended body that reaches x + 12.
                Graphics2D.DrawCharacter((short)1, '◄', x + 16, y);
                Graphics2D.DrawCharacter((short)1, '▼', x, y - 3);
                Graphics2D.DrawCharacter((short)1, '▲', x, y + 3);
            }

            if (systemLit)
            {
                //wiggly wormhole 'X' shape, balls dropping off tail
                DrawSphere(12, 4, x, y, 3, entity.angle, entity.distance / 10);
                // Tail segments sit 3 columns apart and bob by sine of the worm angle; the sine
                // amplitude is 1 row, and +0.5 rounds instead of truncating.
                DrawSphere(12, 4, x + 3, (int)(y + global::System.Math.Sin((GameState.wormAngle + 30) * 0.017453292519943295) + 0.5), 2, entity.angle, entity.distance / 10);
                DrawSphere(12, 4, x + 6, (int)(y + global::System.Math.Sin((GameState.wormAngle + 60) * 0.017453292519943295) + 0.5), 2, entity.angle, entity.distance / 10);
            }
            else
            {
                //wiggly wormhole 'X' shape, balls dropping off tail
                DrawFilledCircle(4, x, y, 3);
                DrawFilledCircle(4, x + 3, (int)(y + global::System.Math.Sin((GameState.wormAngle + 30) * 0.017453292519943295) + 0.5), 2);
                DrawFilledCircle(4, x + 6, (int)(y + global::System.Math.Sin((GameState.wormAngle + 60) * 0.017453292519943295) + 0.5), 2);
            }

            //multi entity
            if (entity.varA)
            {
                if (systemLit)
                {
                    DrawSphere(12, 4, x + 9, (int)(y + global::System.Math.Sin((GameState.wormAngle + 90) * 0.017453292519943295) + 0.5), 2, entity.angle, entity.distance / 10);
                    DrawSphere(12, 4, x + 12, (int)(y + global::System.Math.Sin((GameState.wormAngle + 120) * 0.017453292519943295) + 0.5), 2, entity.angle, entity.distance / 10);
                }
                else
                {
                    DrawFilledCircle(4, x + 9, (int)(y + global::System.Math.Sin((GameState.wormAngle + 90) * 0.017453292519943295) + 0.5), 2);
                    DrawFilledCircle(4, x + 12, (int)(y + global::System.Math.Sin((GameState.wormAngle + 120) * 0.017453292519943295) + 0.5), 2);
                }
            }

            //wormhole effect
            if (entity.varC > 0)
            {
                Graphics2D.DrawCharacter((short)7, ProgramState.wipeColour, '◄', x - 3, y - 1);
            }

            if (entity.varC > 2)
            {
                Graphics2D.DrawCharacter((short)7, ProgramState.wipeColour, '◄', x - 3, y);
            }
        }

        /**
         * Draw drengelus worm entity, drengelus specific drawing required, animated wormhole, sunken eyes
         * 
         * @param entity
         *            entity to draw
         * @param x
         *            x position
         * @param y
         *            y position
         * @param flash
         *            should flash lock on animation
         * @param systemLit
         *            is the system facing the sun
         */
        public static void DrawDrengelus(Entity entity, int x, int y, bool flash, bool systemLit)
        {
            if (ProgramState.showUi && ProgramState.flash && flash)
            {
                Graphics2D.DrawCharacter((short)1, '►', x - 5, y);
                Graphics2D.DrawCharacter((short)1, '◄', x + 16, y);
                Graphics2D.DrawCharacter((short)1, '▼', x, y - 3);
                Graphics2D.DrawCharacter((short)1, '▲', x, y + 3);
            }

            //wiggly wormhole 'X' shape
            DrawSphere(8, 5, x, y, 2, entity.angle, entity.distance / 10);

            // Segments are offset 10 degrees apart in phase, which makes the body ripple.
            DrawSphere(8, 9, x + 3, (int)(y + global::System.Math.Sin((GameState.wormholeAngle + 10) * 0.017453292519943295) + 0.5), 3, entity.angle, entity.distance / 10);

            DrawSphere(8, 5, x + 6, (int)(y + global::System.Math.Sin((GameState.wormholeAngle + 20) * 0.017453292519943295) + 0.5), 3, entity.angle, entity.distance / 10);

            //sunken eye
            Graphics2D.DrawCharacter(ProgramState.flash ? (short)3 : (short)9, '☼', x + 3, (int)(y + global::System.Math.Sin((GameState.wormholeAngle + 20) * 0.017453292519943295) + 0.5));

            DrawSphere(8, 9, x + 9, (int)(y + global::System.Math.Sin((GameState.wormholeAngle + 30) * 0.017453292519943295) + 0.5), 2, entity.angle, entity.distance / 10);

            DrawSphere(8, 5, x + 12, (int)(y + global::System.Math.Sin((GameState.wormholeAngle + 40) * 0.017453292519943295) + 0.5), 2, entity.angle, entity.distance / 10);
        }

        /**
         * Draw comet, comet specific drawing required, entity may have once had it's own atmosphere could have burnt up
         * 
         * @param entity
         *            entity to draw
         * @param x
         *            x position
         * @param y
         *            y position
         * @param flash
         *            should flash lock on animation
         * @param systemLit
         *            is the system facing the sun
         * @param scale
         *            distance scale
         */
        public static void DrawComet(Entity entity, int x, int y, bool flash, bool systemLit, bool drawFromAbove, float scale)
        {
            if (ProgramState.showUi && ProgramState.flash && flash)
            {
                DrawFilledCircle(1, x, y, (int)(3f * scale) + 2);
            }

            var cometSoilColour = GetGeneralSoilColour(entity.subType);

            if (systemLit)
            {
                if(drawFromAbove)
                {
                    if (entity.HasAtmosphere())
                    {
                        DrawSphere(9, 1, x, y, (int)(3f * scale) + 1, entity.angle, entity.distance / 10);
                    }

                    DrawSphere(Colour.Brighten(cometSoilColour), cometSoilColour, x, y, (int)(3f * scale), entity.angle, entity.distance / 10);
                }
                else
                {
                    var angle = ProgramUtil.WrapValue(entity.angle - GameState.transientCameraAngleY);

                    if (entity.HasAtmosphere())
                    {
                        DrawSphere((short)9, (short)1, x, y, (int)(3f * scale) + 1, angle > 180 ? 270 : 90, entity.distance / 10);
                    }

                    DrawSphere(Colour.Brighten(cometSoilColour), cometSoilColour, x, y, (int)(3f * scale), angle > 180 ? 270 : 90, entity.distance / 10);
                }
            }
            else
            {
                if (entity.HasAtmosphere())
                {
                    DrawFilledCircle(1, x, y, (int)(3f * scale) + 1);
                }

                DrawFilledCircle(cometSoilColour, x, y, (int)(3f * scale));
            }
        }

        /**
		 * Get character depending on special counter
		 * 
		 * @param counter
		 *            special counter for space
		 * @return
		 */
        public static char GetGalaxyCharacter(int counter)
        {
            char symbol;

            switch (counter)
            {
                case 1:
                    symbol = '○';
                    break;
                case 2:
                    symbol = '§';
                    break;
                case 3:
                    symbol = '~';
                    break;
                case 4:
                    symbol = '$';
                    break;
                case 5:
                    symbol = '∞';
                    break;
                case 6:
                    symbol = 'δ';
                    break;
                case 7:
                    symbol = 'Θ';
                    break;
                case 8:
                    symbol = 'α';
                    break;
                case 9:
                    symbol = '*';
                    break;
                default:
                    symbol = '•';
                    break;
            }

            return symbol;
        }

        /**
		 * Get colour
		 * 
		 * @param typeCount
		 *            special counter for space
		 * @return
		 */
        public static short GetGalaxyColour(int typeCount)
        {
            short colour;

            switch (typeCount)
            {
                case 1:
                    colour = 5;
                    break;
                case 2:
                    colour = 13;
                    break;
                case 3:
                    colour = 6;
                    break;
                case 4:
                    colour = 4;
                    break;
                case 5:
                    colour = 1;
                    break;
                case 6:
                    colour = 9;
                    break;
                default:
                    colour = 11;
                    break;
            }

            return colour;
        }

        /**
		 * Get colour by index
		 * 
		 * @param index
		 *            index of where we are in the universe
		 * @return
		 */
        public static short GetRandomRockColour(int index)
        {
            // Index modulo the table length picks a repeatable entry; a negative index gives a
            // negative remainder and an out-of-range lookup.
            return Constant.RANDOM_ROCK_COLOURS[index % Constant.RANDOM_ROCK_COLOURS.Length];
        }

        /**
		 * Get character by index
		 * 
		 * @param index
		 *            index of where we are in the universe
		 * @return
		 */
        public static char GetRandomRockCharacter(int index)
        {
            return Constant.RANDOM_ROCK_CHARACTERS[index % Constant.RANDOM_ROCK_CHARACTERS.Length];
        }

		/**
		 * Gets planetary soil colour based on subtype for normal type
		 * planet
		 * 
		 * @return soil colour
		 */
		public static short GetPlanetSoilColour(byte subType)
		{
			// Subtypes 5 to 8 repeat the colours of 0 to 3; anything else gives 4.
			switch (subType)
			{
				case 0:
					return 4;
				case 1:
					return 6;
				case 2:
					return 5;
				case 3:
					return 8;
				case 4:
					return 14;
				case 5:
					return 4;
				case 6:
					return 6;
				case 7:
					return 5;
				case 8:
					return 8;
				default:
					break;
			}

			return 4;
		}
        
        /**
		 * Gets planetary soil colour based on subtype for general use moon / comet
		 * 
		 * @return soil colour
		 */
		public static short GetGeneralSoilColour(byte subType)
		{
			switch (subType)
			{
				case 0:
					return 8;
				case 1:
					return 6;
				case 2:
					return 5;
				case 3:
					return 4;
				default:
					break;
			}

			return 8;
		}

		/**
		 * Gets gas giant atmosphere colour based on subtype
		 * 
		 * @return gas giant colour
		 */
		public static short GetGasGiantColour(byte subType)
		{
			// Subtype 0 falls through to the default colour 2, the same as unknown subtypes.
			switch (subType)
			{
				case 0:
					break;
				case 1:
					return 6;
				case 2:
					return 1;
				case 3:
					return 5;
				case 4:
					return 4;
				default:
					break;
			}

			return 2;
		}
    }
}
