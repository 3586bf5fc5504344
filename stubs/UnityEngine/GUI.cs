/*
 * Stands in for the Unity engine's immediate-mode GUI: nothing is drawn and no GUI events come,
 * so a button is never clicked; the colours set are kept.
 */
namespace UnityEngine
{
    public static class GUI
    {
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color color { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;

        /// <summary>False: there are no GUI clicks.</summary>
        public static bool Button(Rect position, string text) { return false; }
        public static void Label(Rect position, string text) { }
    }
}
