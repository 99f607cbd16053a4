namespace Game
{
    /// <summary>
    /// Another version's name for the story stages that StoryConstant numbers.
    /// </summary>
    static class StoryIndex
    {
        public const byte START = StoryConstant.LOOKING_FOR_STATION;
    }
}
