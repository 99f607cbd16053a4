namespace Game
{
    /// <summary>
    /// Perspective drawing. Angles are degrees clockwise from -z (up on the maps), the way
    /// entity angles place bodies around a system's centre.
    /// </summary>
    internal static class Graphics3D
    {
        /// <summary>
        /// The field of view in degrees while GameState.fov is unset.
        /// </summary>
        private const double DEFAULT_FOV = 90;

        /// <summary>
        /// Walls run from 4 below the eye to 4 above it, so a tile is as tall as it is wide.
        /// </summary>
        private const double HALF_WALL = 4;

        /// <summary>
        /// Walls and floors: near, then mid distance, then far; the second row is for walls that
        /// run along z, a shade darker than those along x.
        /// </summary>
        private const string WALL_CHARACTERS = "█▓▒▓▒░";
        private const string FLOOR_CHARACTERS = "░·";
        private const string CEILING_CHARACTERS = "- ";

        /// <summary>
        /// By floor3dTiles / ceiling3dTiles value: 1 the ship's, 2 the station's.
        /// </summary>
        private static readonly short[] FLAT_COLOURS = { -1, 8, 3 };

        /// <summary>
        /// The wall depth of each screen column, for hiding things behind walls.
        /// </summary>
        private static double[] depth = new double[ProgramState.screenWidth];

        /// <summary>
        /// The screen column of the point (x, z) seen from (cameraX, cameraZ) looking along
        /// angle: the point's bearing off the view direction, spread linearly so that the field of
        /// view fills the screen width. Points beside or behind the camera land far off screen.
        /// </summary>
        public static int GetDrawX(int x, int z, int cameraX, int cameraZ, double angle)
        {
            double bearing = global::System.Math.Atan2(x - cameraX, cameraZ - z) * 180 / global::System.Math.PI;
            double offAxis = ((bearing - angle) % 360 + 540) % 360 - 180;
            return ToColumn(offAxis, GameState.fov > 0 ? GameState.fov : DEFAULT_FOV);
        }

        /// <summary>
        /// The projection that GetDrawX and Render3D share: degrees off the view direction to a
        /// screen column.
        /// </summary>
        private static int ToColumn(double offAxis, double fov)
        {
            return (int)(ProgramState.midScreenX + offAxis * ProgramState.screenWidth / fov);
        }

        /// <summary>
        /// The first-person view of the interior from the camera (camera3dX/Y/Z, camera3dAngleY with
        /// 0 facing +z and turning clockwise, camera3dAngleX raising the horizon by rows), in
        /// character cells. Each column casts a ray against the map's faces; the nearest opaque
        /// face is a wall and a nearer transparent one a window frame the background shows through.
        /// Floors and ceilings come from floor3dTiles / ceiling3dTiles, and entities3d stand on the
        /// floor as glyphs. The view spans leftAngle to -leftAngle degrees and reaches viewDistance
        /// tiles; clear blanks the cells first, otherwise what is drawn already shows through.
        /// detail3dLevel 1 draws plain floors and ceilings, and 2 casts every other column.
        /// </summary>
        public static void Render3D(Map3D map, bool clear, int leftAngle, int viewDistance)
        {
            int width = ProgramState.screenWidth;
            int height = ProgramState.screenHeight;
            double fov = -2.0 * leftAngle;
            double reach = 8.0 * viewDistance;
            // Rows per unit of height over distance: the column scale at the centre, halved for cells
            // twice as tall as wide.
            double scale = width / (fov * Constant.DEG_TO_RAD) / 2;
            double horizon = ProgramState.midScreenY - GameState.camera3dAngleX;
            double cameraX = GameState.camera3dX, cameraY = GameState.camera3dY, cameraZ = GameState.camera3dZ;
            int step = GameState.detail3dLevel == 2 ? 2 : 1;

            for (int c = 0; c < width; c += step)
            {
                double offAxis = (c + 0.5 - ProgramState.midScreenX) * fov / width;
                double angle = (GameState.camera3dAngleY + offAxis) * Constant.DEG_TO_RAD;
                double dx = global::System.Math.Sin(angle), dz = global::System.Math.Cos(angle);
                double cosOff = global::System.Math.Cos(offAxis * Constant.DEG_TO_RAD);
                Face3D wall = null, glass = null;
                double wallT = reach, glassT = reach, wallU = 0, wallLength = 1;
                int wallAlongZ = 0;

                for (int f = 0; f < map.lastFace; f++)
                {
                    Face3D face = map.faces[f];
                    Node3D a = map.nodes[face.nodeIndexA];
                    double sx = a.x - cameraX, sz = a.z - cameraZ, ex, ez;

                    if (face.nodeIndexB == -1)
                    {
                        // A one-node face is a post two units wide, turned to the ray.
                        ex = 2 * dz;
                        ez = -2 * dx;
                        sx -= dz;
                        sz += dx;
                    }
                    else
                    {
                        ex = map.nodes[face.nodeIndexB].x - a.x;
                        ez = map.nodes[face.nodeIndexB].z - a.z;
                    }

                    double den = dx * ez - dz * ex;

                    if (den != 0)
                    {
                        double t = (sx * ez - ex * sz) / den;
                        double u = (dz * sx - dx * sz) / den;

                        if (t > 0.1 && u >= 0 && u <= 1)
                        {
                            if (face.isTransparent)
                            {
                                if (t < glassT) { glassT = t; glass = face; }
                            }
                            else if (t < wallT)
                            {
                                wallT = t;
                                wall = face;
                                wallU = u;
                                wallLength = global::System.Math.Sqrt(ex * ex + ez * ez);
                                wallAlongZ = global::System.Math.Abs(ez) > global::System.Math.Abs(ex) ? 3 : 0;
                            }
                        }
                    }
                }

                double distance = wallT * cosOff;
                int top = wall == null ? height : (int)global::System.Math.Floor(horizon - (HALF_WALL - cameraY) * scale / distance);
                int bottom = wall == null ? -1 : (int)global::System.Math.Floor(horizon + (HALF_WALL + cameraY) * scale / distance);
                // A column's width in world units at the wall: the tile seams are drawn that wide.
                double seam = wallT * fov * Constant.DEG_TO_RAD / width;
                bool edge = wallU * wallLength < seam || (1 - wallU) * wallLength < seam;

                for (int k = c; k < c + step && k < width; k++)
                {
                    depth[k] = wall == null ? reach : distance;

                    for (int row = 0; row < height; row++)
                    {
                        if (clear)
                        {
                            Graphics2D.DrawCharacter(Colour.black, Colour.black, ' ', k, row);
                        }

                        if (row >= top && row <= bottom)
                        {
                            int tier = Tier(distance);
                            char character = edge && tier < 2 ? '│' : WALL_CHARACTERS[wallAlongZ + tier];
                            Graphics2D.DrawCharacter(Shade(Constant.TEXTURE_3D_FRONT_COLOURS[wall.textureIndex], tier), character, k, row);
                        }
                        else if (map.drawFloor && row + 0.5 > horizon || map.drawCeiling && row + 0.5 < horizon)
                        {
                            DrawFlat(row + 0.5 > horizon, (HALF_WALL + (row + 0.5 > horizon ? cameraY : -cameraY)) * scale / global::System.Math.Abs(row + 0.5 - horizon), dx, dz, cosOff, reach, k, row);
                        }
                    }

                    if (glass != null && glassT < wallT)
                    {
                        // Only the window's frame, above and below, hides what lies behind it.
                        double glassDistance = glassT * cosOff;
                        short colour = Shade(Constant.TEXTURE_3D_FRONT_COLOURS[glass.textureIndex], Tier(glassDistance));
                        Graphics2D.DrawCharacter(colour, '▄', k, (int)global::System.Math.Floor(horizon - (HALF_WALL - cameraY) * scale / glassDistance));
                        Graphics2D.DrawCharacter(colour, '▀', k, (int)global::System.Math.Floor(horizon + (HALF_WALL + cameraY) * scale / glassDistance));
                    }
                }
            }

            DrawEntities(reach, fov, scale, horizon);
        }

        /// <summary>
        /// Near (under 2 tiles), mid (under 6) or far.
        /// </summary>
        private static int Tier(double distance)
        {
            return distance < 16 ? 0 : distance < 48 ? 1 : 2;
        }

        /// <summary>
        /// A colour at its own shade near, its dark twin at mid distance and dark grey far.
        /// </summary>
        private static short Shade(short colour, int tier)
        {
            return tier == 0 ? colour : tier == 1 ? Colour.Darken(colour) : Colour.darkGrey;
        }

        /// <summary>
        /// A floor or ceiling cell distance ahead (perpendicular to the view), checkered by tile.
        /// On the floor, bunks, trophy cases and shelves show their minimap glyph. At detail 1 and
        /// above, or where the tiles hold nothing, the floor is plain.
        /// </summary>
        private static void DrawFlat(bool floor, double distance, double dx, double dz, double cosOff, double reach, int column, int row)
        {
            if (distance < reach)
            {
                double t = distance / cosOff;
                int tileX = (int)global::System.Math.Floor((GameState.camera3dX + dx * t + 4) / 8);
                int tileZ = (int)global::System.Math.Floor((GameState.camera3dZ + dz * t + 4) / 8);
                int tier = Tier(distance);

                if (GameState.detail3dLevel > 0)
                {
                    Graphics2D.DrawCharacter(Colour.darkGrey, floor ? '.' : ' ', column, row);
                }
                else if (tileX >= 0 && tileZ >= 0 && tileX < 64 && tileZ < 64)
                {
                    byte flat = floor ? GameState.floor3dTiles[tileX, tileZ] : GameState.ceiling3dTiles[tileX, tileZ];
                    short wallType = GameState.wall3dTiles[tileX, tileZ];

                    if (flat > 0)
                    {
                        char character = (floor ? FLOOR_CHARACTERS : CEILING_CHARACTERS)[(tileX + tileZ) % 2];

                        if (floor && wallType >= 7)
                        {
                            character = Constant.GEOM_3D_CHARACTERS[wallType];
                        }

                        Graphics2D.DrawCharacter(Shade(floor ? FLAT_COLOURS[flat] : Colour.darkGrey, tier), character, column, row);
                    }
                }
            }
        }

        /// <summary>
        /// Each entity stands on the floor at its tile's centre, 2 units wide and 3 tall, hidden
        /// where a wall is nearer. Trophies (240 and up) show their tile glyph, crew (their species)
        /// a face.
        /// </summary>
        private static void DrawEntities(double reach, double fov, double scale, double horizon)
        {
            double angle = GameState.camera3dAngleY * Constant.DEG_TO_RAD;

            for (int i = 0; i < GameState.entityCount3d; i++)
            {
                Entity3D entity = GameState.entities3d[i];
                double x = entity.realX - GameState.camera3dX, z = entity.realZ - GameState.camera3dZ;
                double distance = x * global::System.Math.Sin(angle) + z * global::System.Math.Cos(angle);

                if (distance > 2 && distance < reach)
                {
                    double offAxis = ((global::System.Math.Atan2(x, z) / Constant.DEG_TO_RAD - GameState.camera3dAngleY) % 360 + 540) % 360 - 180;
                    int centre = ToColumn(offAxis, fov);
                    int halfWidth = (int)(2 * scale / distance);
                    int top = (int)global::System.Math.Floor(horizon + (1 + GameState.camera3dY) * scale / distance);
                    int bottom = (int)global::System.Math.Floor(horizon + (HALF_WALL + GameState.camera3dY) * scale / distance);
                    bool trophy = entity.type >= 240;

                    for (int c = centre - halfWidth; c <= centre + halfWidth; c++)
                    {
                        if (c >= 0 && c < ProgramState.screenWidth && depth[c] > distance)
                        {
                            for (int row = top; row <= bottom; row++)
                            {
                                Graphics2D.DrawCharacter(trophy ? Constant.AIR_FRONT_COLOURS[entity.type] : (short)14, trophy ? Constant.AIR_CHARACTERS[entity.type] : '☻', c, row);
                            }
                        }
                    }
                }
            }
        }
    }
}
