/*
 * A PopUpMenu that also implements IVFXPlayable. It pairs two guild displays, each with alias,
 * name and level text, with a VFX stage made of mc_vfxHolder, a list of VFX instances, a VFXPool,
 * a burning effect and a settable VFXManager. Show, Hide and OnBackKeyPress are overridden.
 * PlayAnimation sits beside private steps for a signature, a background flash, a banner, a level
 * flash and a tween callback.
 */
namespace UserInterface.Menus.GuildWar
{
	using System.Collections.Generic;
	using UserInterface.Components;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Util;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Flash.Media;
	using Ixtarex.Engine.UI.VFX;
	using UserInterface.Controls.CommonButtons;
	using UserInterface.Managers;
	using UserInterface.Utilities;
	using Game;
	using Ixtarex.Aspects;
	
	internal class StartWarPopup : UserInterface.Components.PopUpMenu, Ixtarex.Engine.UI.VFX.IVFXPlayable, Ixtarex.Aspects.IFastAccess
	{
		/// <summary>
		/// Write-only int property: callers can set the value but cannot read it back.
		/// </summary>
		public int _DELAY_FOR_BANNER_
		{
			set
			{
			}
		}

		public StartWarPopup()
		{
		}

		protected override void Init()
		{
		}

		protected override void Destroy()
		{
		}

		protected override void RegisterFocusedListeners()
		{
		}

		protected override void UnregisterFocusedListeners()
		{
		}

		public override void Show()
		{
		}

		public override void Hide()
		{
		}

		private void ConfirmBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		public void PlayAnimation()
		{
		}

		public override void OnBackKeyPress()
		{
		}

		private void PlaySignature1()
		{
		}

		private void PlayBackgroundFlash()
		{
		}

		private void PlayBanner()
		{
		}

		/// <summary>
		/// Its (ITween, object) signature matches a tween callback from
		/// Ixtarex.Engine.UI.Animation.Tween.
		/// </summary>
		private void OnStartAniVSHandler(Ixtarex.Engine.UI.Animation.Tween.ITween tween, object param)
		{
		}

		private void PlayLevelFlash()
		{
		}

		/// <summary>
		/// With only a filename given, posX and posY are 0, scale is 100, both rotations are 0 and
		/// vfxManager is null.
		/// </summary>
		public void PlayVFX(string filename, float posX = 0, float posY = 0, float scale = 100f, float rotationX = 0, float rotationY = 0, VFXManager vfxManager = null)
		{
		}

		public void ReleaseVFX()
		{
		}

		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		/// <summary>
		/// Any caller can read it, but only this class can assign it.
		/// </summary>
		public UserInterface.Controls.CommonButtons.SimpleButton CloseButton {get; private set;}
		private bool animateBlockerEnabled;
		/// <summary>
		/// Write-only: the VFXManager cannot be read back through this property.
		/// </summary>
		public VFXManager VfxManager
		{
			set
			{
			}
		}

		public bool AnimateBlocker
		{
			set
			{
			}
		}

		/// <summary>
		/// Typed as WorldDisplay, unlike the Sprite holders that follow it.
		/// </summary>
		private WorldDisplay mc_vfxHolder;
		/// <summary>
		/// Holds Ixtarex.Engine.UI.VFX instances as a List, so order and duplicates are kept.
		/// </summary>
		private System.Collections.Generic.List<VFX> list_vfxInstances;
		private Sprite mc_btnHolder;
		private Sprite mc_bannerHolder;
		private Sprite mc_guildHolder;
		private TextBase tf_guilsAlias;
		private TextBase tf_guildName;
		private TextBase tf_guildLevel;
		private Sprite mc_opponentHolder;
		private TextBase tf_opponentGuilsAlias;
		private TextBase tf_opponentGuildName;
		private TextBase tf_opponentGuildLevel;
		private Sprite mc_vs;
		private BitmapBase vfx_vs;
		private VFXPool cmp_vfxPool;
		private VFX vfx_burning;
		private int delayForBanner;
		private VFXManager _vfxManager;
		private BitmapBase mc_background;
		/// <summary>
		/// Static, so every StartWarPopup shares one map.
		/// </summary>
		private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
	}
}
