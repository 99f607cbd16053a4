namespace Game
{
    /// <summary>
    /// Another version's names for system types: the barren system is the red wormhole.
    /// </summary>
    static class SystemType
    {
        public const byte Barren = Constant.SYSTEM_WORMHOLE;
    }
}
