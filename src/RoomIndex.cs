namespace Game
{
    /// <summary>
    /// Another version's name for the room ids: 13 is the bridge.
    /// </summary>
    static class RoomIndex
    {
        public const byte BRIDGE = 13;
    }
}
