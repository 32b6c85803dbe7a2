namespace Game
{
	public class StrengthData
	{
		private bool useAdjective;

		private QualityType minShownQualityType;

		public bool UseAdjective
		{
			get { return useAdjective; }
			set { useAdjective = value; }
		}

		/// <summary>
		/// Takes an int, while MinShownQualityType takes the enum; both only have setters.
		/// </summary>
		public int MinShownQuality
		{
			set { }
		}

		public QualityType MinShownQualityType
		{
			get { return minShownQualityType; }
			set { minShownQualityType = value; }
		}
	}
}
