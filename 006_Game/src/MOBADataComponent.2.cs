using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game
{
	public partial class MOBADataComponent : Component, IFastAccess
	{
		/// <summary>
		/// A struct is copied on assignment, so setting a property on a copy leaves the original
		/// unchanged.
		/// </summary>
		public struct BaseRespawnDelay
		{
			public Time BaseDelay { set { } }
			public Time DelayPerMOBALevel { set { } }
			/// <summary>
			/// The hero levels that have a delay list, and each one's list.
			/// </summary>
			public List<int> HeroesLevel { get; set; }
			public Dictionary<int, List<int>> Intervals { get { return intervals ?? (intervals = new Dictionary<int, List<int>>()); } }
			Dictionary<int, List<int>> intervals;
		}
		/// <summary>
		/// Same copy rule applies; these properties are write-only and cannot be read back here.
		/// </summary>
		public struct RespawnDelayInterval
		{
			public Time Start { set { } }
			public Time End { set { } }
			public Time TimePerIncrement { set { } }
			public float IncrementPercentage { set { } }
			public int MinLevel { get; set; }
			public int MaxLevel { get; set; }
			public int Delay { get; set; }
		}
	}
}
