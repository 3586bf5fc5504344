/*
 * Stands in for the Unity engine's immediate-mode GUI: nothing is drawn and no GUI events come,
 * so a button is never clicked; the background colour set is kept.
 */
namespace UnityEngine
{
    public static class GUI
    {
        public static Color backgroundColor { get; set; } = Color.white;

        /// <summary>False: there are no GUI clicks.</summary>
        public static bool Button(Rect position, string text) { return false; }
    }
}
