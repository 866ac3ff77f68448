public static partial class Platform
{
	public static class Settings
	{
		public static class AudioSettings
		{
			/// <summary>
			/// Process-wide static flag that starts false.
			/// </summary>
			public static bool enableLegacyClipPlayback;
		}
	}
}
