/*
 * Shows or hides its game object from the device level reported by GameLODManager, the tag's own
 * level and its behaviour. UpdateState makes that decision. It runs at creation, on each LOD-level
 * change event, whenever Level or Behaviour is set, and on activation. The enabling flag stops its
 * own re-enable from starting another pass.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Util;using System.Runtime.CompilerServices;
using Ixtarex.Aspects;namespace Game
{
	public class TagLODComponent : Component, IFastAccess
	{
		public enum DeviceLevel
		{
			LowEnd,
			MidEnd,
			HighEnd,
			Desktop
		}

		public enum LODBehaviour
		{
			AndLower,
			Only,
			AndHigher
		}

		/// <summary>
		/// Shared by every tag; LODViewerComponent writes it before asking tags to update.
		/// </summary>
		public static TagLODComponent.DeviceLevel MasterLevel;

		public TagLODComponent.DeviceLevel level;

		public TagLODComponent.LODBehaviour behaviour;

		private bool disableOnDesktop;

		/// <summary>
		/// Set while UpdateState enables the tag (its OnActivate then leaves the state as it is).
		/// </summary>
		private bool enabling;

		public TagLODComponent.DeviceLevel Level
		{
			set
			{
				this.level = value;
				this.UpdateState();
			}
		}

		public TagLODComponent.LODBehaviour Behaviour
		{
			set
			{
				this.behaviour = value;
				this.UpdateState();
			}
		}

		public bool DisableOnDesktop
		{
			set
			{
				this.disableOnDesktop = value;
			}
		}
		
		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>
		{
			{ new FastTokenKey("Level"), 0 },
			{ new FastTokenKey("Behaviour"), 1 },
			{ new FastTokenKey("DisableOnDesktop"), 2 },
		};
[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCreate()
		{
			this.UpdateState();
			GameLODManager.Instance.OnLODLevelChanged += delegate(object s, EventArgs e)
			{
				this.UpdateState();
			};
		}
[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnActivate()
		{
			// UpdateState's own re-enabling activates the tag again: that activation updates nothing.
			if (!this.enabling)
				this.UpdateState();
		}
[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateState()
		{
			// The component is disabled first and stays disabled when the device is Desktop and
			// DisableOnDesktop is set, because that branch returns before re-enabling.
			this.Enabled = false;
			bool hide = false;
			if (GameLODManager.Instance.DeviceLevel <= DeviceLevel.HighEnd)
			{
				// Example with device MidEnd (1) and a LowEnd (0) tag: AndHigher hides (0 <= 1),
				// AndLower shows (0 >= 1 is false), and Only shows (0 == 1 is false).
				switch (this.behaviour)
				{
				case TagLODComponent.LODBehaviour.AndHigher:
					hide = this.level <= GameLODManager.Instance.DeviceLevel;
					break;
				case TagLODComponent.LODBehaviour.AndLower:
					hide = this.level >= GameLODManager.Instance.DeviceLevel;
					break;
				default:
					hide = this.level == GameLODManager.Instance.DeviceLevel;
					break;
				}
			}
			else if (this.disableOnDesktop)
			{
				return;
			}
			// Hiding switches off the whole game object, not only this component, and leaves the
			// component disabled.
			if (hide)
			{
				if (this.GameObject != null)
				{
					this.GameObject.Enabled = false;
				}
				return;
			}
			// Desktop without DisableOnDesktop also reaches this point, since hide stays false, so
			// the tag is shown there.
			this.enabling = true;
			this.Enabled = true;
			this.enabling = false;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (token)
			{
			case 0:
				this.Level = (global::Game.TagLODComponent.DeviceLevel)value;
				break;
			case 1:
				this.Behaviour = (global::Game.TagLODComponent.LODBehaviour)value;
				break;
			case 2:
				this.DisableOnDesktop = (bool)value;
				break;
			default:
				base.SetFastValue(token, level, value);
				break;
			}
		}
	}
}
