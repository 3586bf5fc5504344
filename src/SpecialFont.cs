/*
 * Prepares localized text for the game's bitmap fonts: the one-line localization entries write a
 * line break as the two characters "\n", which the font cannot draw, so they become real breaks.
 */
public static class SpecialFont
{
    /// <summary>
    /// Returns the text with every "\n" sequence turned into a line break; null stays null.
    /// </summary>
    public static string CheckStringToReplaceIn(string text)
    {
        return text == null ? null : text.Replace("\\n", "\n");
    }
}
