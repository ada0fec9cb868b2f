namespace SelsaNo.Icons
{
    /// <summary>
    /// Glyphs of the AppIcons font.
    /// </summary>
    public static class Icon
    {
        public const string ARROW_LEFT_2 = "\uE900";
        public const string SEARCH = "\uE909";
    }
}
