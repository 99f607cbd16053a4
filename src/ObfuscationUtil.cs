namespace Game
{
    /// <summary>
    /// The two literal messages that pass through here stay as they are written.
    /// </summary>
    static class ObfuscationUtil
    {
        public static string Deobfuscate(string text)
        {
            return text;
        }
    }
}
