/*
 * Stands in for the Unity engine's Screen: a fixed 1280×720 landscape screen that keeps the orientation settings.
 */
namespace UnityEngine
{
	public static class Screen
	{
		/// <summary>Screen width in pixels (1280).</summary>
		public static int width { get { return 1280; } }
		/// <summary>Screen height in pixels (720).</summary>
		public static int height { get { return 720; } }
		/// <summary>The orientation asked for; kept.</summary>
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
	}

	/// <summary>Stands in for the engine's ScreenOrientation.</summary>
	public enum ScreenOrientation { LandscapeLeft = 3, AutoRotation = 5 }
}
