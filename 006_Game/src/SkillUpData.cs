namespace Game
{
	/// <summary>
	/// Keyed by an int through IHasId, unlike SkillData's string id.
	/// </summary>
	public class SkillUpData : IHasId<int>
	{
		private int skillUpLevel;

		private string parameterChanged;

		/// <summary>
		/// Flat and percent bonuses are separate fields.
		/// </summary>
		private float bonusValueFlat;

		private float bonusValuePercent;

		private string stringId;

		public int SkillUpLevel
		{
			get { return skillUpLevel; }
			set { skillUpLevel = value; }
		}

		public string ParameterChanged
		{
			get { return parameterChanged; }
			set { parameterChanged = value; }
		}

		public float BonusValue_flat
		{
			set { }
		}

		public float BonusValue_percent
		{
			set { }
		}

		public string StringID
		{
			get { return stringId; }
			set { stringId = value; }
		}

		public int GetId() { return skillUpLevel; }
	}
}
