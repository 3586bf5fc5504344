/*
 * Stands in for the Google Play Games binding's status codes, as they come with each loaded result.
 */
public static class GamesClientStatusCode
{
	/// <summary>The common status codes of Google Play services.</summary>
	public static class CommonStatusCode
	{
		public const int SUCCESS = 0;
		public const int SIGN_IN_REQUIRED = 4;
	}
}
