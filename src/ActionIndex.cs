namespace Game
{
    /// <summary>
    /// Another version's names for the ids that ActionUtil.CanPerform takes.
    /// </summary>
    static class ActionIndex
    {
        public const int Hyperjump = 1;
    }
}
