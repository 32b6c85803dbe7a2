/*
 * Guild creation form with name, alias, minimum battle rating and level-cap fields, a private
 * checkbox and one action button. Each input's focus-in handler shows the keyboard and records the
 * field in InputFocused. Its text-changed handler refreshes that field only while it is the
 * recorded one, and its focus-out handler refreshes it, resets InputFocused to None and refreshes
 * the other three. The refresh methods call ActionButtonEnable, which turns the action button on
 * or off from all fields together. Pressing the button either edits the current clan, when
 * IsEditMode is set, or checks the creation cost against the player's gold and calls CreateClan.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using Game;
using UserInterface.Menus.Setting.Controls;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.CommonMisc;
using Ixtarex.Engine;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.GuildStore;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Guild
{
	[Aspect]
	class CreateGuild : MenuBase
	{
		private GameClanComponent guildComponent;
		
		#region Sprites
		private Sprite mc_content;

		private Sprite mc_guildNameHolder;
		private UserInterface.Components.TextBase tf_guildNameLabel;

		private Sprite mc_NameBg;
		private Sprite mc_NameLabel;
		private TextBase tf_NameInputLabel;
		private TextBase tf_Nameinput;
		private TextBase tf_invalidNameLabel;

		private Sprite mc_aliasHolder;
		private UserInterface.Components.TextBase tf_guildAliasLabel;
		
		private Sprite mc_AliasLabelBg;
		private Sprite mc_AliasLabel;
		private TextBase tf_AliasInputLabel;
		private TextBase tf_Aliasinput;
		private TextBase tf_invalidAliasLabel;
		
		private Sprite mc_guildFilterHolder;
		private TextBase tf_guildFilterLabel;

		private Sprite mc_minBrBg;
		private Sprite mc_minBrLabel;
		private TextBase tf_minBrInputLabel;

		private Sprite mc_levelBg;
		private Sprite mc_levelLabel;
		private TextBase tf_levelInputLabel;
		private TextBase tf_levelInput;

		private TextBase tf_minBrInput;
		private TextBase tf_brDesc;
		private TextBase tf_levelDesc;
		
		private SimpleTooltip mc_tooltip;
		private SettingsCheckBox mc_privateCheckBox;

		private ButtonBase btn_action;
		private ButtonBase btn_hintName;
		private ButtonBase btn_hintAlias;
		private ButtonBase btn_hintBr;
		private ButtonBase btn_hintLevel;

		#endregion

		/// <summary>
		/// Which of the four inputs currently has focus; None means none of them does, and is the
		/// state each focus-out handler leaves behind.
		/// </summary>
		public enum FocusedInput
		{
			Name,
			Alias,
			Level,
			BattleRating,
			None
		}
		
		/// <summary>
		/// Set by each input's focus-in handler and read in two places. The text-changed handlers
		/// use it to refresh only their own field while it is focused, and RefreshAliasInputState
		/// uses it to decide when the empty-alias message is shown.
		/// </summary>
		private FocusedInput InputFocused;
		/// <summary>
		/// Switches the action button between editing the existing clan and creating a new one; in
		/// edit mode the gold rule is dropped and the button needs a change from the stored clan
		/// values.
		/// </summary>
		private bool IsEditMode = false;

		private string[] ProfanityAliasArray = null;
		/// <summary>
		/// Aliases that are rejected; created empty in Init and looked up by the alias refresh and
		/// by ActionButtonEnable.
		/// </summary>
		private HashSet<string> profanityAlias;
		private string userChoice;

		public CreateGuild ()
		: base()
		{
		}
	
		/// <summary>
		/// async void: the rejected-alias set exists as soon as Init runs, but guildComponent is
		/// assigned only after the awaited instance completes.
		/// </summary>
		protected override async void Init()
		{
			base.Init ();

			ViewId = "CreateGuild";
			profanityAlias = new HashSet<string>();
			guildComponent = await GameClanComponent.instance;
		}

		#region Events, Handlers and Callbacks
		/// <summary>
		/// The name and battle-rating hint buttons share HintButtonTouchEndHandler; the alias and
		/// level hints each have their own tooltip handler.
		/// </summary>
		protected override void RegisterFocusedListeners ()
		{
			btn_action.TouchEnd += CreateTouchEndHandler;

			tf_Nameinput.FocusIn += InputNameTextFocusInHandler;
			tf_Nameinput.FocusOut += InputNameTextFocusOutHandler;
			tf_Nameinput.TextChanged += InputNameTextChangedHandler;

			tf_Aliasinput.FocusIn += InputAliasTextFocusInHandler;
			tf_Aliasinput.FocusOut += InputAliasTextFocusOutHandler;
			tf_Aliasinput.TextChanged += InputAliasTextChangedHandler;

			tf_minBrInput.FocusIn += InputMinBrTextFocusInHandler;
			tf_minBrInput.FocusOut += InputMinBrTextFocusOutHandler;
			tf_minBrInput.TextChanged += InputMinBrTextChangedHandler;

			tf_levelInput.FocusIn += InputLevelTextFocusInHandler;
			tf_levelInput.FocusOut += InputLevelTextFocusOutHandler;
			tf_levelInput.TextChanged += InputLevelTextChangedHandler;

			btn_hintName.TouchEnd += HintButtonTouchEndHandler;
			btn_hintAlias.TouchEnd += AliasHintButtonTouchEndHandler;
			btn_hintBr.TouchEnd += HintButtonTouchEndHandler;
			btn_hintLevel.TouchEnd += LevelHintButtonTouchEndHandler;

			mc_privateCheckBox.TouchEnd += PrivateTouchEndHandler;
		}
		
		protected override void UnregisterFocusedListeners ()
		{
			btn_action.TouchEnd -= CreateTouchEndHandler;
			
			tf_Nameinput.FocusIn -= InputNameTextFocusInHandler;
			tf_Nameinput.FocusOut -= InputNameTextFocusOutHandler;
			tf_Nameinput.TextChanged -= InputNameTextChangedHandler;
			
			tf_Aliasinput.FocusIn -= InputAliasTextFocusInHandler;
			tf_Aliasinput.FocusOut -= InputAliasTextFocusOutHandler;
			tf_Aliasinput.TextChanged -= InputAliasTextChangedHandler;
			
			tf_minBrInput.FocusIn -= InputMinBrTextFocusInHandler;
			tf_minBrInput.FocusOut -= InputMinBrTextFocusOutHandler;
			tf_minBrInput.TextChanged -= InputMinBrTextChangedHandler;
			
			tf_levelInput.FocusIn -= InputLevelTextFocusInHandler;
			tf_levelInput.FocusOut -= InputLevelTextFocusOutHandler;
			tf_levelInput.TextChanged -= InputLevelTextChangedHandler;
			
			btn_hintName.TouchEnd -= HintButtonTouchEndHandler;
			btn_hintAlias.TouchEnd -= AliasHintButtonTouchEndHandler;
			btn_hintBr.TouchEnd -= HintButtonTouchEndHandler;
			btn_hintLevel.TouchEnd -= LevelHintButtonTouchEndHandler;

			mc_privateCheckBox.TouchEnd -= PrivateTouchEndHandler;
		}
		
		protected override void OnFocusOut (System.Object sender, System.EventArgs e)
		{
			base.OnFocusOut (sender, e);
		}
		
		protected override void OnFocusIn (System.Object sender, System.EventArgs e)
		{
			base.OnFocusIn (sender, e);
			// Any throbber left over from a request is hidden whenever this menu regains focus.
			Root.GlobalEventDispatcher.DispatchOnThrobberHide();
			
			// A menu pushed with the "EditCallBackFalse" parameter shows the not-leader alert each
			// time it regains focus, since userChoice keeps that value.
			if (this.GetUserChoice () == "EditCallBackFalse") {
				Root.GlobalEventDispatcher.DispatchOnGenericAlertShow (new PopUpArgs { TitleStrID = "", MessageStrID = Root.GetLocFormattedText ("popup.info.not.leader", new string[] {
				}), ConfirmLabelID = "" });				
			} else {
				if (!IsEditMode) {
				}
			}
		}
		
		protected override void OnPush (System.Object sender, MenuEventArgs e)
		{
			base.OnPush (sender, e);
			userChoice = e.Param as string;
		}

		/// <summary>
		/// The choice this menu was pushed with (the push parameter), e.g. "EditCallBackFalse".
		/// </summary>
		private string GetUserChoice ()
		{
			return userChoice;
		}

		/// <summary>
		/// The guild's name as typed.
		/// </summary>
		private string GetName ()
		{
			// Trimmed, so "  Wolves " is sent as "Wolves"; the length rules in ActionButtonEnable
			// also apply to the trimmed text.
			return tf_Nameinput.Text.Trim ();
		}

		/// <summary>
		/// The filter the guild is listed under (its category).
		/// </summary>
		private string GetServer ()
		{
			return tf_guildFilterLabel.Text;
		}

		/// <summary>
		/// The guild's alias as typed, sent as its description.
		/// </summary>
		private string GetComment ()
		{
			return tf_Aliasinput.Text.Trim ();
		}
		
		private void RefreshAliasInputState()
		{
			var inputAlias = tf_Aliasinput.Text.ToLower ().Trim ();

			// The placeholder shows only when the field is both unfocused and empty.
			mc_AliasLabel.Visible = !tf_Aliasinput.Focused && string.IsNullOrEmpty( tf_Aliasinput.Text );
			
			// is empty
			if (inputAlias.Length == 0) {
				// Whether the empty-alias message is written depends on the field's own Focused
				// flag and on InputFocused. While the field is focused, InputFocused must be None.
				// While it is unfocused, InputFocused must be the name, battle rating or level
				// input.
				if (tf_Aliasinput.Focused) {
					if (InputFocused == FocusedInput.None) {
						tf_invalidAliasLabel.Text = Root.GetLocFormattedText ("label.guild.profanity.empty.alias", new string[] {
						});
						
					}
				} else {
					if ((InputFocused == FocusedInput.Name) || (InputFocused == FocusedInput.BattleRating) || (InputFocused == FocusedInput.Level)) {
						tf_invalidAliasLabel.Text = Root.GetLocFormattedText ("label.guild.profanity.empty.alias", new string[] {
						});
					}
				}
				
				ActionButtonEnable ();

				return;
			}
			
			// has profanity word
			if (this.profanityAlias.Contains(inputAlias)) {
				// An alias found in the rejected set gets the profanity message; the lookup uses
				// the lower-cased, trimmed text.
				tf_invalidAliasLabel.Text = Root.GetLocFormattedText ("popup.guild.create.not.match.profanity.alias.checking", new string[] {
				});
				ActionButtonEnable ();

				return;
			}


			// Any other non-empty alias reaches this line and gets the invalid-alias label text.
			tf_invalidAliasLabel.Text = Root.GetLocFormattedText ("label.guild.profanity.invalid.alias", new string[] {
			});

			ActionButtonEnable ();
		}

		private void RefreshNameInputState()
		{
			mc_NameLabel.Visible = !tf_Nameinput.Focused && string.IsNullOrEmpty( tf_Nameinput.Text );
			
			if (tf_Nameinput.Text.Length <= 20) {
				// update
				ActionButtonEnable ();

				return;
			}
			
			// Names over 20 characters are cut to their first 20; a 23-character name keeps
			// characters 0 to 19.
			tf_Nameinput.Text = tf_Nameinput.Text.Substring (0, 20);
			ActionButtonEnable ();
		}

		private void RefreshMinBrInputState()
		{
			if (tf_minBrInput.Text.Length <= 8) {
				// update
				ActionButtonEnable ();

				return;
			}
			
			// Battle-rating text over 8 characters is cut to 8, e.g. "123456789" becomes
			// "12345678".
			tf_minBrInput.Text = tf_minBrInput.Text.Substring (0, 8);
		}

		private void RefreshLevelInputState()
		{
			if (tf_levelInput.Text.Length <= 3) {
				// update
				var playerLevel = PlayerProfileComponent.Instance.GetLevel ();
				int enteredLevel;
				// Clamp: with player level 30, typing "45" sets the field to "30" and shows the
				// requirements alert; text that does not parse as a number is left as it is.
				if (Int32.TryParse(tf_levelInput.Text, out enteredLevel) && enteredLevel > playerLevel){
					tf_levelInput.Text = playerLevel.ToString();
					Root.GlobalEventDispatcher.DispatchOnGenericAlertShow (new PopUpArgs { TitleStrID = Root.GetLocFormattedText("label.requirements", new string[]{}), MessageStrID = Root.GetLocFormattedText("label.guild.create.level.error", new string[]{}) });
				}

				ActionButtonEnable ();
				return;
			}
			
			// Over 3 characters the text is cut to its first 3, and this pass does not apply the
			// level clamp.
			tf_levelInput.Text = tf_levelInput.Text.Substring (0, 3);
			ActionButtonEnable ();
		}

		/// <summary>
		/// Decides from all four fields together whether the action button accepts touches; the
		/// minimum battle rating plays no part outside edit mode.
		/// </summary>
		private void ActionButtonEnable()
		{
			var clanName = tf_Nameinput.Text.ToLower ().Trim ();
			var clanAlias = tf_Aliasinput.Text.ToUpper().Trim().Trim();
			var minBr = tf_minBrInput.Text;
			var levelCap = tf_levelInput.Text;
			
			var maxLevel = PlayerProfileComponent.Instance.GetLevel ();
			
			// The button is disabled if any rule fails: a name shorter than 4 characters after
			// trimming, an alias shorter than 3, an empty level, an alias in the rejected set, a
			// level above the player's level, or, outside edit mode, less than 50000 gold. The
			// empty-level test comes before int.Parse, so the || short-circuit keeps empty text
			// from being parsed. Example: the name "abc" fails the length rule even with
			// everything else valid.
			if (string.IsNullOrEmpty(clanName) || string.IsNullOrEmpty(clanAlias) || string.IsNullOrEmpty(levelCap)
			    || profanityAlias.Contains (clanAlias) || clanName.Length < 4 || clanAlias.Length < 3
			    || int.Parse (levelCap) > maxLevel || (IsEditMode == false && PlayerProfileComponent.Instance.Gold < 50000)) {
				Button actionButton = btn_action;
				actionButton.MouseEnabled = false;
				
				#region editmode
				// In edit mode this failure path is judged again without the gold rule. The button
				// stays off if the name, alias, minimum battle rating and level all equal the
				// clan's stored name, alias, score and "level" extra data.
				if (IsEditMode)
				{
					var editClanName = guildComponent.Clan.Name.ToLower().Trim();
					var editClanAlias = guildComponent.Clan.Alias.ToUpper().Trim();
					var editClanMinBr = guildComponent.Clan.Score;
					var editClanLevel = guildComponent.Clan.GetExtraData("level");
					
					// Names compare lower-cased and aliases upper-cased, so changing only the
					// letter case of either does not count as a change.
					if ((clanName.Equals(editClanName.ToLower().Trim())
					    	&& clanAlias.Equals(editClanAlias.ToUpper().Trim())
					    	&& minBr.Equals(editClanMinBr.ToString())
					    	&& levelCap.Equals(editClanLevel.ToString()))
					    || string.IsNullOrEmpty(clanName) || string.IsNullOrEmpty(clanAlias) || string.IsNullOrEmpty(levelCap)
					    || profanityAlias.Contains (clanAlias) || clanName.Length < 4 || clanAlias.Length < 3
					    || int.Parse (levelCap) > maxLevel){
						actionButton.MouseEnabled = false;
					}
					else{
						actionButton.MouseEnabled = true;
					}
				}
				#endregion
				return;
			}
						
			((Button)btn_action).MouseEnabled = true;
		}
		
		private void PrivateTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			mc_privateCheckBox.Value = !mc_privateCheckBox.Value;
		}
		
		private void DeviceKeyboardWillShow(object sender, KeyboardEventArgs e)
		{
			Root.GlobalEventDispatcher.DispatchOnGenericAlertShow (new PopUpArgs { TitleStrID = PlatformInfo.DeviceName, MessageStrID = GameApplication.Instance.OperatingSystem });
		}
		
		private void DeviceKeyboardWillHide(object sender, KeyboardEventArgs e)
		{
			Root.GlobalEventDispatcher.DispatchOnGenericAlertShow (new PopUpArgs { TitleStrID = PlatformInfo.DeviceName, MessageStrID = GameApplication.Instance.OperatingSystem });
		}
		
		private void AliasHintButtonTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			mc_tooltip.Text = Root.GetLocFormattedText ("label.guild.create.tooltip.alias", new string[] {
			});
			// The tooltip is shared, so each hint handler replaces its text and anchors it to its
			// own button before showing it.
			mc_tooltip.Target = btn_hintAlias;
			mc_tooltip.Visible = true;
		}
		
		private void LevelHintButtonTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			mc_tooltip.Text = Root.GetLocFormattedText ("label.guild.create.tooltip.lvl", new string[] {
			});
			mc_tooltip.Target = btn_hintLevel;
			mc_tooltip.Visible = true;
		}
		
		private void HintButtonTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Root.GlobalEventDispatcher.DispatchOnGenericAlertShow (new PopUpArgs { TitleStrID = "", MessageStrID = Root.GetLocFormattedText ("popup.tutorial.on.off.info", new string[] {
			}) });
		}
		
		private void InputNameTextFocusInHandler(object sender, FocusEventArgs e)
		{ 
			InputManager.ShowKeyboard(true);
			
			InputFocused = FocusedInput.Name;
		}

		private void InputNameTextFocusOutHandler(object sender, FocusEventArgs e)
		{
			RefreshNameInputState();
			
			// Reset after refreshing the name field and before refreshing the other three, so
			// those refreshes see no focused input.
			InputFocused = FocusedInput.None;
			
			RefreshAliasInputState();
			RefreshMinBrInputState();
			RefreshLevelInputState();
		}
		
		private void InputNameTextChangedHandler(object sender, System.EventArgs args)
		{
			if (InputFocused == FocusedInput.Name) {
				RefreshNameInputState ();
			}
		}
		
		private void InputAliasTextFocusInHandler(object sender, FocusEventArgs e)
		{
			InputManager.ShowKeyboard(true);
			InputFocused = FocusedInput.Alias;
		}
		
		private void InputAliasTextFocusOutHandler(object sender, FocusEventArgs e)
		{
			RefreshAliasInputState();
			
			InputFocused = FocusedInput.None;
			
			RefreshNameInputState();
			RefreshMinBrInputState();
			RefreshLevelInputState();
		}
		
		private void InputAliasTextChangedHandler(object sender, System.EventArgs args)
		{
			if (InputFocused == FocusedInput.Alias) {
				RefreshAliasInputState ();
			}
			
			
			// Runs whether or not the alias is focused and writes the text back in upper case.
			tf_Aliasinput.Text = tf_Aliasinput.Text.ToUpper();
		}
		
		
		private void InputMinBrTextFocusInHandler(object sender, FocusEventArgs e)
		{
			InputManager.ShowKeyboard(true);
			InputFocused = FocusedInput.BattleRating;
		}
		
		private void InputMinBrTextFocusOutHandler(object sender, FocusEventArgs e)
		{
			// The text is captured before the refresh, which may truncate it. An empty field
			// becomes "0", so the Int32.Parse of this field in the edit request has a number to
			// read.
			string temp = tf_minBrInput.Text;
			RefreshMinBrInputState();
			
			if (string.IsNullOrEmpty (temp)) {
				tf_minBrInput.Text = "0";
			}
			
			InputFocused = FocusedInput.None;
			
			RefreshAliasInputState ();
			RefreshNameInputState ();
			RefreshLevelInputState ();
		}
		
		private void InputMinBrTextChangedHandler(object sender, System.EventArgs args)
		{
			if (InputFocused == FocusedInput.BattleRating) {
				RefreshMinBrInputState ();
			}
		}
		
		
		private void InputLevelTextFocusInHandler(object sender, FocusEventArgs e)
		{
			InputManager.ShowKeyboard(true);
			InputFocused = FocusedInput.Level;
		}
		
		private void InputLevelTextFocusOutHandler(object sender, FocusEventArgs e)
		{
			RefreshLevelInputState ();
			
			InputFocused = FocusedInput.None;
			
			RefreshAliasInputState ();
			RefreshNameInputState ();
			RefreshMinBrInputState ();
		}
		
		private void InputLevelTextChangedHandler(object sender, System.EventArgs args)
		{
			if (InputFocused == FocusedInput.Level) {
				RefreshLevelInputState ();
			}
		}

		private void CreateTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (IsEditMode) {
				Root.GlobalEventDispatcher.DispatchOnThrobberShow();
				int private_check;
				
				// The private flag is sent as an int: 1 when checked, 0 otherwise.
				if (mc_privateCheckBox.Value == true){
					private_check = 1;
				}
				else{
					private_check = 0;
				}

				Ixtarex.Log.Info("Name: " + this.GetName() 
				           					+ "\n Server: " + this.GetServer() 
				           					+ "\n Comment: " + this.GetComment()
				           					+ "\n LevelCap: " + Int32.Parse(tf_levelInput.Text)
				           					+ "\n MinBr: " + Int32.Parse(tf_minBrInput.Text)
				           					+ "\n Private: " + private_check);
				
				// Unlike CreateClan, this overload gets the level cap and minimum battle rating
				// parsed to int; the throbber shown above is hidden in EditGuildCallBack.
				guildComponent.EditClan(PlayerProfileComponent.Instance, 
				                        this.GetName(), 
				                        this.GetServer(),
				                        this.GetComment(),
				                        Int32.Parse(tf_levelInput.Text), 
				                        Int32.Parse(tf_minBrInput.Text), 
				                        private_check,
				                        EditGuildCallBack);
				return;
			}
			
			// check enough coin
			var commodity = guildComponent.ClanSpecsDataList[0].CreationCost;
			// The cost is wrapped in an ItemViewVO so its Amount can be compared with the player's
			// gold.
			UserInterface.Bridges.GuildStore.VO.ItemViewVO item = new UserInterface.Bridges.GuildStore.VO.ItemViewVO (commodity);

			// Not enough gold shows a note naming the coin amount and stops. With exactly enough,
			// e.g. amount 50000 and gold 50000, creation goes ahead.
			if (item.Amount > PlayerProfileComponent.Instance.Gold) {
				Root.GlobalEventDispatcher.DispatchOnGenericAlertShow (new PopUpArgs { TitleStrID = Root.GetLocFormattedText ("label.note", new string[] {}), MessageStrID = Root.GetLocFormattedText ("generic.not.enough.coins", new string[] {"coin", item.Amount.ToString ()}), ConfirmLabelID = Root.GetLocFormattedText ("btn.error.close", new string[] {}) });
				return;
			}
			// Calls the confirmation callback directly with PopUpAnswer.OK instead of showing a
			// popup.
			changeMembershipCallback (null, PopUpAnswer.OK);
		}

		private void changeMembershipCallback(object sender, PopUpAnswer args)
		{
			// Only an answer whose Action is Confirm starts the request; anything else does
			// nothing.
			if (args.Action.Equals(PopUpAnswer.PopUpAction.Confirm) == true) {
				Root.GlobalEventDispatcher.DispatchOnThrobberShow();

				// call service
				var power_value = tf_minBrInput.Text;
				var level_cap = tf_levelInput.Text;

				// Battle rating and level cap go to CreateClan as raw text, in that order after
				// the callback.
				guildComponent.CreateClan(PlayerProfileComponent.Instance, this.GetName(), this.GetServer(), this.GetComment(), createGuildCallBack, power_value, level_cap);
			}
		}
		
		private void EditGuildCallBack(ClanOperationRequestResponse obj)
		{
			Root.GlobalEventDispatcher.DispatchOnThrobberHide();
			
			// Hides the throbber whatever the result and pops this menu off the stack only on
			// success.
			if (obj.Result == ClanOperationResult.Success) {

				Root.MenuStack.Pop ();
			}
		}

		private void createGuildCallBack(ClanOperationRequestResponse obj)
		{
			if (obj.Result == ClanOperationResult.Success) {
				// update adapter
				Ixtarex.Log.Info("Create guild here 1");
				Ixtarex.Log.Info("Create guild here 2");
				Ixtarex.Log.Info("Create guild here 3");
				// get new guild icon
				Ixtarex.Log.Info("Create guild here 4");
			}
		}

		private void ConnectionIssueCallback(object sender, PopUpAnswer args)
		{
		}

		private void ShowResultScreenCallback(object sender, PopUpAnswer args)
		{
		}

		#endregion
	}
}
