/*
 * Declares the gacha fusion screen as a ContainerBase with IFastAccess, holding the selected
 * champion, the fusion recipe list, material pop-up parameters, and paired camera and effect
 * animation objects. Its lifecycle comes from overriding Init, Destroy, RegisterEventListeners,
 * UnregisterEventListeners, Show and Hide. Champion, material and strength lists each get their
 * own item handlers, and touch handlers cover the buttons and the model hit zone. The fusion
 * animation is split into Step0 to Step6: Steps 1 to 5 share a (ITween, object) signature, while
 * Step6 takes a GachaResultAnimation.
 */
using Game;
using Ixtarex.Aspects;
using System.Collections.Generic;       //List
using UserInterface.Bridges.Animation;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Utilities;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Menus.Gacha.Controls
{
	public class GachaFusion : ContainerBase, IFastAccess
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void AppFocusLostHandler()
		{
		}

		/// <summary>
		/// Both flags start false, so a newly built screen begins with neither condition set.
		/// </summary>
		private bool _animationInProgress = false;
		private bool _appFocusLostInProgress = false;
		private ChampionVO _selectedChampion = null;
		/// <summary>
		/// The element type is qualified with the Game namespace, the same type
		/// GachaFusionCombination uses for its two recipe lists.
		/// </summary>
		private List<Game.FusionCombinationData> _fusionRecipes = null;
		private FusionMaterialPopUpParam _gachaMaterialParam = null;
		/// <summary>
		/// The camera and the effect each get an animator here, a cinematic component below and a
		/// GameObject below that. All six start null until assigned.
		/// </summary>
		private EmbeddedAnimatorComponent _cameraAnimator = null;
		private EmbeddedAnimatorComponent _vfxAnimator = null;
		private CinematicComponent _cameraCinematic = null;
		private CinematicComponent _vfxCinematic = null;
		private GameObject _cameraAniObject = null;
		private GameObject _vfxObject = null;
		/// <summary>
		/// Static, so every GachaFusion instance shares one token map. It starts null.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap = null;
		/// <summary>
		/// Setter only, with the list type fully qualified. Outside code can hand the screen a list
		/// but cannot read it back through this property.
		/// </summary>
		public UserInterface.Components.ScrollableListBase MaterialsList
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// A public field that shares its name with its type. C# allows this, and inside the class
		/// a bare GachaResultAnimation is read as the field or the type depending on where it
		/// appears, as in the parameter type of ShowFusionAnimationStep6.
		/// </summary>
		public GachaResultAnimation GachaResultAnimation = null;
		private TextBase tf_strengthLabel = null;
		private GachaResultSkillPreview mc_strengthPreview = null;
		private FusionChampionInfos mc_championInfo = null;
		private SlideZone mc_modelHitzone = null;
		private Sprite mc_timerHolder = null;
		private TextBase tf_limitedTime = null;
		private TimerText mc_timer = null;
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public GachaFusion()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void Init()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void Destroy()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void RegisterEventListeners()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void UnregisterEventListeners()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Show()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Hide()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void AppFocusGained()
		{
		}

		/// <summary>
		/// The champion list has data, select, deselect and tap handlers. The materials list below
		/// has only data and tap handlers.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ChampionsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ChampionsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ChampionsItemTapHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void MaterialsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void MaterialsItemTapHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void FusionBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		/// <summary>
		/// Receives the PopUpAnswer from a pop-up rather than touch event args.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnConfirmationAnswered(object sender, PopUpAnswer args)
		{
		}

		/// <summary>
		/// Takes the whole FusionUserInterfaceRequestResponse, whereas HandleExceptions below takes
		/// only a FusionResultStatus.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnFusionCompleted(FusionUserInterfaceRequestResponse obj)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void AllInOneCheatTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnCheatMaterialsCompleted1(Game.DebugGiveFusionMaterialsResponse response)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void FreeMaterialCheatTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnCheatMaterialsCompleted2(Game.DebugGiveFusionMaterialsResponse response)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void StrengthItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void StrengthItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void StrengthItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnStrengthPreviewClosed()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void HelpBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnMaterialPopUpClosed()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ModelTouchTapHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		/// <summary>
		/// Receives a Vector2 delta instead of a sender and event args, unlike ModelTouchTapHandler
		/// above.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ModelTouchMoveHandler(Vector2 deltaPos)
		{
		}

		/// <summary>
		/// itemIndex defaults to 0 when omitted, so RefreshData() and RefreshData(0) are the same
		/// call.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void RefreshData(int itemIndex = 0)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void RefreshNewsIcons()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SpawnCharacter()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void SpawnBackground()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ShowFusionAnimation()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ShowFusionAnimationFadeInOut()
		{
		}

		/// <summary>
		/// Step0 takes no arguments, so it can be called directly, unlike the tween-shaped steps
		/// after it.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ShowFusionAnimationStep0()
		{
		}

		/// <summary>
		/// Steps 1 to 5 share one (ITween tween, object param) signature, with ITween brought into
		/// scope by the static using of Tween.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ShowFusionAnimationStep1(ITween tween, object param)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ShowFusionAnimationStep2(ITween tween, object param)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ShowFusionAnimationStep3(ITween tween, object param)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ShowFusionAnimationStep4(ITween tween, object param)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ShowFusionAnimationStep5(ITween tween, object param)
		{
		}

		/// <summary>
		/// Step6 breaks the pattern and takes a GachaResultAnimation, the same type as the public
		/// field above.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ShowFusionAnimationStep6(GachaResultAnimation animation)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void HandleExceptions(FusionResultStatus status)
		{
		}

		/// <summary>
		/// Explicit interface implementation, reachable only through an IFastAccess reference.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
