/*
 * Exposes a game difficulty to scripts and the editor through the Scriptable and Component
 * attributes. Subscribers listen on a DifficultyChanged event whose handlers live in a private
 * delegate field, and a private SyncDifficulty property carries a reliable-sync attribute. The
 * nested DifficultyChangedEventArgs holds an old and a new difficulty for those subscribers.
 */
using Ixtarex.Engine;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util;
using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;



using Ixtarex.Sequences;
using Ixtarex.Aspects;

namespace Game
{
	[Scriptable]
	[Component("Gameplay/Difficulty")]
	public class DifficultyComponent : Component, IFastAccess
	{
		#pragma warning disable 223
		[Scriptable()]
		public Difficulty Difficulty
		{
			[NoInlining]
			set
			{
			}
		}

		#pragma warning restore 223
		Difficulty difficulty;

		/// <summary>
		/// Eventhandler informs the registered classes about new difficulty
		/// </summary>
		EventHandler<DifficultyChangedEventArgs> difficultyChanged;

		/// <summary>
		/// Custom add and remove accessors stand between subscribers and the difficultyChanged
		/// field, so outside code can only subscribe or unsubscribe, never raise or clear the
		/// handler list.
		/// </summary>
		public event EventHandler<DifficultyChangedEventArgs> DifficultyChanged
		{
			[NoInlining]
			add
			{
			}

			[NoInlining]
			remove
			{
			}
		}

		[Ixtarex.Engine.SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.StreamCompare)]
		Difficulty SyncDifficulty
		{
			[NoInlining]
			set
			{
			}
		}

		[NoInlining]
		public override void OnStart()
		{
		}

		/// <summary>
		/// Unregisters from OnDifficulty changed event
		/// </summary>
		[NoInlining]
		public override void OnStop()
		{
		}

		[NoInlining]
		void OnServerDifficultyChanged(object sender, DifficultyChangedEventArgs e)
		{
		}

		/// <summary>
		/// Nested and public, so subscribers outside name it through DifficultyComponent; both
		/// values have setters only.
		/// </summary>
		public class DifficultyChangedEventArgs : EventArgs
		{
			Difficulty oldDifficulty;
			Difficulty newDifficulty;

			public Difficulty OldDifficulty
			{
				[NoInlining]
				set
				{
				}
			}

			public Difficulty NewDifficulty
			{
				[NoInlining]
				set
				{
				}
			}
			[NoInlining]
			public DifficultyChangedEventArgs()
			{
			}
		}
		[NoInlining]
		public DifficultyComponent()
		{
		}
		#region IFastAccess implementation
		[NoInlining]
		void IFastAccess.SetFastValue (int token, int level, object value)
		{
		}
		#endregion
		static Dictionary<FastTokenKey , int> __FastAccessMap;
	}
}
