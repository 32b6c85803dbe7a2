using System.Collections.Generic;

namespace Game
{
	public class StrengthData
	{
		private bool useAdjective;

		private QualityType minShownQualityType;

		private Dictionary<string, float> stats = new Dictionary<string, float>();

		/// <summary>
		/// The stat values of the strength, by the champions table's column name; never null.
		/// </summary>
		public Dictionary<string, float> Stats
		{
			get { return stats; }
		}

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
