/*
 * Holds a skill's level in a PropertyChanger subclass. The setter stores the value, then passes
 * the name "Level" to OnPropertyChanged.
 */
using System.Runtime.CompilerServices;

namespace Game
{
	public class SkillInstance : PropertyChanger
	{
		int level;

		public int Level
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return level;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				level = value;
				OnPropertyChanged("Level");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SkillInstance()
		{
		}
	}
}
