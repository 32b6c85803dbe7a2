/*
 * Builds two guild-war attack teams, one per round, from the player's champion list and launches
 * the fight. OnPush resets the combat champion list, installs a filter and creates the inventory
 * bridge. Init binds named display objects and the champion-list callbacks.
 * RegisterFocusedListeners hooks the team, opponent and button handlers, then refreshes opponents
 * and leader totals. A set-optimal button press runs BattleTouchEndHandler, which checks matchup
 * time, the round's leadership cap, cross-round duplicates, class visibility and stamina in turn.
 * ConfirmationCallBack then sends both teams' selected ids to GWFight and routes the reply. The
 * bridge made in OnPush must exist before the focus listeners subscribe to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Menus.GuildWar.Controls;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Core.Bridge;
using Ixtarex.Util;
using DataBridge;
using System.Threading.Tasks;
using GuildWarController = DataBridge.GuildWarController;
using Ixtarex.Aspects;

namespace UserInterface.Menus.GuildWar
{
    [FastAccessProvider]
    internal class GuildWarBattle : MenuBase
    {
        /// <summary>
        /// Set to 0 in Init, then recomputed and shown against gwMaxDefenseGroup1 in RefreshCapacities.
        /// </summary>
        public int R1TotalLeaders
        { get; private set; }

        /// <summary>
        /// Set to 0 in Init, then recomputed and shown against gwMaxDefenseGroup2 in RefreshCapacities.
        /// </summary>
        public int R2TotalLeaders
        { get; private set; }

        /// <summary>
        /// Init stores the champion-list callbacks here, and its DisabledIconPath prefixes the race
        /// and faction icon paths of every detail popup in this class.
        /// </summary>
        private ListSettings listSettings = new ListSettings();

        private List<ChampionVO> _championList;

        private InventoryBridge _inventoryBridge;

        /// <summary>
        /// Built in OnPush and also assigned to PlayerProfileController.ChampionFilter, so this
        /// field and the controller refer to the same instance.
        /// </summary>
        private ChampionFilter combatChampionFilter;

        /// <summary>
        /// Index of the champion-list item most recently picked, written by
        /// ChampionsItemSelectHandler.
        /// </summary>
        private int _dragItemIndexOfChampionsList;

        /// <summary>
        /// Null means no choice is latched. ChampionsItemSelectHandler stores the Shift key state
        /// here on a pick, and clears it once it has placed a pick that had room in both teams.
        /// </summary>
        private bool? forceAddToR2List;

        /// <summary>
        /// Set on each pick in ChampionsItemSelectHandler. It is true when the champion is not
        /// usable in attack or the team it is routed to is already full.
        /// </summary>
        private bool PlayVo;

        /// <summary>
        /// Raised by one on every pick and lowered again when the pick goes to round 1. Its net
        /// change is one per round-2 pick and zero per round-1 pick.
        /// </summary>
        private int selectionCounter;

        /// <summary>
        /// Counts the picks routed to round 2.
        /// </summary>
        private int r2AddCounter;

        /// <summary>
        /// Round-one and round-two panels. Each holds a team list, an opponent list and a
        /// set-optimal button; BattleTouchEndHandler uses the button's touch target to tell which
        /// round was pressed.
        /// </summary>
        private AttackTeam list_attackTeamR1;

        private AttackTeam list_attackTeamR2;

        private Sprite mc_championsHolder;

        private TextBase tf_myChampion;

        private Sprite mc_contentHolder;

        /// <summary>
        /// Copied from GuildWarController on each battle press and compared with the current time
        /// before any team check runs.
        /// </summary>
        private DateTime matchupTime;

        protected override void Init()
        {
            base.Init();

            // Both totals start at 0 and are recomputed in RefreshCapacities on every data
            // refresh.
            R1TotalLeaders = 0;
            R2TotalLeaders = 0;

            // Each required child is looked up by instance name. A missing one throws with the
            // symbol name, so a broken layout stops the menu in Init rather than leaving a null
            // field for later handlers.
            this.list_attackTeamR1 = this.linkageAS.GetDisplayObject<AttackTeam>("list_attackTeamR1", false);
            if (this.list_attackTeamR1 == null)
            {
                throw new global::System.Exception("No instance of \"list_attackTeamR1\" were found in Symbol \"" + this.linkageName + "\".");
            }
            this.list_attackTeamR2 = this.linkageAS.GetDisplayObject<AttackTeam>("list_attackTeamR2", false);
            if (this.list_attackTeamR2 == null)
            {
                throw new global::System.Exception("No instance of \"list_attackTeamR2\" were found in Symbol \"" + this.linkageName + "\".");
            }

            this.mc_championsHolder = this.linkageAS.GetDisplayObject<Sprite>("mc_championsHolder", true);
            if (this.mc_championsHolder == null)
            {
                throw new Exception("No instance of \"mc_championsHolder\" were found in Symbol \"" + this.linkageName + "\".");
            }
            // This text field is looked up inside mc_championsHolder rather than the root, so the
            // holder must resolve first.
            this.tf_myChampion = this.mc_championsHolder.GetDisplayObject<TextBase>("tf_myChampion", true);
            if (this.tf_myChampion == null)
            {
                throw new Exception("No instance of \"tf_myChampion\" were found in Symbol \"" + this.linkageName + "\".");
            }
            // These callbacks drive the champion list: a pick routes the champion into a team, and
            // a deselect removes it from whichever team holds it. Dragging hides the team
            // scrollbars and re-adjusts them at the end, and a hold opens the detail popup.
            listSettings.DataHandler = ChampionsItemDataHandler;
            listSettings.DragBeginHandler = ChampionsItemDragBeginHandler;
            listSettings.DragMoveHandler = ChampionsItemDragMoveHandler;
            listSettings.DragEndHandler = ChampionsItemDragEndHandler;
            listSettings.ItemSelectHandler = ChampionsItemSelectHandler;
            listSettings.ItemDeselectHandler = ChampionsItemDeselectHandler;
            listSettings.EnableHoldHandler = true;
            listSettings.HoldHandler = ChampionsItemHoldHandler;

            this.mc_contentHolder = linkageAS.GetDisplayObject<Sprite>("mc_contentHolder", false);
            if (this.mc_contentHolder == null)
            {
                throw new Exception("No instance of \"mc_contentHolder\" were found in Symbol \"" + this.linkageName + "\".");
        }
            this.StartIntroAnimation();
        }

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            // Opponent and team items in both rounds share one hold handler and one touch handler,
            // because the handlers read the item from the event arguments.
            this.list_attackTeamR1.OpponentList.HoldHandler = this.OpponentItemHoldHandler;
            this.list_attackTeamR2.OpponentList.HoldHandler = this.OpponentItemHoldHandler;

            this.list_attackTeamR1.TeamList.HoldHandler = TeamItemHoldHandler;
            this.list_attackTeamR1.TeamList.TouchEndHandler = TeamItemTouchEndHandler;

            this.list_attackTeamR2.TeamList.HoldHandler = TeamItemHoldHandler;
            this.list_attackTeamR2.TeamList.TouchEndHandler = TeamItemTouchEndHandler;

            // Both set-optimal buttons feed one handler, which compares the touch target with
            // round 2's linkageId to tell the rounds apart.
            this.list_attackTeamR1.SetOptimalBtn.SetTouchEndHandler(this.BattleTouchEndHandler);
            this.list_attackTeamR2.SetOptimalBtn.SetTouchEndHandler(this.BattleTouchEndHandler);

            // Pairs with the removal in UnregisterFocusedListeners, so the bridge event reaches
            // this menu only while it has focus.
            this._inventoryBridge.OnCombatChampionsLoaded += new InventoryBridge.ChampionListEventHandler(this.LoadChampionDataProvider);
            // Refreshing last shows the current opponents and leader totals as soon as focus is
            // gained.
            this.RefreshData();
        }

        protected override void UnregisterFocusedListeners()
        {
            // Undoes RegisterFocusedListeners. The champion list is released, then each handler
            // set there is cleared so list and button callbacks stop reaching this menu.
            DisposeChampionList();
            // A new delegate for the same method on the same instance compares equal, so this
            // removes the one added in RegisterFocusedListeners.
            this._inventoryBridge.OnCombatChampionsLoaded -= new InventoryBridge.ChampionListEventHandler(this.LoadChampionDataProvider);
            this.list_attackTeamR1.OpponentList.HoldHandler = null;
            this.list_attackTeamR1.TeamList.HoldHandler = null;
            this.list_attackTeamR2.OpponentList.HoldHandler = null;
            this.list_attackTeamR2.TeamList.HoldHandler = null;
            this.list_attackTeamR1.TeamList.TouchEndHandler = null;
            this.list_attackTeamR2.TeamList.TouchEndHandler = null;
            this.list_attackTeamR1.SetOptimalBtn.SetTouchEndHandler(null);
            this.list_attackTeamR2.SetOptimalBtn.SetTouchEndHandler(null);
            base.UnregisterFocusedListeners();
        }

        protected override void Destroy()
        {
            // The display objects bound in Init are disposed here, before the base teardown runs.
            this.list_attackTeamR1.Dispose();
            this.list_attackTeamR2.Dispose();
            this.tf_myChampion.Dispose();
            this.mc_championsHolder.Dispose();
            this.mc_contentHolder.Dispose();
            base.Destroy();
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            // The attack-select tutorial set is activated before the base focus handling runs.
            TutorialController.Instance.ActiveTutorialSet(TutorialSet.GW_ATTACK_SELECT);
            base.OnFocusIn(sender, e);
        }

        protected override void OnFocusOut(object sender, EventArgs e)
        {
            base.OnFocusOut(sender, e);
        }
        protected override void OnPop(object sender, EventArgs e)
        {
            // OnPush resets the full combat champion list too, so it is reset both on entry and on
            // exit.
            PlayerProfileController.Instance.ResetCombatChampionsFullList();
            base.OnPop(sender, e);
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
            PlayerProfileController.Instance.ResetCombatChampionsFullList();
            // The filter uses status Normal, no filter mode and enableNotJoinedFilter set to true.
            // The same instance is kept here and set as the profile controller's ChampionFilter.
            this.combatChampionFilter = new ChampionFilter(ChampionDetailStatus.Normal, ChampionFilterMode.None, null) { enableNotJoinedFilter = true };
            // A new bridge is made on every push. RegisterFocusedListeners subscribes to its
            // OnCombatChampionsLoaded event, so it depends on this instance.
            this._inventoryBridge = new InventoryBridge(4, null);
            PlayerProfileController.Instance.ChampionFilter = combatChampionFilter;
        }

        private void RefreshData()
        {
            this.RefreshBattleState();
            this.RefreshCapacities();
            return;
        }
        private void RefreshCapacities()
        {
            // The totals are for display only; the cap is enforced in BattleTouchEndHandler.
            this.R1TotalLeaders = this.SelectedTeamLeadership(this.list_attackTeamR1);
            this.R2TotalLeaders = this.SelectedTeamLeadership(this.list_attackTeamR2);
            // For example, a selected leadership of 12 against a gwMaxDefenseGroup1 of 20 shows
            // the localized GO_LEADERS_IN_USE text followed by " : 12 / 20".
            this.list_attackTeamR1.RemainingText = this.LocalizedCommonText("GO_LEADERS_IN_USE") + " : " + this.R1TotalLeaders.ToString() + " / " + InstanceBundle.gameInit().gwMaxDefenseGroup1;
            this.list_attackTeamR2.RemainingText = this.LocalizedCommonText("GO_LEADERS_IN_USE") + " : " + this.R2TotalLeaders.ToString() + " / " + InstanceBundle.gameInit().gwMaxDefenseGroup2;
            return;
        }

        private int SelectedTeamLeadership(AttackTeam attackTeam)
        {
            int total = 0;
            // Sums GetChampionLeadership over the team items marked itemSelected, so a team with
            // nothing selected gives 0. No Id, joined, rarity or disabled test is applied here, so
            // this total can differ from the one BattleTouchEndHandler counts.
            foreach (ListViewItem listViewItem in attackTeam.TeamList.DataProvider.ToList().FindAll(entry => entry.itemSelected))
            {
                total += ChampionUtil.GetChampionLeadership(listViewItem.value as ChampionVO, (ChampionDesignInitVO)InstanceBundle.gameInit().champDesign, 0);
            }
            return total;
        }
        private void RefreshBattleState()
        {
            // Opponent list 0 goes to round 1 and list 1 goes to round 2.
            this.list_attackTeamR1.OpponentList.SetDataProvider(GuildWarController.Instance.OpponentList(0), false);
            this.list_attackTeamR2.OpponentList.SetDataProvider(GuildWarController.Instance.OpponentList(1), false);
            return;
        }

        private void StartIntroAnimation()
        {
            return;
        }
        private void OpponentItemHoldHandler(object sender, ListViewItemEventArgs e)
        {
            // Builds the champion detail popup for a held opponent. e.value must be a ChampionVO,
            // and Factions must hold at least two entries, since indexes 0 and 1 are read for both
            // the faction names and the faction logo paths.
            ChampionVO listDetail = e.value as ChampionVO;
            string title = listDetail.Model.Name;
            string imagePath = HUDHelpAndPopupBridge.GetPopupCardImagePath(listDetail.Model.ImageName);
            // The header text is the localized name of the champion's default profile.
            string upperText = LocalizationController.Instance.GetLocalizedCommonText(listDetail.GetDefaultProfile().Name);
            RaceVO raceVO = listDetail.Model.Race;
            // The hash values are written and parsed as hex, so the full 32-bit value is kept.
            string text = raceVO.Color.GetHashCode().ToString("x");
            string text2 = raceVO.Name.GetHashCode().ToString("x");
            uint num = Convert.ToUInt32(text, 16);
            uint num2 = Convert.ToUInt32(text2, 16);
            // Each faction's localization key is its hash written in base 16.
            string localizedCommonText = LocalizationController.Instance.GetLocalizedCommonText(Converters.ConvertToString((ulong)listDetail.Factions[0].GetHashCode(), 16u, true));
            string localizedCommonText2 = LocalizationController.Instance.GetLocalizedCommonText(Converters.ConvertToString((ulong)listDetail.Factions[1].GetHashCode(), 16u, true));
            // Traits come from the profile at GetChampionRarity's rarity, while the per-trait
            // colors below use the default profile's rarity.
            ChampionDetailVO defaultProfileByType = listDetail.GetDefaultProfileByType(GetChampionRarity());
            List<TraitVO> list = defaultProfileByType.Traits;
            // Null trait entries are dropped before ordering; a null Traits list is passed to
            // GetTraitsOrdered as it is.
            if (list != null)
            {
                list = (from item in list
                        where item != null
                        select item).ToList<TraitVO>();
            }
            List<TraitVO> traitsOrdered = GuildWarBattle.GetTraitsOrdered(list);
            List<PopUpLineItemData> list2 = new List<PopUpLineItemData>();
            foreach (TraitVO current in traitsOrdered)
            {
                ChampionDetailVO defaultProfile = listDetail.GetDefaultProfile();
                TraitVO trait = current;
                // Each line pairs a localized trait name with its description. The name color uses
                // BattleColor.undefined, and the description color comes from the trait's Color
                // hash read as hex.
                PopUpLineItemData item2 = new PopUpLineItemData(RenderUtil.GetTraitColor(TraitColorType.Name, default(BattleFactionColor), BattleColor.undefined, PopUpLineItemType.General, trait, defaultProfile.Rarity), LocalizationController.Instance.GetLocalizedCommonText(current.Name), RenderUtil.GetTraitColor(TraitColorType.Description, default(BattleFactionColor), (BattleColor)Converters.ConvertToUInt32(current.Color.GetHashCode().ToString("x"), 16u, true), PopUpLineItemType.General, current, defaultProfile.Rarity), LocalizationController.Instance.GetLocalizedCommonText(current.Description), 15, null);
                list2.Add(item2);
            }
            // The height starts at 19 and grows by 5 per trait line; for example, 4 traits give 19
            // + 5 * 4 = 39.
            uint streamingHeight = (uint)(19 + 5 * list2.Count);
            // The race and faction icon paths are DisabledIconPath plus "RaceColor_" or
            // "FactionLogo_" and the hash in base 16.
            HUDHelpAndPopupBridge.Instance.CreateAndDisplayPopupChampion(-1, imagePath, title, list2, ConvertorClassAttributes.Instance.ConvertToClassAttributesFromVO(listDetail.Model.ClassAttributes), upperText, HUDHelpAndPopupBridge.GetPopupIconPath(listDetail.Model.ClassAttributes.me_class), this.listSettings.DisabledIconPath + "RaceColor_" + Converters.ConvertToString((ulong)listDetail.Model.Race.Color.GetHashCode(), 16u, true), this.listSettings.DisabledIconPath + "FactionLogo_" + Converters.ConvertToString((ulong)listDetail.Factions[0].GetHashCode(), 16u, true), this.listSettings.DisabledIconPath + "FactionLogo_" + Converters.ConvertToString((ulong)listDetail.Factions[1].GetHashCode(), 16u, true), listDetail.Rarity, num, null, num2, localizedCommonText, localizedCommonText2, listDetail.Model.Race.PathClassLogo, streamingHeight);
        }
        private void TeamItemHoldHandler(object sender, ListViewItemEventArgs e)
        {
            // Shows the same popup as OpponentItemHoldHandler for an item held in either round's
            // team list. The same ChampionVO and two-faction requirements apply.
            ChampionVO listDetail = e.value as ChampionVO;
            string title = listDetail.Model.Name;
            string imagePath = HUDHelpAndPopupBridge.GetPopupCardImagePath(listDetail.Model.ImageName);
            string upperText = LocalizationController.Instance.GetLocalizedCommonText(listDetail.GetDefaultProfile().Name);
            RaceVO raceVO = listDetail.Model.Race;
            string text = raceVO.Color.GetHashCode().ToString("x");
            string text2 = raceVO.Name.GetHashCode().ToString("x");
            uint num = Convert.ToUInt32(text, 16);
            uint num2 = Convert.ToUInt32(text2, 16);
            string localizedCommonText = LocalizationController.Instance.GetLocalizedCommonText(Converters.ConvertToString((ulong)listDetail.Factions[0].GetHashCode(), 16u, true));
            string localizedCommonText2 = LocalizationController.Instance.GetLocalizedCommonText(Converters.ConvertToString((ulong)listDetail.Factions[1].GetHashCode(), 16u, true));
            ChampionDetailVO defaultProfileByType = listDetail.GetDefaultProfileByType(GetChampionRarity());
            List<TraitVO> list = defaultProfileByType.Traits;
            if (list != null)
            {
                list = (from item in list
                        where item != null
                        select item).ToList<TraitVO>();
            }
            List<TraitVO> traitsOrdered = GuildWarBattle.GetTraitsOrdered(list);
            List<PopUpLineItemData> list2 = new List<PopUpLineItemData>();
            foreach (TraitVO current in traitsOrdered)
            {
                // The default profile is fetched again for each trait, and only its Rarity is
                // used.
                ChampionDetailVO defaultProfile = listDetail.GetDefaultProfile();
                TraitVO trait = current;
                PopUpLineItemData item2 = new PopUpLineItemData(RenderUtil.GetTraitColor(TraitColorType.Name, default(BattleFactionColor), BattleColor.undefined, PopUpLineItemType.General, trait, defaultProfile.Rarity), LocalizationController.Instance.GetLocalizedCommonText(current.Name), RenderUtil.GetTraitColor(TraitColorType.Description, default(BattleFactionColor), (BattleColor)Converters.ConvertToUInt32(current.Color.GetHashCode().ToString("x"), 16u, true), PopUpLineItemType.General, current, defaultProfile.Rarity), LocalizationController.Instance.GetLocalizedCommonText(current.Description), 15, null);
                list2.Add(item2);
            }
            uint streamingHeight = (uint)(19 + 5 * list2.Count);
            HUDHelpAndPopupBridge.Instance.CreateAndDisplayPopupChampion(-1, imagePath, title, list2, ConvertorClassAttributes.Instance.ConvertToClassAttributesFromVO(listDetail.Model.ClassAttributes), upperText, HUDHelpAndPopupBridge.GetPopupIconPath(listDetail.Model.ClassAttributes.me_class), this.listSettings.DisabledIconPath + "RaceColor_" + Converters.ConvertToString((ulong)listDetail.Model.Race.Color.GetHashCode(), 16u, true), this.listSettings.DisabledIconPath + "FactionLogo_" + Converters.ConvertToString((ulong)listDetail.Factions[0].GetHashCode(), 16u, true), this.listSettings.DisabledIconPath + "FactionLogo_" + Converters.ConvertToString((ulong)listDetail.Factions[1].GetHashCode(), 16u, true), listDetail.Rarity, num, null, num2, localizedCommonText, localizedCommonText2, listDetail.Model.Race.PathClassLogo, streamingHeight);
        }

        private void TeamItemTouchEndHandler(object sender, ListViewItemEventArgs e)
        {
            // Round 1 is checked first, and round 2 is consulted only when round 1 reports -1, so
            // at most one item is marked per touch. For example, SelectedIndex -1 in round 1 and 2
            // in round 2 marks item 2 of round 2.
            int num = this.list_attackTeamR1.TeamList.SelectedIndex;

            if(num != -1)
                 this.list_attackTeamR1.SetItemSelected(num);

            if(num == -1)
            {
                num = this.list_attackTeamR2.TeamList.SelectedIndex;
                if(num != -1)
                    this.list_attackTeamR2.SetItemSelected(num);
            }
            // Opponent selections in both rounds are cleared, then the refresh recomputes the
            // leader totals from the new team selection.
            this.list_attackTeamR1.OpponentList.ClearSelections();
            this.list_attackTeamR2.OpponentList.ClearSelections();
            this.RefreshData();
            return;
        }

        private void BattleTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Any target other than round 2's button linkageId is handled as round 1.
            bool isR2 = (touchEvent.Target == this.list_attackTeamR2.SetOptimalBtn.linkageId);
            // Only the touched round's selected champions go through the checks below.
            List<ChampionVO> list = (isR2 ? this.list_attackTeamR2 : this.list_attackTeamR1).TeamList.DataProvider.ToList().FindAll(listViewItem => listViewItem.itemSelected).Select(listViewItem => listViewItem.value as ChampionVO).ToList();
            this.matchupTime = GuildWarController.Instance.MatchupTime;
            DateTime currentTime = TimeUtil.CurrentTime;
            // When the matchup time has passed, the elapsed time is reported in its largest
            // nonzero unit and no battle starts; either button goes to ConfirmationEndWarCallBack.
            // For example, 1 hour 30 minutes gives day 0 and hour 1, so GW_NO_RETALIATION_HOUR is
            // shown with 1. If every unit is 0, the checks below still run.
            if (currentTime > this.matchupTime)
            {
                TimeSpan timeSpan = currentTime - this.matchupTime;
                TimeUtil.TimeValues timeValues = RenderUtil.GetTimeValues(timeSpan.TotalMilliseconds);
                       int day = timeValues.day;
                int hour = timeValues.hour;
                int min = timeValues.min;
                int sec = timeValues.sec;
                if (day > 0)
                {
                     ModalTextKey content = ModalTextKey.GW_NO_RETALIATION_DAY;
                     object[] confirmationArg = new object[1] { day };
                     Controller.GenericPopup(content, new GenericPopup.ButtonCallBack(this.ConfirmationEndWarCallBack), false, GenericPopup.GenericButtonType.BackOK, GenericPopup.GenericPopupType.GenericPopup, confirmationArg);
                     return;
                }
                if (hour > 0)
                {
                ModalTextKey content2 = ModalTextKey.GW_NO_RETALIATION_HOUR;
                object[] confirmationArg2 = new object[1] { hour };
                  Controller.GenericPopup(content2, new GenericPopup.ButtonCallBack(this.ConfirmationEndWarCallBack), false, GenericPopup.GenericButtonType.BackOK, GenericPopup.GenericPopupType.GenericPopup, confirmationArg2);
                  return;
                }
                if (min > 0)
                {
                     ModalTextKey content3 = ModalTextKey.GW_NO_RETALIATION_MINUTE;
                     object[] confirmationArg3 = new object[1] { min };
                     Controller.GenericPopup(content3, new GenericPopup.ButtonCallBack(this.ConfirmationEndWarCallBack), false, GenericPopup.GenericButtonType.BackOK, GenericPopup.GenericPopupType.GenericPopup, confirmationArg3);
                     return;
                }
                if (sec > 0)
            {
                    ModalTextKey content4 = ModalTextKey.GW_NO_RETALIATION_SECOND;
                    object[] confirmationArg4 = new object[1] { sec };
                    Controller.GenericPopup(content4, new GenericPopup.ButtonCallBack(this.ConfirmationEndWarCallBack), false, GenericPopup.GenericButtonType.BackOK, GenericPopup.GenericPopupType.GenericPopup, confirmationArg4);
                    return;
                }
            }   
        // list2 collects the UniqueIds of the counted champions for the duplicate check, and
        // source keeps the same champions for the class check.
        int totalLeadership = 0;
        List<ChampionVO> source = new global::System.Collections.Generic.List<ChampionVO>();
        global::System.Collections.Generic.List<int> list2 = new global::System.Collections.Generic.List<int>();
        // Sums leadership over the touched team's selected champions. Entries are skipped when Id is
        // -1, when they are not joined, when rarity is 0 or below unless it is exactly -1, or when
        // they are disabled unless Klass is -1.
        for (int i = 0; i < list.Count; i++)
        {
            ChampionVO champion = list[i];
            if (!(champion.Id == -1) && champion.IsJoined && (champion.rarity == -1 || champion.rarity > 0) && (!champion.Disabled || champion.Klass == -1))
            {
                totalLeadership += ChampionUtil.GetChampionLeadership(champion, (ChampionDesignInitVO)InstanceBundle.gameInit().champDesign, 0);
                list2.Add(champion.UniqueId);
                source.Add(champion);
            }
        }
        // The cap is the touched round's own limit: gwMaxDefenseGroup2 for round 2 and
        // gwMaxDefenseGroup1 otherwise.
        int num = isR2 ? ((int)InstanceBundle.gameInit().gwMaxDefenseGroup2) : ((int)InstanceBundle.gameInit().gwMaxDefenseGroup1);
        // A total equal to the cap passes. Above it, selections in both teams are cleared, not
        // only in the touched one, the overload popup is shown, and the refresh recomputes the
        // totals. For example, a cap of 20 and a total of 23 clears everything.
        if (totalLeadership > num)
        {
            ListViewItem listViewItem = this.list_attackTeamR1.TeamList.GetItemByIndex(ListNavigationState.First);
            while (listViewItem != null)
            {
                listViewItem.itemSelected = false;
                listViewItem = this.list_attackTeamR1.TeamList.GetItemByIndex(ListNavigationState.Next);
            }
            listViewItem = this.list_attackTeamR2.TeamList.GetItemByIndex(ListNavigationState.First);
            while (listViewItem != null)
            {
                listViewItem.itemSelected = false;
                listViewItem = this.list_attackTeamR2.TeamList.GetItemByIndex(ListNavigationState.Next);
            }
            Controller.GenericPopup(ModalTextKey.GW_TEAMS_OVERLOAD, null, false, GenericPopup.GenericButtonType.Ok, GenericPopup.GenericPopupType.GenericPopup, null);
            this.RefreshData();
            return;
        }
        // Each counted id of the touched round is compared with each id in the other round's
        // SelectedTeam through their champion controllers' Model.UniqueId. The first match shows
        // GW_TEAMS_DUPLICATE and stops; with n and m ids this makes up to n times m pairs of
        // lookups.
        if (isR2)
        {
            List<int> otherTeamIds = global::System.Linq.Enumerable.ToList<int>(this.list_attackTeamR1.SelectedTeam);
            List<int> teamIds = global::System.Linq.Enumerable.ToList<int>(list2);
            global::System.Collections.Generic.List<int>.Enumerator enumerator = teamIds.GetEnumerator();
            while (enumerator.MoveNext())
            {
                int current = enumerator.Current;
                foreach (int current2 in otherTeamIds)
                {
                    global::Game.ChampionController championController = global::DataBridge.PlayerProfileController.Instance.GetChampionController(current);
                    global::Game.ChampionController championController2 = global::DataBridge.PlayerProfileController.Instance.GetChampionController(current2);
                    if (championController.Model.UniqueId == championController2.Model.UniqueId)
                    {
                        this.ShowPopup(ModalTextKey.GW_TEAMS_DUPLICATE);
                        return;
                    }
                }
            }
        }
        else
        {
            // Mirrors the branch above, with round 2 as the other team.
            List<int> otherTeamIds = global::System.Linq.Enumerable.ToList<int>(this.list_attackTeamR2.SelectedTeam);
            List<int> teamIds = global::System.Linq.Enumerable.ToList<int>(list2);
            global::System.Collections.Generic.List<int>.Enumerator enumerator2 = teamIds.GetEnumerator();
            while (enumerator2.MoveNext())
            {
                int current3 = enumerator2.Current;
                foreach (int current4 in otherTeamIds)
                {
                    global::Game.ChampionController championController3 = global::DataBridge.PlayerProfileController.Instance.GetChampionController(current3);
                    global::Game.ChampionController championController4 = global::DataBridge.PlayerProfileController.Instance.GetChampionController(current4);
                    if (championController3.Model.UniqueId == championController4.Model.UniqueId)
                    {
                        this.ShowPopup(ModalTextKey.GW_TEAMS_DUPLICATE);
                        return;
                    }
                }
            }
        }
        // When nothing was counted, the press ends here without a popup.
        if (!source.Any<ChampionVO>())
        {
            return;
        }
        // Stops at the first champion for which IsKlassVisibleUpToCurrentRarity returns 0.
        bool allKlassVisible = true;
        using (IEnumerator<ChampionVO> enumerator3 = source.GetEnumerator())
        {
            while (enumerator3.MoveNext())
            {
                if (ChampionUtil.IsKlassVisibleUpToCurrentRarity(InstanceBundle.gameInit().champDesign, enumerator3.Current, 0) == 0)
                {
                    allKlassVisible = false;
                    break;
                }
            }
        }
        if (!allKlassVisible)
        {
            // Choosing OK on this warning goes through BattleValidationCallback, which runs the
            // same stamina check before ConfirmationCallBack.
            Controller.GenericPopup(ModalTextKey.GW_MISSING_PRIMARY_CLASS, new GenericPopup.ButtonCallBack(this.BattleValidationCallback), false, GenericPopup.GenericButtonType.OkCancel, GenericPopup.GenericPopupType.GenericPopup, null);
            return;
        }
        // If stamina is not full, the popup carries the time until full and OK continues to
        // ConfirmationCallBack. Otherwise the fight is confirmed directly, as if OK had been
        // chosen.
        if (!PlayerProfileController.Instance.StaminaControllerInstance.IsFull())
        {
            Controller.GenericPopup(ModalTextKey.GW_STAMINA_NOT_FULL, new GenericPopup.ButtonCallBack(this.ConfirmationCallBack), true, GenericPopup.GenericButtonType.OkCancel, GenericPopup.GenericPopupType.GenericPopup, PlayerProfileController.Instance.StaminaControllerInstance.RenderTimeUntilFull());
            return;
        }
        this.ConfirmationCallBack(this, PopUpAnswer.OK);
    }

    /// <summary>
    /// Wraps StartGuildWarMission in a task that completes when the mission call does, with no
    /// callback.
    /// </summary>
    private async Task StartAttack(System.Collections.Generic.List<int> team1, System.Collections.Generic.List<int> team2, System.Threading.CancellationToken ct) {
      await Controller.StartGuildWarMission(team1, team2, ct, null);
    }

    private void BattleValidationCallback(object sender, PopUpAnswer args)
    {
        // Only OK continues: it repeats BattleTouchEndHandler's stamina check and then confirms.
        if (args == PopUpAnswer.OK)
        {
            if (!PlayerProfileController.Instance.StaminaControllerInstance.IsFull())
            {
                Controller.GenericPopup(ModalTextKey.GW_STAMINA_NOT_FULL, new GenericPopup.ButtonCallBack(this.ConfirmationCallBack), true, GenericPopup.GenericButtonType.OkCancel, GenericPopup.GenericPopupType.GenericPopup, PlayerProfileController.Instance.StaminaControllerInstance.RenderTimeUntilFull());
                return;
            }
            this.ConfirmationCallBack(sender, args);
        }
    }

    private void ConfirmationCallBack(object sender, PopUpAnswer args)
    {
        // Only Cancel stops here; any other answer sends the fight request.
        if (args == PopUpAnswer.Cancel)
        {
            return;
        }

        // The reply callback stops this spinner first, whatever the response.
        DataBridgeUtils.StartProgressSpinner(this, ModalTextKey.LOADING_PROGRESS_BATTLE_LABEL);

        GameWarFightCallBack gameWarFightCallBack = (response, data) =>
        {
            DataBridgeUtils.StopProgressSpinner(this, ModalTextKey.LOADING_PROGRESS_BATTLE_LABEL);
            // Response -1 does nothing more. 0 is success with a BattleSendBackNav, 1 is a failure
            // carrying a GuildWarError, and other codes are ignored.
            if (response != -1)
            {
                if (response == 0)
                {
                    BattleSendBackNav returnData = (BattleSendBackNav)data;
                    DataBridgeUtils.ResetSegmentNavState(returnData.backNav);
                    // When isDataNull is set, the player information popup is shown with
                    // battleData instead of the details menu.
                    if (returnData.isDataNull)
                    {
                        PlayerPopup.DisplayPopupPlayerInformation(returnData.battleData, UnityEngine.Color.white, null);
                        return;
                    }
                    string name = "gw_attack_details";

                    // The local function names the segment and passes the battle log under
                    // ATTACK_RESULT to the details menu being opened.
                    void Add(Segment segment, ISegmentData segmentData)
                    {
                        segment.Name = name;
                        SegmentParams segmentParams2 = new SegmentParams();
                        segmentParams2.AddParameter(GuildWarParamsIDs.ATTACK_RESULT, returnData.battleLog);
                        segmentData.Params = segmentParams2;
                    }

                    this.OpenMenu(SegmentIdentifiers.Menu.GuildWar__BattleDetails, new Action<Segment, ISegmentData>(Add));
                    return;
                }
                if (response != 1)
                {
                    return;
                }
                GuildWarError guildWarError = (GuildWarError)data;
                // DefenseListInvalid has its own message; any other error shows the generic
                // loading error.
                if (guildWarError == GuildWarError.DefenseListInvalid)
                {
                    Controller.GenericPopup(ModalTextKey.GW_DEFENSE_INVALID, null, false, GenericPopup.GenericButtonType.Ok, GenericPopup.GenericPopupType.GenericPopup, null);
                    return;
                }
                Controller.GenericPopup(ModalTextKey.GW_DEFENSE_LOADING_ERROR, null, false, GenericPopup.GenericButtonType.Ok, GenericPopup.GenericPopupType.GenericPopup, null);
            }
        };

        List<AttackTeam> list = new List<AttackTeam>
        {
          list_attackTeamR1,
          list_attackTeamR2
        };

        // Index 0 holds round 1's selected UniqueIds and index 1 holds round 2's. Every item
        // marked selected in either team is sent, not only the champions BattleTouchEndHandler
        // counted.
        List<List<int>> list2 = new List<List<int>>();
        AttackTeam attackTeam = list[0];
        List<ListViewItem> item = attackTeam.TeamList.DataProvider.ToList();
        List<ListViewItem> list3 = item.FindAll(listViewItem => listViewItem.itemSelected);
        List<int> team = list3.Select(listViewItem => (listViewItem.value as ChampionVO).UniqueId).ToList();
        list2.Add(team);
        attackTeam = list[1];
        item = attackTeam.TeamList.DataProvider.ToList();
        list3 = item.FindAll(listViewItem => listViewItem.itemSelected);
        team = list3.Select(listViewItem => (listViewItem.value as ChampionVO).UniqueId).ToList();
        list2.Add(team);
        Controller.GWFight(gameWarFightCallBack, 0, list2);
    }

    private void ConfirmationEndWarCallBack(object sender, PopUpAnswer args)
    {
        // The answer is not read, so Back and OK both reset the matchup time and the opponent
        // list. When the reset calls back, the refresh-opponent popup is shown.
        GuildWarController.Instance.ResetMatchupTimeAndOpponentList(() => {
            PopUpHandlerArgs arg;
            ModalTextKey modalTextKey = ModalTextKey.GW_REFRESH_OPPONENT_LIST;
            // Both branches build identical arguments, so the popup is the same whether or not the
            // key is present.
            if (LocalizationController.Instance.HasKeyCommon(modalTextKey.ToString())) {
                arg = new PopUpHandlerArgs(GenericPopup.GenericPopupType.GenericPopup, modalTextKey, null, false, GenericPopup.GenericButtonType.Ok, null, null);
            } else {
                arg = new PopUpHandlerArgs(GenericPopup.GenericPopupType.GenericPopup, modalTextKey, null, false, GenericPopup.GenericButtonType.Ok, null, null);
            }
            ModalPopUpHandler_ModalPopUp.Instance.CreateAndDisplayPopup(arg);
        });
    }

    private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
    {
        // Items whose combat controller reports not usable get itemDragDisabled set to true
        // through reflection; usable items get false.
        ChampionVO championVO = (ChampionVO)e.value;
        Reflection.SetProperty<bool>(e.item, "itemDragDisabled", !championVO.GetCombatController().IsUsable());
    }
    private void ChampionsItemSelectHandler(object sender, ListViewItemEventArgs e)
    {
        this._dragItemIndexOfChampionsList = e.index;
        // The list's selected containers are narrowed to its current SelectedIndex alone.
        ListView listView = (ListView)sender;
        int selectedIndex = listView.SelectedIndex;
        List<int> selectedIndices = new List<int>(1) { selectedIndex };
        listView.SetSelectedIndexContainers(selectedIndices);
        ChampionVO championVO = (ChampionVO)e.value;
        this.selectionCounter++;
        // Shift is read only when no choice is latched, so the first pick after a reset decides.
        bool flag = !this.forceAddToR2List.HasValue;
        if (flag)
        {
            this.forceAddToR2List = new bool?(Controller.isShiftPressed());
        }
        // When this check passes, every team item other than the picked one has its SelectedIndex
        // reset to -1 in both rounds.
        if (PlayerProfileController.Instance.utils_HardnessTypeIsUsable(409, true))
        {
            ListViewItem listViewItem = this.list_attackTeamR1.TeamList.GetItemByIndex(ListNavigationState.First);
            while (listViewItem != null)
            {
                if (listViewItem != e.item)
                {
                    listViewItem.SelectedIndex = -1;
                }
                listViewItem = this.list_attackTeamR1.TeamList.GetItemByIndex(ListNavigationState.Next);
            }
            ListViewItem listViewItem2 = this.list_attackTeamR2.TeamList.GetItemByIndex(ListNavigationState.First);
            while (listViewItem2 != null)
            {
                if (listViewItem2 != e.item)
                {
                    listViewItem2.SelectedIndex = -1;
                }
                listViewItem2 = this.list_attackTeamR2.TeamList.GetItemByIndex(ListNavigationState.Next);
            }
        }
        // When both teams are full, the pick is not added anywhere.
        if (this.list_attackTeamR1.TeamList.isFull() && this.list_attackTeamR2.TeamList.isFull())
        {
            return;
        }
        TargetedTeam targetedTeam;
        // With a null slot in both teams, the latched Shift choice decides (true sends the pick to
        // round 2) and is then cleared. Otherwise the pick goes to round 2 when round 1 has no
        // null slot, and to round 1 otherwise; the latched value is then kept for a later pick.
        if (this.list_attackTeamR1.TeamList.dataProvider.IndexOf(null) != -1 && this.list_attackTeamR2.TeamList.dataProvider.IndexOf(null) != -1)
        {
            targetedTeam = ((this.forceAddToR2List == true) ? TargetedTeam.attackTeam2 : TargetedTeam.attackTeam1);
            this.forceAddToR2List = null;
        }
        else
        {
            targetedTeam = ((this.list_attackTeamR1.TeamList.dataProvider.IndexOf(null) == -1) ? TargetedTeam.attackTeam2 : TargetedTeam.attackTeam1);
        }
        this.PlayVo = (!GuildWarController.Instance.IsChampionUsableInAttack(championVO) || (this.list_attackTeamR1.TeamList.isFull() && targetedTeam == TargetedTeam.attackTeam1) || (this.list_attackTeamR2.TeamList.isFull() && targetedTeam == TargetedTeam.attackTeam2));
        AttackTeam attackTeam;
        if (targetedTeam == TargetedTeam.attackTeam2)
        {
            attackTeam = this.list_attackTeamR2;
            this.r2AddCounter++;
        }
        else
        {
            attackTeam = this.list_attackTeamR1;
            this.selectionCounter--;
        }
        // The chosen team list adds the champion-list item at e.index.
        attackTeam.TeamList.AddToTeam(e.index);
    }
    private void ChampionsItemDeselectHandler(object sender, ListViewItemEventArgs e)
    {
        // Walks each team list to the first item whose value matches the deselected value and
        // removes it by that item's SelectedIndex. Both rounds are searched, so a champion found
        // in both is removed from both.
        ListViewItem listViewItem = this.list_attackTeamR1.TeamList.GetItemByIndex(ListNavigationState.First);
        while (listViewItem != null && listViewItem.value != e.value)
        {
            listViewItem = this.list_attackTeamR1.TeamList.GetItemByIndex(ListNavigationState.Next);
        }
        if (listViewItem != null)
        {
            this.list_attackTeamR1.RemoveFromTeam(listViewItem.SelectedIndex);
        }
        listViewItem = this.list_attackTeamR2.TeamList.GetItemByIndex(ListNavigationState.First);
        while (listViewItem != null && listViewItem.value != e.value)
        {
            listViewItem = this.list_attackTeamR2.TeamList.GetItemByIndex(ListNavigationState.Next);
        }
        if (listViewItem != null)
        {
            this.list_attackTeamR2.RemoveFromTeam(listViewItem.SelectedIndex);
        }
    }
    private void ChampionsItemDragBeginHandler(object sender, DragDropListViewItemEventArgs e)
    {
        // The team scrollbars are hidden while dragging; ChampionsItemDragEndHandler re-adjusts
        // both scroll views.
        Controller.HideScrollbar(this.list_attackTeamR1.TeamList);
        Controller.HideScrollbar(this.list_attackTeamR2.TeamList);
    }
    private void ChampionsItemDragMoveHandler(object sender, DragDropListViewItemEventArgs e)
    {
    }
    private void ChampionsItemDragEndHandler(object sender, global::System.EventArgs e)
    {
        // The item filter is reset before both team scroll views are adjusted to their selected
        // items.
        Controller.ResetItemsFilter();
        Controller.AdjustSelectedItemInScrollView(this.list_attackTeamR1.TeamList);
        Controller.AdjustSelectedItemInScrollView(this.list_attackTeamR2.TeamList);
    }
    private void ChampionsItemHoldHandler(object sender, ListViewItemEventArgs e)
    {
        // Same popup as the team and opponent holds, for a champion-list item. The direct cast
        // throws InvalidCastException when e.value is not a ChampionVO.
        ChampionVO listDetail = (ChampionVO)e.value;
        string title = listDetail.Model.Name;
        string imagePath = HUDHelpAndPopupBridge.GetPopupCardImagePath(listDetail.Model.ImageName);
        string upperText = LocalizationController.Instance.GetLocalizedCommonText(listDetail.GetDefaultProfile().Name);
        RaceVO race = listDetail.Model.Race;
        uint raceColor = Convert.ToUInt32(race.Color.GetHashCode().ToString("x"), 16);
        uint raceNameLogoColor = Convert.ToUInt32(race.Name.GetHashCode().ToString("x"), 16);
        // Faction keys here use System.Convert in base 16 on the hash widened to long.
        string factionName = LocalizationController.Instance.GetLocalizedCommonText(global::System.Convert.ToString((long)listDetail.Factions[0].GetHashCode(), 16));
        string factionName2 = LocalizationController.Instance.GetLocalizedCommonText(global::System.Convert.ToString((long)listDetail.Factions[1].GetHashCode(), 16));
        ChampionDetailVO championDetailVO = listDetail.GetDefaultProfileByType(GetChampionRarity());
        List<TraitVO> list = championDetailVO.Traits;
        if (list != null)
        {
            list = (from item in list
            where item != null
            select item).ToList<TraitVO>();
        }
        List<TraitVO> traitsOrdered = GuildWarBattle.GetTraitsOrdered(list);
        List<PopUpLineItemData> traitList = new List<PopUpLineItemData>();
        foreach (TraitVO current in traitsOrdered)
        {
            // Each trait's colors use the profile fetched at the rarity of the profile the traits
            // came from.
            ChampionDetailVO profile = listDetail.GetDefaultProfileByType(championDetailVO.Rarity);
            PopUpLineItemData item2 = new PopUpLineItemData(RenderUtil.GetTraitColor(TraitColorType.Name, default(BattleFactionColor), BattleColor.undefined, PopUpLineItemType.General, current, profile.Rarity), LocalizationController.Instance.GetLocalizedCommonText(current.Name), RenderUtil.GetTraitColor(TraitColorType.Description, default(BattleFactionColor), (BattleColor)Convert.ToUInt32(current.Color.GetHashCode().ToString("x"), 16), PopUpLineItemType.General, current, profile.Rarity), LocalizationController.Instance.GetLocalizedCommonText(current.Description), 15, null);
            traitList.Add(item2);
        }
        // For example, 2 traits give 19 + 5 * 2 = 29.
        uint streamingHeight = (uint)(19 + 5 * traitList.Count);
        HUDHelpAndPopupBridge.Instance.CreateAndDisplayPopupChampion(-1, imagePath, title, traitList, ConvertorClassAttributes.Instance.ConvertToClassAttributesFromVO(listDetail.Model.ClassAttributes), upperText, HUDHelpAndPopupBridge.GetPopupIconPath(listDetail.Model.ClassAttributes.me_class), this.listSettings.DisabledIconPath + "RaceColor_" + global::System.Convert.ToString((long)listDetail.Model.Race.Color.GetHashCode(), 16), this.listSettings.DisabledIconPath + "FactionLogo_" + global::System.Convert.ToString((long)listDetail.Factions[0].GetHashCode(), 16), this.listSettings.DisabledIconPath + "FactionLogo_" + global::System.Convert.ToString((long)listDetail.Factions[1].GetHashCode(), 16), listDetail.Rarity, raceColor, null, raceNameLogoColor, factionName, factionName2, listDetail.Model.Race.PathClassLogo, streamingHeight);
    }
}
}
