namespace Game
{
    /// <summary>
    /// Another version's name for the perspective ids: 1 is the first-person interior.
    /// </summary>
    static class PerspectiveIndex
    {
        public const byte GAME_3D = 1;
    }
}
