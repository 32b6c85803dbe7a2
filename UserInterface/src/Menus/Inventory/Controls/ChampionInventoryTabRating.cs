/*
 * Inventory screen controls that read player data from the hero profile and reach the server
 * through StaticAPI.PortResolver requests. A strength tab hosts one skill preview child and tracks
 * which strength icon is highlighted. A progress-bar rating item drives its bar by horizontal
 * scale. An options popup hands its option values back on save and runs an unsummon flow: confirm,
 * send the request, then report completion. A location item routes a tap to a scenario link menu
 * or the default menu. Elixir lab items read material counts, deduct the required materials
 * locally and then send a combine request.
 */
using System.Collections.Generic;
using UserInterface.Menus.Gacha.Controls;
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Aspects;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Managers;
using UserInterface.Utilities;
using UserInterface.Controls.GenericAlert;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Menus.Inventory.Controls
{
	/// <summary>
	/// Owns a single preview child: ShowPreview adds it and ClosePreview removes it.
	/// CurrentSelectedPreview remembers which strength item's icon was moved to frame 2, so it can
	/// be put back to frame 1 when the preview closes or another one opens.
	/// </summary>
	public class ChampionInventoryTabRating : Sprite, IFastAccess
	{
		/// <summary>
		/// Null whenever no preview is open. SetCurrentSelectedState(false) is what clears it.
		/// </summary>
		private GachaResultStrenghtItem CurrentSelectedPreview = null;
		
		// Assets
		private GachaResultSkillPreview mc_strengthPreview;
		private TextBase tf_ratingLabel;
		private TextBase tf_strengthLabel;
		private BitmapBase mc_separator;
		
		public ChampionInventoryTabRating(): base()
		{
		}

		/// <summary>
		/// Given to the preview as its close callback in ShowPreview. It only resets the highlight
		/// and leaves the preview child attached.
		/// </summary>
		public void OnPreviewClosed()
		{
			SetCurrentSelectedState(false);
		}

		/// <summary>
		/// Removes the preview only when it has a parent. Animate afterwards acts only while the
		/// preview's parent is still this control.
		/// </summary>
		public void ClosePreview()
		{
			if (this.mc_strengthPreview.Parent != null)
				this.RemoveChild(this.mc_strengthPreview);
			else
				LoggingAPI.WarningLog("BUG ! THIS SHOULD NEVER HAPPEN");

			Animate();
		}
		
		internal void Animate()
		{
			if (this.mc_strengthPreview.Parent == this)
			{
				this.mc_strengthPreview.Animate();
			}
		}
		
		/// <summary>
		/// The strength data and the close callback are assigned before the preview's own
		/// ShowPreview(strengthItem) runs. The preview is added as a child last. The highlight is
		/// set first, from the preview's SelectedStrength as it stands when this method is entered.
		/// </summary>
		internal void ShowPreview(GachaResultStrenghtItem strengthItem, HeroStrength strength, StrengthData strengthData)
		{
			SetCurrentSelectedState(true);
			this.mc_strengthPreview.StrengthVO = strength;
			this.mc_strengthPreview.Strength = strengthData;
			this.mc_strengthPreview.OnPreviewClosed = OnPreviewClosed;

			this.mc_strengthPreview.ShowPreview(strengthItem);
			this.AddChild(mc_strengthPreview);
		}

		/// <summary>
		/// The previous icon is reset only when its PreviewPopup is this tab's preview, so items
		/// tied to another popup keep their frame. With selected true, the preview's
		/// SelectedStrength must be non-null, because its mc_icon is dereferenced without a check.
		/// </summary>
		private void SetCurrentSelectedState(bool selected)
		{
			//Reset previous one
			if(CurrentSelectedPreview != null)
			{
				if (CurrentSelectedPreview.PreviewPopup == mc_strengthPreview)
					CurrentSelectedPreview.mc_icon.GotoAndStop(1);
			}
			//Set new one
			if (selected)
			{
				CurrentSelectedPreview = mc_strengthPreview.SelectedStrength;
				CurrentSelectedPreview.mc_icon.GotoAndStop(2);
			}
			else
			{
				CurrentSelectedPreview = null;
			}
		}
	}
	
	/// <summary>
	/// Progress bar whose fill is set through Percent. A running label tween is stopped when the
	/// item leaves the stage.
	/// </summary>
	internal class ChampionRatingItem : ProgressBar, IFastAccess
	{
		private TweenMax tween_updated;
		
		private HeroVote _ratingType;
		
		public HeroVote RatingType
		{
			get
			{
				return this._ratingType;
			}
			private set
			{
				this._ratingType = value;
			}
		}
		
		/// <summary>
		/// Write-only. The value goes straight into ScaleX, so it is a fraction: 0.5 draws the bar
		/// at half its unscaled width, while 50 would stretch it fifty times. It does nothing while
		/// mc_bar is null.
		/// </summary>
		public float Percent
		{
			set
			{
				if(this.mc_bar != null)
				{
					this.mc_bar.ScaleX = value;
				}
			}
		}
		
		// Assets
		private TextBase tf_updated;
		private BitmapBase mc_icon;
		
		/// <summary>
		/// Unsubscribes itself and kills any running tween, so the tween stops updating tf_updated
		/// once the item is off stage.
		/// </summary>
		private void RemovedFromStageHandler(object sender, System.EventArgs e)
		{
			RemovedFromStage -= RemovedFromStageHandler;
			
			if(this.tween_updated != null)
			{
				this.tween_updated.kill();
				this.tween_updated = null;
			}
		}
		
		public void DisplayUpdateLabel()
		{
		}
		
		/// <summary>
		/// Any earlier tween is killed before the new one starts, so only one tween at a time
		/// drives tf_updated. The new tween runs for 0.5 seconds.
		/// </summary>
		public void HideUpdateLabel()
		{
			if(this.tween_updated != null)
			{
				this.tween_updated.kill();
			}
			
			this.tween_updated = TweenMax.to(this.tf_updated, 0.5f, null);
		}
		
		/// <summary>
		/// Has the tween completion callback signature and hides the label outright.
		/// </summary>
		private void HideUpdateLabelCompleteHandler(ITween tween, object param)
		{
			tf_updated.Visible = false;
		}
	}
	
	/// <summary>
	/// Simple replacement for DialogBox menu to avoid having dialog boxes over dialog boxes
	/// </summary>
	public class ChampionOptionPopUp : PopUp, IFastAccess
	{
		/// <summary>
		/// Its IndexInRoster supplies the slot index for the unsummon request.
		/// </summary>
		private ChampionVO _championVO;
		/// <summary>
		/// Receives _optionValues when Save is pressed, before the popup is destroyed.
		/// </summary>
		private System.Action<List<bool>> _onClosedCallback;
		private System.Action _unsummonCallback;
		/// <summary>
		/// Passed to the close callback exactly as set. It is null if the setter was never called.
		/// </summary>
		private List<bool> _optionValues;
		
		// Assets
		private TextBase tf_title;
		
		private TextBase tf_message;
		
		public ChampionVO ChampionVO
		{
			set
			{
				this._championVO = value;
			}
		}
		
		public System.Action<List<bool>> OnClosedCallback
		{
			set
			{
				this._onClosedCallback = value;
			}
		}
		
		public System.Action UnsummonCallback
		{
			set
			{
				this._unsummonCallback = value;
			}
		}
		
		public List<bool> OptionValues
		{
			set
			{
				this._optionValues = value;
			}
		}
		
		public ChampionOptionPopUp(): base()
		{
		}
		
		protected override void Init()
		{
		}
		
		/// <summary>
		/// Releases the owner and then disposes the popup assets. Both Save and Cancel end here.
		/// </summary>
		protected override void Destroy()
		{
			PopOwner();
			PopUpAssets.Dispose();
		}
		
		protected override void RegisterEventListeners()
		{
			base.RegisterEventListeners();
		}
		
		protected override void UnregisterEventListeners()
		{
			base.UnregisterEventListeners();
		}
		
		public override void Show()
		{
			base.Show();
		}
		
		/// <summary>
		/// Direct cast: a null sender skips the update, while a sender of any other type throws
		/// before the null check is reached.
		/// </summary>
		private void OptionItemTouchEndHandler(object sender, ListViewItemEventArgs e)
		{
			ChampionOptionItem item = (ChampionOptionItem)sender;
			
			if(item != null)
			{
				item.UpdateState();
			}
		}
		
		/// <summary>
		/// The callback runs before Destroy, so its receiver gets the values while the popup still
		/// exists.
		/// </summary>
		private void SaveBtnTouchEnd(object sender, TouchEventArgs touchEvent)
		{
			AudioController.Play(SFXNames.ALERT_SELECT);
			
			if(this._onClosedCallback != null)
			{
				this._onClosedCallback(this._optionValues);
			}
			
			Destroy();
		}
		
		/// <summary>
		/// Disposes this popup's assets first, then shows the confirmation prompt. The user's
		/// answer goes to UnsummonConfirmHandler.
		/// </summary>
		private void UnsummonTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			AudioController.Play(SFXNames.ALERT_SELECT);

			PopUpAssets.Dispose();

			PopUpManager.ShowConfirmPopUp(LocalizationManager.GetTranslation("Menu_Inventory_Unsummon_Confirmation_Title"),
				 LocalizationManager.GetTranslation("Menu_Inventory_Unsummon_Confirmation_Text"),
				 UnsummonConfirmHandler);
		}
		
		/// <summary>
		/// Only a Yes answer acts. IndexInRoster is one-based and SlotIndex is zero-based, so
		/// roster position 3 sends slot 2. The request is proposed before the screen is cleared,
		/// and its reply arrives in UnsummonCallbackHandler.
		/// </summary>
		private void UnsummonConfirmHandler(object sender, GenericAlert.PopUpAnswer args)
		{
			if(args == GenericAlert.PopUpAnswer.Yes)
			{
				UnsummonHeroRequest request = new UnsummonHeroRequest();
				request.SlotIndex = (_championVO.IndexInRoster - 1);
				StaticAPI.PortResolver.ProposeNewRequest(request, UnsummonCallbackHandler, null);
				
				DialogBoxController.CleanScreen();
				HeaderSidebarController.Destroy();
				PopUpManager.ShowNotificationMessage(LocalizationManager.GetTranslation("Menu_Inventory_Notification_Character_Unsummoning"), PopUpManager.Instance.SmallMessage, -1f, true);
			}
		}
		
		/// <summary>
		/// Only a non-null, successful response closes the unsummoning notification, shows the
		/// completion message and then runs _unsummonCallback. Any other response leaves the screen
		/// as it is.
		/// </summary>
		private void UnsummonCallbackHandler(UnsummonRequestResponse obj)
		{
			if(obj != null && obj.Success)
			{
				PopUpManager.CloseMessagePopUp();
				PopUpManager.ShowMessagePopUp(
					 LocalizationManager.GetTranslation("Menu_Community_Common_Error_InvalidMoneyGems_Title"), 
					 LocalizationManager.GetTranslation("Menu_Inventory_Notification_Unsummon_Completed"), 
					 PopUpManager.DefaultGiveCharCallback,
					 PopUpManager.CloseMessagePopUp);
				
				if(_unsummonCallback != null)
				{
					_unsummonCallback();
				}
			}
		}
		
		private void CancelBtnTouchEnd(object sender, TouchEventArgs touchEvent)
		{
			AudioController.Play(SFXNames.ALERT_CANCEL);
			Destroy();
		}
	}
	
	/// <summary>
	/// Tapping follows _location. Either scenario type opens a link menu built from the location's
	/// Index, Data and Type. LOCATION switches to the default menu, carrying the location's Data.
	/// Any other type does nothing.
	/// </summary>
	public class ChampionLocationItem : Sprite, IFastAccess
	{
		private bool _removeMenuStacks;

		public bool RemoveMenuStacks
		{
			set
			{
				this._removeMenuStacks = value;
			}
		}
		
		private ChampionLocationData _location = null;
		
		// Assets
		private TextBase tf_location;
		
		/// <summary>
		/// Setting a location refreshes at once. RefreshData is virtual and empty here, for
		/// subclasses to fill.
		/// </summary>
		public ChampionLocationData Location
		{
			set
			{
				this._location = value;
				this.RefreshData();
			}
		}
		
		/// <summary>
		/// Write-only, and forwarded to AssetHelpers to resize the touch area.
		/// </summary>
		public Rectangle HitBounds
		{
			set
			{
				AssetHelpers.UpdateHitBounds(this, value);
			}
		}
		
		public ChampionLocationItem(): base()
		{
			TouchEnd += LinkTouchEndHandler;
		}
		
		/// <summary>
		/// A null location makes the tap a no-op.
		/// </summary>
		private void LinkTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if(_location != null)
			{
				switch(_location.Type)
				{
					case TypeIds.TABLET_SCENARIO:
					case TypeIds.POPUP_SCENARIO:
						LoggingAPI.Log(LoggingAPI.Payload(), 
						               DataCollection.READ_SCENARIO_FROM_INVENTORY, "scenarioId:" + this._location.Data.ToString());
						RootManager root = ApplicationManager.Instance.MenuRoot;
						RoutableMenuLink link = root.CreateMenu<RoutableMenuLink>(Definitions.MODE_LINKS, null);
						link.LocIndex = _location.Index;
						link.Link = new MenuLink(_location.Data.ToString());
						link.LocType = _location.Type;
						root.Show(link);
						break;
						
					case TypeIds.LOCATION:
						// The two log calls differ only in their final argument, which mirrors
						// _removeMenuStacks.
						if(this._removeMenuStacks)
						{
							LoggingAPI.Log(LoggingAPI.Payload(), DataCollection.HERO_PROFILE_REMOVE_MENU_STACKS, null, -1, -1, -1, true);
						}
						else
						{
							LoggingAPI.Log(LoggingAPI.Payload(), DataCollection.HERO_PROFILE_REMOVE_MENU_STACKS, null, -1, -1, -1, false);
						}
						
						// The back-button history is cleared before the menu change. The flag
						// chooses between removing all menus and keeping the stack.
						HeaderSidebarController.BackButtonMovies.Clear();
						ApplicationManager.Instance.ChangeToDefaultMenu((_removeMenuStacks ? ApplicationManager.RemoveAllMenuMode : ApplicationManager.DoNotRemoveAllMenuMode), null, _location.Data);
						break;
				}
			}
		}
		
		protected virtual void RefreshData()
		{
		}
	}
	
	/// <summary>
	/// Carries the reward into CurrencyPreview through the menu's Parameters.
	/// </summary>
	public class CurrencyPreviewParams
	{
		private RewardVO _currencyType;

		public RewardVO CurrencyType
		{
			set
			{
				this._currencyType = value;
			}
		}
		
		public CurrencyPreviewParams(RewardVO currencyType)
		{
			this.CurrencyType = currencyType;
		}
	}
	
	internal class CurrencyPreview : PopUpMenu, IFastAccess
	{
		/// <summary>
		/// The scenario that LinkTouchEndHandler opens. It starts at the default scenario ID.
		/// </summary>
		private string _redirectionScenarioId = ScenarioIDs.DEFAULT_SCENARIO_ID;
		
		private RewardVO rewardVO;
		
		private int amountInInventory;
		
		// Assets
		private TextBase tf_title;
		
		private TextBase tf_inventory;
		
		private TextBase tf_description;
		
		public CurrencyPreview(): base()
		{
		}
		
		/// <summary>
		/// Parameters is cast directly, so a non-null object of another type throws. The log entry
		/// is written only when parameters are present, and it takes its id from the rewardVO
		/// field.
		/// </summary>
		protected override void Init()
		{
			CurrencyPreviewParams obj = (CurrencyPreviewParams)this.Parameters;
			
			if (obj != null)
			{
				LoggingAPI.Log(LoggingAPI.Payload(), DataCollection.READ_CHECK_CURRENCY_FROM_INVENTORY, "itemId:" + this.rewardVO.Id);
			}
		}
		
		/// <summary>
		/// Focus listeners are registered on push and removed on pop. On pop they are removed
		/// before the base handler runs.
		/// </summary>
		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			
			RegisterFocusedListeners();
		}
		
		protected override void OnPop(object sender, System.EventArgs e)
		{
			UnregisterFocusedListeners();
			
			base.OnPop(sender, e);
		}
		
		/// <summary>
		/// Hooks OnFocusIn to the native "MenuConstraintsChanged" notification.
		/// UnregisterFocusedListeners removes the same pair.
		/// </summary>
		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			
			Native.instance.Register("MenuConstraintsChanged", OnFocusIn);
		}
		
		protected override void UnregisterFocusedListeners()
		{
			Native.instance.Unregister("MenuConstraintsChanged", OnFocusIn);
		}
		
		protected override void OnFocusIn(object sender, System.EventArgs e)
		{
			if(!HasFocus)
			{
				return;
			}
		}
		
		/// <summary>
		/// The back key and the close button both just pop this menu.
		/// </summary>
		public override void OnBackKeyPress()
		{
			ApplicationManager.Instance.PopMenu();
		}
		
		private void LinkTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			ApplicationManager.Instance.ChangeToLink(this._redirectionScenarioId);
		}
		
		private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			ApplicationManager.Instance.PopMenu();
		}
	}
	
	/// <summary>
	/// AssetName and AssetCount are public because ElixirLabActionItem.RefreshDisplay writes them
	/// directly.
	/// </summary>
	internal class ElixirLabActionIcon : Sprite, IFastAccess
	{
		// Assets
		private Sprite mc_frame;
		
		public TextBase AssetName;
		
		public TextBase AssetCount;
		
		public ElixirLabActionIcon(): base()
		{
		}
	}
	
	public class ElixirLabActionItem : Sprite, IFastAccess
	{
		/// <summary>
		/// Invoked with this item once the combine request's response arrives. The response content
		/// is not inspected.
		/// </summary>
		public System.Action<ElixirLabActionItem> OnElixirCombined;
		private ElixirRecipeData _recipeData;

		public ElixirRecipeData RecipeData
		{
			set
			{
				this._recipeData = value;
			}
		}
		
		// Assets
		private ElixirLabActionIcon mc_iconBefore;
		
		private ElixirLabActionIcon mc_iconAfter;
		
		public ElixirLabActionItem(): base()
		{
		}
		
		private void OnRemovedFromStage(object sender, System.EventArgs e)
		{
		}
		
		/// <summary>
		/// Reads the current material counts from the hero profile into the recipe data, then fills
		/// both icons. The after count is 0 when there is no after recipe. SpendCost is cleared
		/// when there is no Cost, or when Cost names a material id with a value of zero or less.
		/// </summary>
		public void RefreshDisplay(RootManager root)
		{
			_recipeData.SpendCost = true;
			_recipeData.RecipeBeforeCount = StaticAPI.ConsumablesLoader.GetMaterialCount(StaticAPI.PortResolver.GetHeroProfile(), _recipeData.RecipeBefore.MaterialId);
			
			if(_recipeData.RecipeAfter != null)
				_recipeData.RecipeAfterCount = StaticAPI.ConsumablesLoader.GetMaterialCount(StaticAPI.PortResolver.GetHeroProfile(), _recipeData.RecipeAfter.MaterialId);
			else
				_recipeData.RecipeAfterCount = 0;
			
			if(_recipeData.Cost == null || (_recipeData.Cost.MaterialId != "" && _recipeData.Cost.Value <= 0))
			{
				_recipeData.SpendCost = false;
			}
			
			// When a requirement exists, the required amount is appended: a count of 3 with 5
			// required becomes "3<col=FFFFFF> / 5". The count is hidden when the requirement is
			// zero or less, and it is recoloured when the owned count falls short.
			string value = _recipeData.RecipeBeforeCount.ToString();
			
			if(((int)_recipeData.RecipeBefore.MaterialRequired) > 0)
			{
				string countText = value;
				value = (countText + "<col=FFFFFF> / " + _recipeData.RecipeBefore.MaterialRequired.ToString());
			}
			
			mc_iconBefore.AssetName.HtmlText = ((!_recipeData.SpendCost ? _recipeData.RecipeBefore.DisplayNumber.ToString() + "x" : _recipeData.RecipeBefore.DisplayNumber.ToString() + "x"));
			mc_iconBefore.AssetCount.HtmlText = value;
			mc_iconBefore.AssetCount.Visible = (((int)_recipeData.RecipeBefore.MaterialRequired) > 0);
			
			if(_recipeData.RecipeBeforeCount < ((int)_recipeData.RecipeBefore.MaterialRequired))
			{
				mc_iconBefore.AssetCount.TextColor = 16724120;
			}
			
			// The after name is updated only when an after recipe exists, and its count is shown
			// only in that case.
			if(_recipeData.RecipeAfter != null)
				mc_iconAfter.AssetName.HtmlText = (!_recipeData.SpendCost ? _recipeData.RecipeAfter.DisplayNumber.ToString() + "x" : _recipeData.RecipeAfter.DisplayNumber.ToString() + "x");
			mc_iconAfter.AssetCount.HtmlText = _recipeData.RecipeAfterCount.ToString();
			mc_iconAfter.AssetCount.Visible = (_recipeData.RecipeAfter != null);
		}
		
		/// <summary>
		/// Deducts the required before-materials from the local profile first, then sends the
		/// combine request. RecipeAfter must be non-null here, because its RecipeId is read without
		/// a check.
		/// </summary>
		private void ActionTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			DivineRecallController recallController = new DivineRecallController(_recipeData.RecipeBefore.MaterialId, (int)_recipeData.RecipeBefore.MaterialRequired);
			MaterialConsumedInformation consumedInfo = new MaterialConsumedInformation(this._recipeData.RecipeBefore.MaterialId, (int)this._recipeData.RecipeBefore.MaterialRequired, null, null);
			(StaticAPI.PortResolver.GetHeroProfile()).RemoveMaterials(consumedInfo);
			
			ElixirCombineRequest request = new ElixirCombineRequest();
			request.RecipeId = ((int)_recipeData.RecipeAfter.RecipeId);
			request.UserId = StaticAPI.PortResolver.GetUserId();
			StaticAPI.PortResolver.ProposeNewRequest(request,
			response => { if(OnElixirCombined != null) OnElixirCombined(this); },
			null);
		}
		
		/// <summary>
		/// Opens a material preview only when none exists or the existing one is exiting, so a
		/// second live instance is not stacked.
		/// </summary>
		private void IconBeforeTouchEnd(object sender, TouchEventArgs touchEvent)
		{
			if(_recipeData.RecipeBefore.MaterialId != null)
			{
				LoggingAPI.Log(LoggingAPI.Payload(), DataCollection.INVENTORY_ELIXIR_LAB_ITEM_TOOK_FROM_LAB, "itemId:" + _recipeData.RecipeBefore.MaterialId);
				
				RootManager root = ApplicationManager.Instance.MenuRoot;
				MenuParameters param = LocalUtilities.GetMaterialParameters(_recipeData.RecipeBefore.MaterialId);
				IMenu menu = root.GetMenu(Definitions.MODE_MATERIAL_PREVIEW);
				
				if(menu == null || menu.IsExiting)
				{
					menu = root.CreateMenu<MaterialPreview>(Definitions.MODE_MATERIAL_PREVIEW, param);
					root.Show(menu);
				}
			}
		}
		
		/// <summary>
		/// Opens the confirmation view with the after recipe as its asset and the before recipe as
		/// its material. Its Yes callback runs the combine.
		/// </summary>
		private void IconAfterTouchEnd(object sender, TouchEventArgs touchEvent)
		{
			LoggingAPI.Log(LoggingAPI.Payload(), DataCollection.VIEW_ELIXIR_LAB_ITEM_TOOK_FROM_LAB, "itemId:" + this._recipeData.RecipeAfter.MaterialId);
			
			RootManager root = ApplicationManager.Instance.MenuRoot;
			ElixirLabViewParams viewParams = new ElixirLabViewParams();
			viewParams.AssetRecipe = this._recipeData.RecipeAfter;
			viewParams.MaterialReward = this._recipeData.RecipeBefore;
			viewParams.YesCallback = CombinationConfirmCallback;
			ElixirLabView view = root.CreateMenu<ElixirLabView>(Definitions.MODE_ELIXIR_LAB_CONFIRMACTION, viewParams);
			root.Show(view);
		}
		
		/// <summary>
		/// Logs the combine, then runs the same sequence as ActionTouchEndHandler: deduct materials
		/// locally, then send the request.
		/// </summary>
		private void CombinationConfirmCallback(object sender, GenericAlert.PopUpAnswer args)
		{
			LoggingAPI.Log(LoggingAPI.Payload(), DataCollection.COMBINE_ELIXIR_FROM_LAB, "itemId:" + this._recipeData.RecipeAfter.MaterialId);
			
			DivineRecallController recallController = new DivineRecallController(this._recipeData.RecipeBefore.MaterialId, (int)this._recipeData.RecipeBefore.MaterialRequired);

			(StaticAPI.PortResolver.GetHeroProfile()).RemoveMaterials(
				new MaterialConsumedInformation(this._recipeData.RecipeBefore.MaterialId, (int)this._recipeData.RecipeBefore.MaterialRequired, null, null)
			               );
			
			ElixirCombineRequest request = new ElixirCombineRequest();
			request.RecipeId = ((int)this._recipeData.RecipeAfter.RecipeId);
			request.UserId = StaticAPI.PortResolver.GetUserId();
			StaticAPI.PortResolver.ProposeNewRequest(request, response => { if(OnElixirCombined != null) OnElixirCombined(this); }, null);
		}
	}
	
	/// <summary>
	/// Index is filled in from the list's instance index by ElixirLabListItem's data handler.
	/// </summary>
	internal class ElixirLabListIcon : Sprite, IFastAccess
	{
		// Assets
		private Sprite mc_frame;
		
		// Fields
		public int Index;
		
		public TextBase AssetCount;
		
		public ElixirLabListIcon(): base()
		{
		}
	}
	
	public class ElixirLabListItem : Sprite, IFastAccess
	{
		private ElixirLabData _elixirLabData;
		private System.Action<string, ElixirLabListItem, int> _onItemSelected;
		
		public ElixirLabData ElixirLabData
		{
			set
			{
				this._elixirLabData = value;
			}
		}
		
		public System.Action<string, ElixirLabListItem, int> OnItemSelected
		{
			set
			{
				this._onItemSelected = value;
			}
		}
		
		public UserInterface.Components.ScrollableListBase ListElixirIcons
		{
			set
			{
			}
		}
		
		// Assets
		private TextBase tf_name;
		
		public ElixirLabListItem(): base()
		{
		}
		
		/// <summary>
		/// Unsubscribes itself on removal.
		/// </summary>
		private void OnRemovedFromStage(object sender, System.EventArgs e)
		{
			this.RemovedFromStage -= OnRemovedFromStage;
		}
		
		/// <summary>
		/// The name label is hidden when no translation is found for the current recipe's material
		/// id. The after count is reset to 0 and read from the profile only when the data holds
		/// more than one recipe. With a single recipe it stays 0.
		/// </summary>
		public void RefreshDisplay(RootManager root)
		{
			string materialId = this._elixirLabData.GetCurrentRecipe().MaterialId;
			
			if(!LocalizationManager.SafeTranslations(materialId, this.tf_name))
			{
				this.tf_name.Visible = false;
			}
			
			this._elixirLabData.AssetRecipeBeforeCount = StaticAPI.ConsumablesLoader.GetMaterialCount(StaticAPI.PortResolver.GetHeroProfile(), this._elixirLabData.GetCurrentRecipe().MaterialId);
			this._elixirLabData.AssetRecipeAfterCount = 0;
			
			if(this._elixirLabData.GetRecipeCount() > 1)
			{
				this._elixirLabData.AssetRecipeAfterCount = StaticAPI.ConsumablesLoader.GetMaterialCount(StaticAPI.PortResolver.GetHeroProfile(), this._elixirLabData.GetRecipeAfter().MaterialId);
			}
		}
		
		private void ElixirIconsItemTapHandler(object sender, ListViewItemEventArgs e)
		{
		}
		
		/// <summary>
		/// Copies the list's instance index into the icon, then calls InvalidateUpdate on it. A
		/// sender of the wrong type throws on the direct cast.
		/// </summary>
		private void ElixirIconsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			ElixirLabListIcon icon = (ElixirLabListIcon)sender;
			
			if(icon != null)
			{
				icon.Index = e.InstanceIndex;
				icon.InvalidateUpdate();
			}
		}
	}
	
}
