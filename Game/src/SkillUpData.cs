using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Keyed by an int through IHasId, unlike SkillData's string id.
	/// </summary>
	public class SkillUpData : IHasId<int>, IEnumerable<CustomProperty>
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
			get { return bonusValueFlat; }
			set { bonusValueFlat = value; }
		}

		public float BonusValue_percent
		{
			get { return bonusValuePercent; }
			set { bonusValuePercent = value; }
		}

		/// <summary>
		/// The skill values a skill-up can change (ParameterChanged names one).
		/// </summary>
		public enum SkillUpTypes
		{
			None,
			IncreaseSkillCooldown,
			IncreaseSkillDamageRange,
			IncreaseSkillDamage,
			IncreaseSkillHeal,
			IncreaseSkillShield,
			IncreaseVFXDuration,
			IncreaseMovementDistance,
		}

		/// <summary>
		/// The skill value this skill-up changes: ParameterChanged by name, None when unknown.
		/// </summary>
		public SkillUpTypes SkillUpType
		{
			get
			{
				SkillUpTypes type;
				return System.Enum.TryParse(parameterChanged, out type) ? type : SkillUpTypes.None;
			}
		}

		/// <summary>
		/// A percent skill-up multiplies the value; a flat one adds to it.
		/// </summary>
		public bool IsMulti
		{
			get { return bonusValuePercent != 0f; }
		}

		/// <summary>
		/// What a flat skill-up adds, or what a percent one multiplies by (1 + percent / 100).
		/// </summary>
		public float Amount
		{
			get { return IsMulti ? 1f + bonusValuePercent / 100f : bonusValueFlat; }
		}

		public string StringID
		{
			get { return stringId; }
			set { stringId = value; }
		}

		public int GetId() { return skillUpLevel; }

		/// <summary>
		/// The cells of the skill-up row, one per column of the skills table.
		/// </summary>
		private List<CustomProperty> properties = new List<CustomProperty>();

		public SkillUpData()
		{
		}

		/// <summary>
		/// The skill-up values of a row of the skills table (its first table), each column a named
		/// property; a null database or a negative row gives a row without properties.
		/// </summary>
		public SkillUpData(Database database, int row)
		{
			Database.Table table = database == null ? null : database.Tables.Values.FirstOrDefault();
			if (table == null || row < 0 || row >= table.RowCount)
				return;
			for (int column = 0; column < table.ColumnCount; ++column)
				properties.Add(new CustomProperty(table.FindFieldByIndex(column), table[row, column]));
		}

		/// <summary>
		/// The value in the named column; null when the row has no such column.
		/// </summary>
		public object this[string name]
		{
			get
			{
				CustomProperty property = Find(name);
				return property == null ? null : property.Value;
			}
		}

		/// <summary>
		/// The skill the row's values apply to (its "SkillId" column); "" when none.
		/// </summary>
		public string SkillId
		{
			get { return Convert.ToString(this["SkillId"]) ?? ""; }
		}

		public CustomProperty SP
		{
			get { return FindOrEmpty("SP"); }
		}

		public CustomProperty Level2
		{
			get { return FindOrEmpty("LV2"); }
		}

		public CustomProperty Level3
		{
			get { return FindOrEmpty("LV3"); }
		}

		public CustomProperty Level4
		{
			get { return FindOrEmpty("LV4"); }
		}

		public CustomProperty Level5
		{
			get { return FindOrEmpty("LV5"); }
		}

		public bool HasProperty(string name)
		{
			return Find(name) != null;
		}

		/// <summary>
		/// The values of the skill at this level: [0] the TP gain ("SkillLevel{n}_TPGain"), [1] the
		/// cooldown speed ("SkillLevel{n}_CDSpeed"); 0 where the row has no such column.
		/// </summary>
		public void SetSkillValues(int skillLevel, out float[] results)
		{
			string prefix = String.Format("SkillLevel{0}", skillLevel);
			results = new float[] { FindOrEmpty(prefix + "_TPGain").ToValue(), FindOrEmpty(prefix + "_CDSpeed").ToValue() };
		}

		private CustomProperty Find(string name)
		{
			return properties.FirstOrDefault(property => property.Name == name);
		}

		private CustomProperty FindOrEmpty(string name)
		{
			return Find(name) ?? new CustomProperty(name, null);
		}

		public IEnumerator<CustomProperty> GetEnumerator()
		{
			return properties.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
