/*
 * Base arguments for buff-related skill events. They hold a buff identifier string, the game
 * object that inflicted the buff and a flag for whether a refresh added it. AllyBuffSkillEventArgs
 * builds on these fields.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game
{
	public class BuffSkillEventArgs : SkillEventArgs
	{
		private string _buffID;

		private GameObject _inflictor;

		private bool _addedByRefresh;

		[FastAccessValue(29)]
		public string BuffID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_buffID = value;
			}
		}

		[FastAccessValue(30)]
		public GameObject Inflictor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_inflictor = value;
			}
		}

		[FastAccessValue(31)]
		public bool AddedByRefresh
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_addedByRefresh = value;
			}
		}
	}
}
