using System;

namespace Game
{
	public partial class SkillComponent
	{
		/// <summary>
		/// The sequence the skill plays under: its SkillID as a TID (None when it names none).
		/// </summary>
		public TID TID
		{
			get
			{
				TID sequence;
				return Enum.TryParse(SkillID, out sequence) ? sequence : TID.None;
			}
		}
	}
}
