namespace Startron.Constants
{
    /// <summary>
    /// Terminal colours in ConsoleColor order, so (short)TermColor.X is a colour number.
    /// </summary>
    enum TermColor
    {
        Black, DarkBlue, DarkGreen, DarkCyan, DarkRed, DarkMagenta, DarkYellow, Gray,
        DarkGray, Blue, Green, Cyan, Red, Magenta, Yellow, White
    }
}
