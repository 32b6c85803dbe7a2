namespace Game
{
	/// <summary>
	/// Ratio tests used when targeting and monitoring characters.
	/// </summary>
	internal static class TargetingUtils
	{
		/// <summary>
		/// True when value / max lies between the two ratios (both included); false for a zero max.
		/// Health 30 of 100 is within 0..0.5.
		/// </summary>
		public static bool IsWithinRatioBetweenValues(float value, float max, float minRatio, float maxRatio)
		{
			if (max == 0f)
			{
				return false;
			}

			float ratio = value / max;
			return ratio >= minRatio && ratio <= maxRatio;
		}
	}
}
