using System;

namespace Game
{
    /// <summary>
    /// One saved cosmos as the play list shows it. PrettyName is the cosmos name itself, and
    /// LastWriteTime, the save file's, orders the list newest first.
    /// </summary>
    public readonly struct CosmosInfo
    {
        public CosmosInfo(string prettyName, DateTime lastWriteTime)
        {
            PrettyName = prettyName;
            LastWriteTime = lastWriteTime;
        }

        public string PrettyName { get; }
        public DateTime LastWriteTime { get; }
    }
}
