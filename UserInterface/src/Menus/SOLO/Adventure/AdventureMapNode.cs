/*
 * A touchable map node whose disc MovieClip (child "mc_discAnimation") plays labels that follow
 * the node's state, with scale tweens for over and out and alpha tweens for press and release.
 * TouchBegin leads to PressAnimation and TouchOver or TouchOut to OverAnimation or OutAnimation.
 * TouchEnd calls the menu callback for the current mission, may start an "open" sequence for one
 * specific asset path, and then releases. Touch moves and ends on the stage send the node back to
 * its out state. While _isChestOpening is set, all four animation methods return at once, and the
 * two clip-end handlers hand control back and forth as labels finish. The node also places VFX, 3D
 * characters and icon bitmaps, and hides, shows and releases them.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Media;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Components;
using UserInterface.Utilities;
using UserInterface.Bridges;
using UserInterface.Bridges.Mission;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.Engine;
using Ixtarex;
using UserInterface.Managers;
using Game;
using Ixtarex.Engine.UI.Animation;
using static Game.PlayerProfileComponent;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Menus.SOLO.Adventure
{
	public partial class AdventureMapNode : ContainerBase, IVFXPlayable
	{
		#region CALLBACKS
		private GetCurrentMenuState _getCurrentMenu;
		internal GetCurrentMenuState GetCurrentMenuState 		{ set { _getCurrentMenu = value; } }

		private UpdateMenuState _updateMenu;
		internal UpdateMenuState UpdateMenuState 				{ set { _updateMenu = value; } }

		private UpdatePathways _updatePathways;
		internal UpdatePathways UpdatePathways  		{ set { _updatePathways = value; } }

		#endregion
		#region MEMBERS

		#region ANIMATION
		
		/// <summary>
		/// Set when TouchEnd starts "open". Cleared when a clip named "is_open" or "stop" ends.
		/// </summary>
		private bool _isChestOpening	= false;

		private 		Tween tween_press 				= null;
		private 		Tween tween_release 			= null;
		private 		Tween tween_over 				= null;
		private 		Tween tween_out 				= null;
		/// <summary>
		/// Gates the tweens. It is set in Init when a disc animation child exists, set by the
		/// animation methods for the matched asset path, and cleared when "play_throb_loop" ends.
		/// </summary>
		private 	bool _animationEnabled 			= false;
		private 	int 	_pressDuration 				= 0;
		private 	int 	_releaseDuration 				= 0;
		private 	int 	_overDuration 				= 0;
		private 	int 	_outDuration 				= 0;
		/// <summary>
		/// Both scales are read only in Init, when the tweens are built, so setting
		/// PressAnimationScale or ReleaseAnimationScale after Init does not change the tweens.
		/// </summary>
		private 	float _pressScale 				= 1.0f;
		private 	float _releaseScale 				= 1.0f;
		#endregion

		private 		ScenarioVO _scenarioVo;
		private 		MissionVO _missionVo;
		private 		AdventureMapVO _mapVo;
		private 		AdventureMapNodeVO _vo;
		private 		DifficultyVO _diffVo;
		private 		VFXManager _vfxManager = null;

		private 		Sprite mc_discHolder;
		/// <summary>
		/// Each of these WorldDisplay holders is hidden, shown or disposed only when it is
		/// non-null.
		/// </summary>
		private 		WorldDisplay mc_discVfxHolder;
		private 		Sprite mc_discAnimationHolder;
		private 		Sprite mc_iconsHolder;
		private 		VFX selectedVFX = null;
		private 		WorldDisplay mc_underBaseVfxHolder;
		private 		WorldDisplay mc_championModelHolder;
		private 		WorldDisplay mc_onIconVfxHolder;
		private 		WorldDisplay mc_underIconVfxHolder;

		/// <summary>
		/// Filled by Play3DCharacter and disposed by ReleaseVFX and Destroy.
		/// </summary>
		private List<VFX> list_vfxInstances;
		/// <summary>
		/// The node's animated asset (its disc animation clip): its labels follow the node's state.
		/// </summary>
		private MovieClip assetBase;

		#endregion

		#region PUBLIC PROPERTIES
		public bool  AnimationEnabled 						{ set { _animationEnabled = value; } }
		public Rectangle? AnimationBounds				{ set; get; }
		public int PressAnimationDuration 					{ set { _pressDuration = value; } }
		public int ReleaseAnimationDuration				{ set { _releaseDuration = value; } }
		public int OverAnimationDuration 					{ set { _overDuration = value; } }
		public int OutAnimationDuration						{ set { _outDuration = value; } }
		public float PressAnimationScale 						{ set { _pressScale = value; } }
		public float ReleaseAnimationScale 					{ set { _releaseScale = value; } }
		public ScenarioVO ScenarioVO 							{ set { _scenarioVo = value; } }
		public MissionVO MissionVO 							{ set { _missionVo = value; } get { return _missionVo; } }
		public AdventureMapVO AdventureMapVO 				{ set { _mapVo = value; } }
		public AdventureMapNodeVO AdventureMapNodeVO 	{ set { _vo = value; } }
		public DifficultyVO DifficultyVO						{ set { _diffVo = value; } }
		public VFXManager VfxManager							{ set { _vfxManager = value; } }
		public AssetBase AssetDisc								{ set; get; }
		public bool IsCurrentMission							{ set; get; }
		public bool IsUnlockedMission							{ set; get; }

		#endregion

		#region CONSTRUCTOR
		public AdventureMapNode()
		{
		}
		#endregion

		#region FUNCTIONS
		/// <summary>
		/// When "mc_discAnimation" is found, animation is enabled and "mc_disc" is never looked up.
		/// assetBase is set only when that child is a MovieClip, and only then is the clip-end
		/// handler installed.
		/// </summary>
		protected override void Init()
		{
			list_vfxInstances = new List<VFX>();

			tween_press = new Tween(this, new  { alpha=1 }, null, OverAnimation);
			tween_release = new Tween(this, new  { alpha=1 }, null, OutAnimation);
			tween_over = new Tween(this, new  { ScaleX=_pressScale, ScaleY=_pressScale }, "ElasticOut", OverAnimation);
			tween_out = new Tween(this, new  { ScaleX=_releaseScale, ScaleY=_releaseScale }, "ElasticOut", OutAnimation);

			mc_discAnimationHolder = GetChildByName<Sprite>("mc_discAnimation");
			mc_iconsHolder = GetChildByName<Sprite>("mc_iconsHolder");
			if(mc_discAnimationHolder != null)
				_animationEnabled = true;
			else
				mc_discHolder = GetChildByName<Sprite>("mc_disc");

			assetBase = mc_discAnimationHolder as MovieClip;
			if( assetBase == null )
				return;
			
			assetBase.ClipEndHandler = OnClipEndHandler;
		}


		/// <summary>
		/// A manager given through VfxManager is destroyed along with the node.
		/// </summary>
		protected override void Destroy()
		{
			foreach (VFX it in list_vfxInstances)
				it.Dispose(); // auto remove from parent
			list_vfxInstances.Clear ();

			if (selectedVFX != null)
			{
				selectedVFX.Dispose ();
				selectedVFX = null;
			}

			mc_discAnimationHolder = null;
			mc_discHolder = null;
			if (_vfxManager != null)
				_vfxManager.Destroy ();

			AssetDisc = null;
			tween_press = null;
			tween_release = null;
			tween_over = null;
			assetBase = null;

			if (mc_discVfxHolder != null)
			{
				mc_discVfxHolder.Dispose();
				mc_discVfxHolder = null;
			}

			if (mc_championModelHolder != null)
			{
				mc_championModelHolder.Dispose();
				mc_championModelHolder = null;
			}

			if (mc_onIconVfxHolder != null)
			{
				mc_onIconVfxHolder.Dispose();
				mc_onIconVfxHolder = null;
			}

			if (mc_underIconVfxHolder != null)
			{
				mc_underIconVfxHolder.Dispose();
				mc_underIconVfxHolder = null;
			}

			if (mc_underBaseVfxHolder != null)
			{
				mc_underBaseVfxHolder.Dispose();
				mc_underBaseVfxHolder = null;
			}

		}

		/// <summary>
		/// The stage handlers on Root are added only if animation is enabled at the moment this
		/// runs. Enabling it later does not add them until this is called again.
		/// </summary>
		protected override void RegisterEventListeners()
		{
			TouchOver -= TouchOverHandler;
			TouchOver += TouchOverHandler;
			TouchOut -= TouchOutHandler;
			TouchOut += TouchOutHandler;
			TouchBegin -= TouchBeginHandler;
			TouchBegin += TouchBeginHandler;
			TouchEnd -= TouchEndHandler;
			TouchEnd += TouchEndHandler;

			if (_animationEnabled)
			{
				Root.TouchMove -= StageTouchMoveHandler;
				Root.TouchMove += StageTouchMoveHandler;
				Root.TouchEnd -= StageTouchEndHandler;
				Root.TouchEnd += StageTouchEndHandler;
			}
		}

		private void TouchOverHandler(object sender, TouchEventArgs touchEvent)
		{
			touchEvent.StopImmediatePropagation();

			OverAnimation();
		}

		private void TouchOutHandler(object sender, TouchEventArgs touchEvent)
		{
			touchEvent.StopImmediatePropagation();

			OutAnimation();
		}

		private 	void TouchBeginHandler(object sender, TouchEventArgs touchEvent)
		{
			touchEvent.StopImmediatePropagation();
			PressAnimation();
		}

		/// <summary>
		/// Any touch move anywhere on the stage puts the node back in its out state.
		/// </summary>
		private void StageTouchMoveHandler(object sender, TouchEventArgs touchEvent)
		{
			touchEvent.StopImmediatePropagation ();

			OutAnimation();
		}

		/// <summary>
		/// Unlike the node's own handlers, this one leaves propagation alone.
		/// </summary>
		private void StageTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			OutAnimation();
		}

		/// <summary>
		/// A locked node only releases. For the current mission, a null callback returns before any
		/// animation. An unlocked node that is not current skips the callback but still animates.
		/// </summary>
		private void TouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			touchEvent.StopImmediatePropagation();

			if(IsCurrentMission == false && IsUnlockedMission == false){
				//This handler needs to be here in order to let StageTouchEnd trigger the dragging of the map
				ReleaseAnimation ();
				return;
			}

			if(IsCurrentMission)
			{
				if( _updateMenu == null )
					return;

				_updateMenu.Invoke();
			}

			if(assetBase != null)
			{
				if( _isChestOpening )
					return;

				// Slashes in the path become underscores before the compare, so "a/b" compares as
				// "a_b". The handler swap comes before GotoAndPlay so the end of "open" reaches
				// OnOpenChestClipEndHandler, and the flag then makes the ReleaseAnimation call
				// below return at once.
				if(assetBase.CurrentLabel == "active" && _vo.AssetPath.Replace("/", "_") == "narration_ground_ft_stone_point_loot_a_gffx")
				{
					assetBase.ClipEndHandler = OnOpenChestClipEndHandler;
					assetBase.GotoAndPlay("open");
					_isChestOpening = true;
				}
			}

			if( _animationEnabled == false )
				return ;


			ReleaseAnimation();
		}

		/// <summary>
		/// When "is_open" ends, the handler holds the "open" label, clears the flag and gives the
		/// scenario's LootChampion to the profile, stamped with local DateTime.Now.
		/// </summary>
		private void OnClipEndHandler(object sender, AnimatorEventArgs e)
		{
			if( e.Name == "play_throb_loop" )
			{
				_animationEnabled = false;
			}

			if( e.Name == "is_open" )
			{
				assetBase.ClipEndHandler = OnOpenChestClipEndHandler;
				assetBase.GotoAndStop("open");
				_isChestOpening = false;

				Root.Profile.AcquireHero(_scenarioVo.LootChampion, DateTime.Now);

			}
		}

		/// <summary>
		/// When "stop" ends, the regular handler is restored and the clip holds on "open".
		/// </summary>
		private void OnOpenChestClipEndHandler(object sender, AnimatorEventArgs e)
		{
			if(e.Name == "stop")
			{
				assetBase.ClipEndHandler = OnClipEndHandler;
				assetBase.GotoAndStop("open");
				_isChestOpening = false;
			}
		}

		//Display Itself methods
		public override void Show()
		{
			RefreshDisplay();

			base.Show ();
		}

		/// <summary>
		/// Puts the asset on the label of the node's state as the map last set it: the current
		/// mission's node plays "active".
		/// </summary>
		private void RefreshDisplay()
		{
			// Only the current node's label is changed. A node that stops being current keeps
			// whatever label it had.
			if (assetBase != null && IsCurrentMission)
				assetBase.GotoAndPlay("active");
		}

		public void Select()
		{ 
		}

		public void Deselect()
		{
		}

		/// <summary>
		/// Only the vfxManager argument is used. The instance goes to selectedVFX and not to
		/// list_vfxInstances, so HideVFXs, ShowVFXs and ReleaseVFX never reach it, and a second
		/// call disposes the earlier instance before replacing the reference.
		/// </summary>
		public void PlayVFX(string filename, float posX, float posY, float scale, float rotationX, float rotationY, VFXManager vfxManager = null)
		{
			if (filename == null || filename == "")
				return;

			if (vfxManager != null) {
				if (selectedVFX != null)
					selectedVFX.Dispose ();
				selectedVFX = vfxManager.AddVFX ("Resources/VFX/" + filename, null, VFXRenderMode.WorldSpace);
				if (selectedVFX != null) {
					selectedVFX.SetPosition (posX, posY);
					selectedVFX.SetRotation (rotationX, rotationY, 0);
					selectedVFX.UniformScale = scale;
					selectedVFX.Start ();
				}
			} else {
				Log.Error("Cannot play VFX (" + filename + ") in node. VfxManager doesn't exist.");
			}
		}

		public void HideVFXs()
		{
			foreach (VFX it in list_vfxInstances) {
				it.Visible = false;
			}

			if(mc_discVfxHolder != null)
				mc_discVfxHolder.Visible = false;

			if(mc_championModelHolder != null)
				mc_championModelHolder.Visible = false;

			if(mc_underBaseVfxHolder != null)
				mc_underBaseVfxHolder.Visible = false;

			if(mc_onIconVfxHolder != null)
				mc_onIconVfxHolder.Visible = false;

			if(mc_underIconVfxHolder != null)
				mc_underIconVfxHolder.Visible = false;
		}

		public void ShowVFXs()
		{
			foreach (VFX it in list_vfxInstances) {
				it.Visible = true;
			}

			if(mc_discVfxHolder != null)
				mc_discVfxHolder.Visible = true;

			if(mc_championModelHolder != null)
				mc_championModelHolder.Visible = true;

			if(mc_underBaseVfxHolder != null)
				mc_underBaseVfxHolder.Visible = true;

			if(mc_onIconVfxHolder != null)
				mc_onIconVfxHolder.Visible = true;

			if(mc_underIconVfxHolder != null)
				mc_underIconVfxHolder.Visible = true;
		}

		/// <summary>
		/// The path is prefixed with "Resources/VFX/NODE/CommonIcons/". Both a parent and a manager
		/// are required. Each instance is tracked in list_vfxInstances so HideVFXs, ShowVFXs and
		/// ReleaseVFX reach it, and repeated calls add more instances.
		/// </summary>
		public void Play3DCharacter(string filename, WorldDisplay parent, float posX, float posY, float scale, float rotationX, float rotationY, VFXManager vfxManager = null)
		{
			if (filename == null || filename == "")
				return;
			
			if (parent == null) {
				Log.Error("Cannot play VFX (" + filename + ") in node. Parent doesn't exist.");
				return;
			}

			if (vfxManager != null) {
				VFX vfxInstance = vfxManager.AddVFX ("Resources/VFX/NODE/CommonIcons/" + filename, parent, VFXRenderMode.WorldSpace, false);
				if (vfxInstance != null) {
					vfxInstance.SetPosition (posX, posY);
					vfxInstance.SetRotation (rotationX, rotationY, 0);
					vfxInstance.UniformScale = scale;
					vfxInstance.Start ();

					list_vfxInstances.Add (vfxInstance);
				}
			} else {
				Log.Error("Cannot play VFX (" + filename + ") in node. VfxManager doesn't exist.");
			}
		}

		/// <summary>
		/// Rotation and scale are applied to the whole holder, so the last call's values apply to
		/// every icon in it. The path is logged at error level on every call, and again when the
		/// image is under 10 pixels wide.
		/// </summary>
		public void AddIconImage(string assetPath, float offsetX, float offsetY, float scale, float rotationX, float rotationY)
		{
			if(assetPath == null || assetPath.Length == 0)
				return;

			BitmapData texture = BitmapData.FromFile(assetPath);
			if(texture == null)
				return;

			if(mc_iconsHolder != null)
			{
				Bitmap img = new Bitmap(texture);

				Log.Error(assetPath);

				if(img.Width < 10)
					Log.Error(assetPath);

				// Negative offsets put the offset point at the holder's origin: offsetX 20 gives X
				// = -20.
				img.X = - offsetX;
				img.Y = - offsetY;

				mc_iconsHolder.AddChild(img);

				mc_iconsHolder.RotationX = rotationX;
				mc_iconsHolder.RotationY = rotationY;

				mc_iconsHolder.ScaleX = scale;
				mc_iconsHolder.ScaleY = scale;
			}
		}

		/// <summary>
		/// Leaves selectedVFX and the other WorldDisplay holders in place.
		/// </summary>
		public void ReleaseVFX()
		{
			if(mc_discVfxHolder != null)
			{
				mc_discVfxHolder.Dispose();
				mc_discVfxHolder = null;
			}

			foreach (VFX it in list_vfxInstances) {
				it.Dispose(); // auto remove from parent
			}
			list_vfxInstances.Clear ();
		}

		/// <summary>
		/// Removes only child 0, and only when it is a Bitmap with data. Two icons need two calls.
		/// </summary>
		public void ReleaseIcons()
		{
			if(mc_iconsHolder != null && mc_iconsHolder.NumChildren > 0)
			{
				var bm = mc_iconsHolder.GetChildAt(0);
				if(bm is Bitmap)
				{
					var b = bm as Bitmap;
					if(b.BitmapData != null)
					{
						b.BitmapData.Dispose();
						b.BitmapData = null;

						mc_iconsHolder.RemoveChild(b);
					}
				}
			}
		}

		/// <summary>
		/// For the matched asset, an idle clip (label "active_idle") with animation off turns
		/// animation on and plays "active_press". After that, the over tween resumes and the out
		/// tween is marked non-reusable.
		/// </summary>
		private void OverAnimation()
		{
			if( _isChestOpening )
				return;

			if(assetBase != null)
			{
				if(_vo.AssetPath.Replace("/", "_") == "narration_ground_ft_stone_point_loot_a_gffx")
				{
					if(assetBase.CurrentLabel == "active_idle" && _animationEnabled == false)
					{
						_animationEnabled = true;

						assetBase.GotoAndPlay("active_press");
					}
				}
			}

			if( _animationEnabled == false )
				return ;

			tween_release.Stop();

			tween_out.CanNotBeReused();
			tween_over.CanBeReused();
			tween_over.Resume();
		}

		/// <summary>
		/// Mirror of OverAnimation: the label "active_over" leads to "active_release", and the out
		/// tween resumes.
		/// </summary>
		private void OutAnimation()
		{
			if( _isChestOpening )
				return;

			if(assetBase != null)
			{
				if(_vo.AssetPath.Replace("/", "_") == "narration_ground_ft_stone_point_loot_a_gffx")
				{
					if(assetBase.CurrentLabel == "active_over" && _animationEnabled == false)
					{
						_animationEnabled = true;

						assetBase.GotoAndPlay("active_release");
					}
				}
			}

			if( _animationEnabled == false )
				return ;

			tween_over.CanNotBeReused();
			tween_out.CanBeReused();
			tween_out.Resume();
		}

		/// <summary>
		/// For the matched asset, the label "active" leads to "active_press". The release tween is
		/// stopped before the press tween resumes.
		/// </summary>
		private void PressAnimation()
		{
			if( _isChestOpening )
				return;

			if(assetBase != null)
			{
				if(_vo.AssetPath.Replace("/", "_") == "narration_ground_ft_stone_point_loot_a_gffx")
				{
					if(assetBase.CurrentLabel == "active" && _animationEnabled == false)
					{
						_animationEnabled = true;

						assetBase.GotoAndPlay("active_press");
					}
				}
			}

			if( _animationEnabled == false )
				return ;

			tween_release.Stop();


			tween_press.CanBeReused();
			tween_press.Resume();

			tween_release.CanNotBeReused();
		}

		/// <summary>
		/// For the matched asset, animation is always enabled here. "active" leads to
		/// "active_release", and "active_idle_loop" or "active_idle" lead to "active_idle_release".
		/// Any other label changes nothing on the clip.
		/// </summary>
		private void ReleaseAnimation()
		{
			if( _isChestOpening )
				return;

			if(assetBase != null)
			{
				if(_vo.AssetPath.Replace("/", "_") == "narration_ground_ft_stone_point_loot_a_gffx" && _animationEnabled == false)
				{
					_animationEnabled = true;

					if(assetBase.CurrentLabel == "active")
						assetBase.GotoAndPlay("active_release");
					else if(assetBase.CurrentLabel == "active_idle_loop" || assetBase.CurrentLabel == "active_idle")
						assetBase.GotoAndPlay("active_idle_release");
				}
			}


			if( _animationEnabled == false )
				return ;

			tween_press.CanNotBeReused();

			tween_release.CanBeReused();
			tween_release.Resume();
		}
		#endregion
	}
}
