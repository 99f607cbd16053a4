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
        /// The screen column of the point (x, z) seen from (cameraX, cameraZ) looking along
        /// angle: the point's bearing off the view direction, spread linearly so that the field of
        /// view fills the screen width. Points beside or behind the camera land far off screen.
        /// </summary>
        public static int GetDrawX(int x, int z, int cameraX, int cameraZ, double angle)
        {
            double bearing = global::System.Math.Atan2(x - cameraX, cameraZ - z) * 180 / global::System.Math.PI;
            double offAxis = ((bearing - angle) % 360 + 540) % 360 - 180;
            double fov = GameState.fov > 0 ? GameState.fov : DEFAULT_FOV;
            return (int)(ProgramState.midScreenX + offAxis * ProgramState.screenWidth / fov);
        }
    }
}
