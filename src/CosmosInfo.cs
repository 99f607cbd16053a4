namespace Game
{
    /// <summary>
    /// One saved cosmos as the play list shows it. PrettyName is the cosmos name itself.
    /// </summary>
    public readonly struct CosmosInfo
    {
        public CosmosInfo(string prettyName)
        {
            PrettyName = prettyName;
        }

        public string PrettyName { get; }
    }
}
