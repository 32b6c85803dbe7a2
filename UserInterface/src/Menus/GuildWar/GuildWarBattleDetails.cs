/*
 * Shows the outcome of a guild-war attack across two rounds. The LogData setter pads and reverses
 * four champion lists, sets the banner frame and BattleResult from the attacker's first step, and
 * hands each round's player and opponent lists to its GuildwarResultItem. RegisterFocusedListeners
 * reads BattleResult for the tutorial result event, so LogData must be set before focus for that
 * event to match. UnregisterFocusedListeners rebuilds both round lists from the current group's
 * defenses, and OnPush puts both rounds in KO.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Util;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Menus.GuildWar.Controls;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Core.Bridge;
using DataBridge;
using Ixtarex.Aspects;
using GuildWarController = DataBridge.GuildWarController;

namespace UserInterface.Menus.GuildWar
{
    [FastAccessProvider]
    internal class GuildWarBattleDetails : MenuBase
    {
        /// <summary>
        /// The three members match the banner frames that LogData selects.
        /// </summary>
        private enum battleResult
        {
            victory,
            defeat,
            Draw
        }
        private BattleLog LogData { 
            set { 
                // Only the first attack step and the first reaction step are read, so both arrays
                // must hold at least one entry.
                var attResult = value.steps[0];
                var defResult = value.reactionSteps[0];

                // For the attacker, Team(0) is the leader and Team(1) the supports; for the
                // defender below, the two are swapped.
                var leader = attResult.Team(0).ToList();
                var supports = attResult.Team(1).ToList();
                // Round 1 gets one Dead entry per slot not taken by leaders or supports. A list of
                // 5 with 1 leader and 2 supports gives num2 = 2, so two Dead entries are added;
                // zero or a negative num2 adds none.
                var num2 = this.playerChampionListR1.Count - leader.Count() - supports.Count();
                for (int i = num2; i-- > 0;) {
                   this.playerChampionListR1.Add(ChampionVO.Dead());
                }
                // Round 2 is padded with Dead entries up to 5. For example, 3 entries get 2 more,
                // and a list already at 5 or more is left as it is.
                int missingR2 = 5 - this.playerChampionListR2.Count;
                for (int j = 0; j < missingR2; j++) {
                   this.playerChampionListR2.Add(ChampionVO.Dead());
                }
                var leader2 = defResult.Team(1).ToList();
                var supports2 = defResult.Team(0).ToList();
                num2 = this.opponentChampionListR1.Count - leader2.Count() - supports2.Count();
                for (int k = num2; k-- > 0;) {
                   this.opponentChampionListR1.Add(ChampionVO.Dead());
                }
                int missingOpponentR2 = 5 - this.opponentChampionListR2.Count;
                for (int l = 0; l < missingOpponentR2; l++) {
                   this.opponentChampionListR2.Add(ChampionVO.Dead());
                }
                // Reversing after padding puts the Dead fillers first; for example, [A, B, Dead,
                // Dead, Dead] becomes [Dead, Dead, Dead, B, A].
                this.playerChampionListR1.Reverse();
                this.playerChampionListR2.Reverse();
                this.opponentChampionListR1.Reverse();
                this.opponentChampionListR2.Reverse();
                // Only the attacker's first VictoriousStatus decides: Victory, then Draw, and
                // anything else counts as defeat.
                bool flag = attResult.VictoriousStatus[0] == global::Game.BattleResult.Victory;
                if (flag) {
                    this.mc_resultImage.GotoAndStop("victory");
                    this.BattleResult = GuildWarBattleDetails.battleResult.victory;
                } else {
                    bool flag2 = attResult.VictoriousStatus[0] == global::Game.BattleResult.Draw;
                    if (flag2) {
                       this.mc_resultImage.GotoAndStop("draw");
                       this.BattleResult = GuildWarBattleDetails.battleResult.Draw;
                    } else {
                       this.mc_resultImage.GotoAndStop("defeat");
                       this.BattleResult = GuildWarBattleDetails.battleResult.defeat;
                    }
                }
                // IsOpponent is cleared before each SetLeader call; RegisterFocusedListeners sets
                // it back to true.
                this.mc_round1.IsOpponent = false;
                this.mc_round1.SetLeader(this.playerChampionListR1, this.opponentChampionListR1);
                this.mc_round2.IsOpponent = false;
                this.mc_round2.SetLeader(this.playerChampionListR2, this.opponentChampionListR2);
            } 
        }

        /// <summary>
        /// Init creates the four lists empty, and LogData fills them.
        /// </summary>
        private List<ChampionVO> opponentChampionListR1;

        private List<ChampionVO> opponentChampionListR2;

        private List<ChampionVO> playerChampionListR1;

        private List<ChampionVO> playerChampionListR2;

        /// <summary>
        /// An enum field starts at its first member, so this reads victory until LogData assigns
        /// it.
        /// </summary>
        private battleResult BattleResult;

        private GuildwarResultItem mc_round1;

        private GuildwarResultItem mc_round2;

        private Sprite mc_bannerHolder;

        private BitmapBase mc_resultImage;

        private Sprite mc_playerHolder;

        private TextBase tf_playerLevel;

        private TextBase tf_playerName;

        private Sprite mc_opponentHolder;

        private TextBase tf_opponentGuild;

        private TextBase tf_opponentName;

        private Sprite mc_titleHolder;

        private TextBase tf_drawDeco;

        private TextBase tf_draw;

        protected override void Init()
        {
            base.Init();
            // The menu is marked as animating in before its children are bound.
            this.isAnimatingIn = true;
            // Children are resolved through their holders, so each holder must be found before its
            // own fields.
            this.mc_bannerHolder = this.linkageAS.GetDisplayObject<Sprite>("mc_bannerHolder", true);
            this.mc_resultImage = this.mc_bannerHolder.GetDisplayObject<BitmapBase>("mc_resultImage", false);
            // The lists must exist before LogData is set, because the setter appends to them.
            this.playerChampionListR1 = new List<ChampionVO>();
            this.playerChampionListR2 = new List<ChampionVO>();
            this.opponentChampionListR1 = new List<ChampionVO>();
            this.opponentChampionListR2 = new List<ChampionVO>();
            this.mc_playerHolder = this.linkageAS.GetDisplayObject<Sprite>("mc_playerHolder", true);
            this.tf_playerLevel = this.mc_playerHolder.GetDisplayObject<TextBase>("tf_playerLevel", true);
            this.tf_playerName = this.mc_playerHolder.GetDisplayObject<TextBase>("tf_playerName", true);
            this.mc_opponentHolder = this.linkageAS.GetDisplayObject<Sprite>("mc_opponentHolder", true);
            this.tf_opponentGuild = this.mc_opponentHolder.GetDisplayObject<TextBase>("tf_opponentGuild", true);
            this.tf_opponentName = this.mc_opponentHolder.GetDisplayObject<TextBase>("tf_opponentName", true);
            this.mc_titleHolder = this.linkageAS.GetDisplayObject<Sprite>("mc_titleHolder", true);
            this.tf_drawDeco = this.mc_titleHolder.GetDisplayObject<TextBase>("tf_drawDeco", true);
            this.tf_draw = this.mc_titleHolder.GetDisplayObject<TextBase>("tf_draw", true);
        }

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            TutorialController instance = TutorialController.Instance;
            string arg = "application_focus_gained";
            // AppFocusGainedhandler is hooked to the tutorial "application_focus_gained" event and
            // refreshes the attack log.
            instance.AddListener(arg, new Action(this.AppFocusGainedhandler));

            mc_round1.IsOpponent = true;
            mc_round2.IsOpponent = true;

            this.mc_round1.ListObject.HoldHandler = TeamItemHoldHandler;
            this.mc_round2.ListObject.HoldHandler = TeamItemHoldHandler;

            // A victory dispatches one value on "first_attack_result"; draw and defeat dispatch
            // the other.
            bool flag = this.BattleResult == GuildWarBattleDetails.battleResult.victory;
            if (flag) {
                TutorialController.Instance.Dispatcher<string>("first_attack_result", "first_attack_result");
            } else {
                TutorialController.Instance.Dispatcher<string>("first_attack_result", "first_attacl_result_none");
            }
            TutorialController.Instance.ActiveTutorialSet(TutorialSet.GW_BATTLE_RESULT);
        }

        protected override void UnregisterFocusedListeners()
        {
            TutorialController instance = TutorialController.Instance;
            string arg = "application_focus_gained";
            // A new Action for the same method and instance compares equal to the one added on
            // focus.
            instance.RemoveListener(arg, new Action(this.AppFocusGainedhandler));
            this.mc_round1.ListObject.HoldHandler = null;
            this.mc_round2.ListObject.HoldHandler = null;
            var currentGroup = GuildWarController.Instance.CurrentGroup;
            List<GWPlayerDefenseItemVO> defenseList = currentGroup.ActivePlayerCurrentDefenses();
            var attackTeamRound1 = currentGroup.ActivePlayerAttackTeamRound1();
            var attackTeamRound2 = currentGroup.ActivePlayerAttackTeamRound2();
            // Each round slot combines the attack-team champion at the same index with the defense
            // entry's Health and TotalLife. attackTeamRound1 must hold at least as many entries as
            // defenseList.
            this.mc_round1.ListObject.SetDataProvider(defenseList.Select((def, ind) => 
                                                                             new ChampionVO() {
                                                                                 Id = attackTeamRound1[ind].Id,
                                                                                 UniqueId = attackTeamRound1[ind].UniqueId,
                                                                                 Level = attackTeamRound1[ind].Level,
                                                                                 Class = attackTeamRound1[ind].Class,
                                                                                 Klass = attackTeamRound1[ind].Klass,
                                                                                 CurrentRarity = attackTeamRound1[ind].CurrentRarity,
                                                                                 Rarity = attackTeamRound1[ind].Rarity,
                                                                                 Disabled = attackTeamRound1[ind].Disabled,
                                                                                 IsJoined = attackTeamRound1[ind].IsJoined,
                                                                                 CurrentXP = attackTeamRound1[ind].CurrentXP,
                                                                                 CurrentVeil = attackTeamRound1[ind].CurrentVeil,
                                                                                 CurrentRarityCol = attackTeamRound1[ind].CurrentRarityCol,
                                                                                 Icon = attackTeamRound1[ind].Icon,
                                                                                 picture = attackTeamRound1[ind].picture,
                                                                                 Health = def.Health,
                                                                                 TotalLife = def.TotalLife
                                                                             }), false);
            // Round 2 pairs Round2ActivePlayerCurrentDefenses with the round-2 attack team in the
            // same way.
            defenseList = currentGroup.Round2ActivePlayerCurrentDefenses();
            this.mc_round2.ListObject.SetDataProvider(defenseList.Select((def, ind) =>
                                                                 new ChampionVO()
                                                                 {
                                                                     Id = attackTeamRound2[ind].Id,
                                                                     UniqueId = attackTeamRound2[ind].UniqueId,
                                                                     Level = attackTeamRound2[ind].Level,
                                                                     Class = attackTeamRound2[ind].Class,
                                                                     Klass = attackTeamRound2[ind].Klass,
                                                                     CurrentRarity = attackTeamRound2[ind].CurrentRarity,
                                                                     Rarity = attackTeamRound2[ind].Rarity,
                                                                     Disabled = attackTeamRound2[ind].Disabled,
                                                                     IsJoined = attackTeamRound2[ind].IsJoined,
                                                                     CurrentXP = attackTeamRound2[ind].CurrentXP,
                                                                     CurrentVeil = attackTeamRound2[ind].CurrentVeil,
                                                                     CurrentRarityCol = attackTeamRound2[ind].CurrentRarityCol,
                                                                     Icon = attackTeamRound2[ind].Icon,
                                                                     picture = attackTeamRound2[ind].picture,
                                                                     Health = def.Health,
                                                                     TotalLife = def.TotalLife
                                                                 }), false);
            base.UnregisterFocusedListeners();
        }

        private void AppFocusGainedhandler()
        {
            this.RefreshAttackLog();
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
            // Passing true puts both rounds in KO and returns at once.
            this.PlayRoundAnimation(true);
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            TutorialController.Instance.ActiveTutorialSet(TutorialSet.GW_BATTLE_RESULT, null);
            base.OnFocusIn(sender, e);
        }

        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);
        }

        private void PlayRoundAnimation(object param)
        {
            // A null or false param takes the stepped path below; param must be a boxed bool or
            // null for the cast to succeed.
            bool flag = ((bool?)param).GetValueOrDefault() && true;
            if (flag)
            {
                this.mc_round1.SetState(GuildwarResultItem.State.KO);
                this.mc_round2.SetState(GuildwarResultItem.State.KO);
                return;
            }
            // If round 1 is not in KO, both rounds are set to KO first. When round 1 then reads
            // KO, both move to Defeat and the method returns.
            bool flag2 = this.mc_round1.CurrentState != GuildwarResultItem.State.KO;
            if (flag2)
            {
                this.mc_round1.SetState(GuildwarResultItem.State.KO);
                this.mc_round2.SetState(GuildwarResultItem.State.KO);
            }
            bool flag3 = this.mc_round1.CurrentState == GuildwarResultItem.State.KO;
            if (flag3)
            {
                this.mc_round1.SetState(GuildwarResultItem.State.Defeat);
                this.mc_round2.SetState(GuildwarResultItem.State.Defeat);
                return;
            }
            this.mc_round1.SetState(GuildwarResultItem.State.KO);
            this.mc_round2.SetState(GuildwarResultItem.State.KO);
        }
        private void PlayAvatarAnimation(object param)
        {
            // The frame is "victory" whatever param or BattleResult hold.
            this.mc_resultImage.GotoAndStop("victory");
        }
        /// <summary>
        /// Same detail popup, opened from a round result slot. An entry with no Model opens no
        /// popup.
        /// </summary>
        private void TeamItemHoldHandler(object sender, ListViewItemEventArgs e)
        {
            ChampionVO listDetail = e.value as ChampionVO;

            string title;
            if (listDetail.Model == null) {
                title = LocalizationController.Instance.GetLocalizedCommonText("Dead");
                return;
            } else {
                title = listDetail.Model.Name;
            }
            string imagePath = HUDHelpAndPopupBridge.GetPopupCardImagePath(listDetail.Model.ImageName);
            string upperText = LocalizationController.Instance.GetLocalizedCommonText(listDetail.GetDefaultProfile().Name);
            RaceVO raceVO = listDetail.Model.Race;
            string text = raceVO.Color.GetHashCode().ToString("x");
            string text2 = raceVO.Name.GetHashCode().ToString("x");
            // The hash values are written and parsed as hex, so the full 32-bit value is kept.
            var raceColor = Convert.ToUInt32(text, 16);
            uint num2 = Convert.ToUInt32(text2, 16);
            // Faction keys are the faction hashes widened to long and written in base 16, and
            // Factions needs at least two entries.
            string localizedCommonText = LocalizationController.Instance.GetLocalizedCommonText(global::System.Convert.ToString((long)listDetail.Factions[0].GetHashCode(), 16));
            string localizedCommonText2 = LocalizationController.Instance.GetLocalizedCommonText(global::System.Convert.ToString((long)listDetail.Factions[1].GetHashCode(), 16));
            // Traits come from the GetChampionRarity profile; each line's colors use the profile
            // at that profile's rarity.
            ChampionDetailVO championDetailVO = listDetail.GetDefaultProfileByType(GetChampionRarity());
            List<TraitVO> list = championDetailVO.Traits;
            if (list != null)
            {
                list = (from item in list
                        where item != null
                        select item).ToList<TraitVO>();
            }
            List<TraitVO> traitsOrdered = GuildWarBattleDetails.GetTraitsOrdered(list);
            List<PopUpLineItemData> list2 = new List<PopUpLineItemData>();
            foreach (TraitVO current in traitsOrdered)
            {
                ChampionDetailVO profile = listDetail.GetDefaultProfileByType(championDetailVO.Rarity);
                TraitVO trait = current;
                PopUpLineItemData item2 = new PopUpLineItemData(RenderUtil.GetTraitColor(TraitColorType.Name, default(BattleFactionColor), BattleColor.undefined, PopUpLineItemType.General, trait, profile.Rarity), LocalizationController.Instance.GetLocalizedCommonText(current.Name), RenderUtil.GetTraitColor(TraitColorType.Description, default(BattleFactionColor), (BattleColor)Convert.ToUInt32(current.Color.GetHashCode().ToString("x"), 16), PopUpLineItemType.General, current, profile.Rarity), LocalizationController.Instance.GetLocalizedCommonText(current.Description), 15, null);
                list2.Add(item2);
            }
            // For example, 3 traits give 19 + 5 * 3 = 34.
            uint streamingHeight = (uint)(19 + 5 * list2.Count);
            // The popup is shown only when both HUDHelpAndPopupBridge.Instance and listSettings
            // are non-null; otherwise the hold does nothing.
            var hudHelpAndPopupBridge = HUDHelpAndPopupBridge.Instance;
            if (hudHelpAndPopupBridge != null)
            {
                var lklistSettings = this.listSettings;
                if (lklistSettings != null)
                {
                    HUDHelpAndPopupBridge.Instance.CreateAndDisplayPopupChampion(-1, imagePath, title, list2,
                                                                                 ConvertorClassAttributes.Instance.ConvertToClassAttributesFromVO(
                                                                                                                                                  listDetail.Model
                                                                                                                                                         .ClassAttributes), upperText,
                                                                                 HUDHelpAndPopupBridge.GetPopupIconPath(listDetail.Model.ClassAttributes.me_class),
                                                                                 listSettings.DisabledIconPath     + "RaceColor_"  +
                                                                                 global::System.Convert.ToString((long)listDetail.Model.Race.Color.GetHashCode(), 16),
                                                                                 listSettings.DisabledIconPath     + "FactionLogo_" +
                                                                                 global::System.Convert.ToString((long)listDetail.Factions[0].GetHashCode(), 16),
                                                                                 listSettings.DisabledIconPath     + "FactionLogo_" +
                                                                                 global::System.Convert.ToString((long)listDetail.Factions[1].GetHashCode(), 16),
                                                                                 listDetail.Rarity, raceColor, null, num2, localizedCommonText, localizedCommonText2,
                                                                                 listDetail.Model.Race.PathClassLogo, streamingHeight);
                }
            }
            
        }
    }
}
