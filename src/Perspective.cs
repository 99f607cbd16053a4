namespace Game
{
    /// <summary>
    /// Another version's name for the perspective ids: 0 is the view from outside (cosmos,
    /// system and body).
    /// </summary>
    static class Perspective
    {
        public const byte Playing = 0;
    }
}
