/*
 * Loading screen for a match that shows both teams' players. Init fills the tip, the throbber
 * label and the ally and enemy lists; every focus-in adds player widgets to slots named mc_item0,
 * mc_item1 and so on, shared by both teams, and sets the loadout panels' visibility, while
 * focus-out removes MobaLoadingLoadoutItem children from the same slots. While focused, profile
 * avatar events reassign players to the identity avatars. The back key does nothing here.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Utils;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.AddOns;
using UserInterface.Controls.Throbber;
using UserInterface.Extensions;
using UserInterface.Managers;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Utils;
using PlayerProfileManager = UserInterface.Bridges.Multiplayer.MultiplayerBridge;
using UserInterface.Menus.Loading.Controls;

namespace UserInterface.Menus.Loading {
	public class MobaLoadingScreen : MenuBase {
		private List<PlayerVO> _userTeamPlayers;
		private List<PlayerVO> _opponentTeamPlayers;

		private Sprite   mc_teamLoadout;
		private Sprite   mc_opponentLoadout;
		private Sprite   mc_vs;
		private Throbber mc_throbber;
		private TextBase tf_tip;

		public MobaLoadingScreen() {
		}

		/// <summary>
		/// RefreshData has to run here, before any focus-in, because the focus handlers read the
		/// Count of both player lists.
		/// </summary>
		protected override void Init() {
			base.Init();
			RefreshData();
		}

		protected override void Destroy() {
			RemoveAddOn<AndroidBackKeyAddOn>();
			base.Destroy();
		}

		protected override void OnFocusIn(object sender, System.EventArgs e) {
			base.OnFocusIn(sender, e);
			List<PlayerVO> smallerTeam;
			List<PlayerVO> biggerTeam;
			// Equal counts make the opponents the bigger team; for 2 allies against 2 enemies the
			// enemies fill the switch below and the allies go through the smaller-team branch.
			if (_userTeamPlayers.Count > _opponentTeamPlayers.Count) {
				biggerTeam = _userTeamPlayers;
				smallerTeam = _opponentTeamPlayers;
			} else {
				biggerTeam = _opponentTeamPlayers;
				smallerTeam = _userTeamPlayers;
			}
			// Each index below the bigger team's count needs a child named "mc_item" + i (a blank
			// symbol makes it). Without one the lookup gives null and AddChild throws.
			for (var i = 0; i < biggerTeam.Count; i++) {
				var sprite = GetChildByName<Sprite>("mc_item" + i);
				// Slot 0 gets a LoadingPlayerFacebookItem, slot 1 a LoadingIdentity built from the
				// player's champion type and MOBALoadout, and higher slots an unframed
				// LoadingPlayerItem.
				switch (i) {
					case 0:
						sprite.AddChild(new Utils.LoadingPlayerFacebookItem {
							PlayerVO = biggerTeam[i]
						});
						break;
					case 1:
						sprite.AddChild(new Utils.LoadingIdentity {
							PlayerVO = biggerTeam[i],
							ClassId = biggerTeam[i].SelectedChampionVo.Type,
							LoadoutId = biggerTeam[i].MOBALoadout.Id,
							LoadoutPerks = biggerTeam[i].MOBALoadout.Perks,
							LoadoutSpells = biggerTeam[i].MOBALoadout.Spells,
							HiddenState = false
						});
						break;
					default:
						sprite.AddChild(new Utils.LoadingPlayerItem {
							PlayerVO = biggerTeam[i],
							Gender = biggerTeam[i].Gender,
							Frame =  EmblemsFrame.None
						});
						break;
				}
			}
			// With zero or one player on the smaller side both loadout panels hide; for 3 against
			// 1 the lone player's item joins the bigger team's item in mc_item0, framed TopRight.
			if (smallerTeam.Count <= 1) {
				mc_teamLoadout.Visible = mc_opponentLoadout.Visible = false;
				for (var k = 0; k < smallerTeam.Count; k++) {
					var sprite = GetChildByName<Sprite>("mc_item" + k);
					sprite.AddChild(new Utils.LoadingPlayerItem {
						PlayerVO = smallerTeam[k],
						Gender = smallerTeam[k].Gender,
						Frame =  EmblemsFrame.TopRight
					});
				}
			} else {
				// Each loadout panel shows only when MathUtils.PowerOfTwo accepts that team's value.
				mc_teamLoadout.Visible = MathUtils.PowerOfTwo((int)GameUtils.GetInstance().GetPlayerTeam());
				mc_opponentLoadout.Visible = MathUtils.PowerOfTwo((int)GameUtils.GetInstance().GetOpponentTeam());
				for (var i = 0; i < smallerTeam.Count; i++) {
					var sprite = GetChildByName<Sprite>("mc_item" + i);
					var frame = EmblemsFrame.None;
					// The frame depends on which list is bigger: when allies outnumber enemies the
					// enemies' items get TopRight, otherwise the allies' items get TopLeft, ties
					// included.
					if (_userTeamPlayers.Count > _opponentTeamPlayers.Count) {
						frame = EmblemsFrame.TopRight;
					} else {
						frame = EmblemsFrame.TopLeft;
					}
					sprite.AddChild(new Utils.LoadingPlayerItem{
						PlayerVO = smallerTeam[i],
						Gender = smallerTeam[i].Gender,
						Frame = frame
					});
				}
			}
			// Layout runs after all items are added so stacking and centering see the final
			// children.
			Ixtarex.Utils.Utils.ArrangeChildrenVertically(mc_vs);
			this.CenterSelfTextsLocalX();
		}

		protected override void OnFocusOut(object sender, System.EventArgs e) {
			base.OnFocusOut(sender, e);
			// The items placed at focus in leave, to be placed again at the next (the level's
			// loading screen, shown over this one, gives it the focus back).
			for (var i = 0; i < System.Math.Max(_userTeamPlayers.Count, _opponentTeamPlayers.Count); i++) {
				var sprite = GetChildByName<Sprite>("mc_item" + i);
				// ToList copies the matches first, so removing children does not change the
				// collection being enumerated.
				foreach (var item in sprite.Children.OfType<MobaLoadingLoadoutItem>().ToList()) {
					sprite.RemoveChild(item);
				}
			}
		}

		protected override void RegisterFocusedListeners() {
			// Children that are not found are skipped; the i-th player of each list goes to avatar
			// i of its side.
			AddEventListener<ProfileAvatarEvent>(EventTypes.PROFILE_AVATAR, delegate {
				for (var i = 0; i < _userTeamPlayers.Count; i++) {
					var profileAvatar = (ProfileAvatar)GetChildByName("mc_identity" + i);
					if (profileAvatar != null) {
						profileAvatar.PlayerVO = _userTeamPlayers[i];
					}
				}
				for (var i = 0; i < _opponentTeamPlayers.Count; i++) {
					var profileAvatar = (ProfileAvatar)GetChildByName("mc_opponent_identity" + i);
					if (profileAvatar != null) {
						profileAvatar.PlayerVO = _opponentTeamPlayers[i];
					}
				}
			});
		}

		protected override void UnregisterFocusedListeners() {
			RemoveAllEventListeners<ProfileAvatarEvent>(EventTypes.PROFILE_AVATAR);
		}

		public override void OnBackKeyPress() {
			// No action on back key press
		}

		private void RefreshData() {
			tf_tip.SetText(RandomUtils.GetLoadingTip());
			mc_throbber.Text = LocalizationManager.GetString("throbber_text_lb_creating");
			_userTeamPlayers = PlayerProfileManager.Instance.GetCurrentAlliesForLoadings(true);
			_opponentTeamPlayers = PlayerProfileManager.Instance.GetCurrentEnemiesForLoadings(true);
		}
	}
}
