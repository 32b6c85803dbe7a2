/*
 * Extends DefenseTeam with an mc_vs sprite and vfx_vs bitmap, a VFXPool with a vfx_burning effect,
 * and a BattleRating control for the opponent. Field values can also be set through an explicit
 * IFastAccess.SetFastValue.
 */
namespace UserInterface.Menus.GuildWar.Controls
{
	using System.Collections.Generic;
	using UserInterface.Components;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Util;
	using Ixtarex.Engine.UI.VFX;
	using Ixtarex.Engine.UI.Controls;
	using Game;
	using Ixtarex.OnlinePlatform;
	using UserInterface.Utilities;
	using UserInterface.Controls.FreemiumBar.Controls;
	using Ixtarex.Aspects;
	
	internal class AttackTeam : DefenseTeam, Ixtarex.Aspects.IFastAccess
	{
		/// <summary>
		/// Get-only auto-property, so only an initializer or a constructor of this class can assign
		/// it.
		/// </summary>
		public BitmapBase SeparatorAsset
		{
			get;
		}

		/// <summary>
		/// Write-only: callers can set the value but cannot read it back through this property.
		/// </summary>
		public int OpponentBR
		{
			set
			{
			}
		}

		public AttackTeam()
		{
		}

		public void LoadVfx()
		{
		}

		protected override void Destroy()
		{
		}

		private void OpponentListItemDataHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
		{
		}

		/// <summary>
		/// A call with no argument uses a delay of 0.
		/// </summary>
		public void Animate(int delay = 0)
		{
		}

		private void OnStartAniDelay(object param)
		{
		}

		private void OnStartAniVSHandler(Ixtarex.Engine.UI.Animation.Tween.ITween tween, object param)
		{
		}

		/// <summary>
		/// Explicit interface implementation, so it can be called only through an IFastAccess
		/// reference, not through an AttackTeam variable.
		/// </summary>
		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		private Sprite mc_vs;
		private BitmapBase vfx_vs;
		private VFXPool cmp_vfxPool;
		private VFX vfx_burning;
		private BattleRating mc_opponentBattleRating;
		/// <summary>
		/// Static, so every AttackTeam instance shares one map.
		/// </summary>
		private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
	}
}
