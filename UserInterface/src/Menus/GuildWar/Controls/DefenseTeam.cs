using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Controls;
using UserInterface.Menus.TeamSelection.Controls;
using UserInterface.Managers;
namespace UserInterface.Menus.GuildWar.Controls
{
	/// <summary>
	/// Defense team editor: champion slots, the leader and its skill text, and the team battle
	/// rating.
	/// </summary>
	[Implements(typeof(IFastAccess))]
	[FastAccess]
	internal class DefenseTeam : ContainerBase
	{
		/// <summary>
		/// Battle rating delegate callback
		/// Should be set to properly refresh the battle rating on team changes
		/// </summary>
		public delegate void RefreshDelegate();

		/// <summary>
		/// This class never computes the rating itself. Without this callback, RefreshBattleRating
		/// does nothing.
		/// </summary>
		private RefreshDelegate refreshMethod;

		/// <summary>
		/// Sets the total battle rating.
		/// </summary>

		public int TeamBattleRating
		{
			set
			{
				mc_BattleRating.BattleRatingAmount = value;
			}
		}

		/// <summary>
		/// Gets or sets the battle rating delegate method.
		/// </summary>
		/// <value>The refresh method.</value>
		public RefreshDelegate RefreshMethod
		{
			set
			{
				this.refreshMethod = value;
			}
		}

		/// Leader index is used by teams that distinguish between champions and assigns them a leader
		/// @see  GuildWar attack/defense team
		/// <value>The index of the defense team leader.</value>
		private int defenseTeamLeaderIndex;

		public int DefenseTeamLeaderIndex {
			set {  
				defenseTeamLeaderIndex = value;
			}
		}


		private Dictionary<int, int> teamSelectedIndexes;
		/// <summary>
		/// Caches the selected team  by <slot,champion>
		/// This can be modified by inheriting classes
		/// </summary>
		public Dictionary<int, int> Team_selectedIndexes {
			set {  
				// Compares by reference. Assigning the same dictionary again does nothing, while
				// an equal copy rebuilds the team.
				if (this.teamSelectedIndexes == null || this.teamSelectedIndexes != value)
				{
					clearSelectedTeam (false);

					this.teamSelectedIndexes = value;
					foreach (KeyValuePair<int,int> kvp in teamSelectedIndexes)
					{
						// Key is the slot and value is the collection ID. IDs not found in the
						// collection are skipped, which leaves that slot empty.
						ChampionVO res = PlayerProfileBridge.Instance.GetChampionFromCollectionByID(kvp.Value);
						if (res != null) {
							AddChampionToTeam (
								res,
								null,
								kvp.Key);
							FindChampionInTeamSelection (res);
						}
					}

				}
			}
		}

		private bool showDefenseIcon;
		private float teamScale;
		private int leaderSlot;

		public TextBase LabelAsset { get; private set; }

		/// A flag to show/hide the small icon displayed within the champion bubbles
		/// @see TeamSelectionChampionPortrait.ShowDefenseIcon
		public bool ShowDefenseIcon
		{
			set
			{
				// Every list item is cast to TeamSelectionChampionPortrait.
				foreach (DisplayObject item in champsList.GetItems())
				{
					TeamSelectionChampionPortrait champ = (TeamSelectionChampionPortrait)item;
					champ.ShowGuildwarDefenseIcon = value;
				}
			}
		}

		/// <summary>
		/// Toggle between an enlarged or normal team view
		/// </summary>
		public float TeamScale
		{
			set
			{
				// Any value above 1 means enlarged: three leaders and a 550 background, otherwise
				// one leader and 250. The background grows upward, so the rating and separator are
				// moved to its new top. The list needs at least five items.
				this.TotalLeaders =  value > 1 ? 3 : 1;
				this.mc_bg.Height = value > 1 ? 550f : 250f;
				this.mc_bg.UpdateSlice9Image ();
				this.mc_bg.Y = -this.mc_bg.Height;
				this.mc_BattleRating.Y = this.mc_BattleRating.Height * -0.5f - this.mc_bg.Height;
				this.mc_separator.Y = -this.mc_bg.Height;

				DefenseTeamItem item = (DefenseTeamItem)this.champsList.GetItem (0);
				DefenseTeamItemDataHandler (this.champsList, new ListViewItemEventArgs (item, 0, null));

				item = (DefenseTeamItem)this.champsList.GetItem (1);
				DefenseTeamItemDataHandler (this.champsList, new ListViewItemEventArgs (item, 0, null));

				item = (DefenseTeamItem)this.champsList.GetItem (2);
				DefenseTeamItemDataHandler (this.champsList, new ListViewItemEventArgs (item, 0, null));

				item = (DefenseTeamItem)this.champsList.GetItem (3);
				DefenseTeamItemDataHandler (this.champsList, new ListViewItemEventArgs (item, 0, null));

				item = (DefenseTeamItem)this.champsList.GetItem (4);
				DefenseTeamItemDataHandler (this.champsList, new ListViewItemEventArgs (item, 0, null));
			}
		}

		public int TotalLeaders
		{
			get;
			private set;
		}

		#region UI design items

		protected BitmapBase mc_bg;
		protected BitmapBase mc_separator;
		protected Sprite mc_leaderHolder;
		private TextBase tf_leaderSkillLabel;
		private TextBase tf_leaderSkillValue;
		private TextBase tf_TeamLabel;

		protected BattleRating mc_BattleRating;

		/// <summary>
		/// The team's champion slots, one DefenseTeamItem a slot.
		/// </summary>
		protected ListBase champsList;
		#endregion

		public DefenseTeam()
		{
		}

		private void AddedToStageHandler(object sender, EventArgs e)
		{
		}

		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
		}

		private void DefenseTeamItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}

		public virtual void AddChampionToTeam(ChampionVO champion, TeamSelectionChampionPortrait originalItem, int idx = -1, bool playVo = false)
		{
			DefenseTeamItem item;
			// When a slot index is given and that slot is occupied, it first receives an item
			// touch-end event. The battle rating refresh runs for any idx.
			if (idx >= 0)
			{
				item = (DefenseTeamItem)champsList.GetItem(idx);
				if (item.ChampionData != null)
				{
					item.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TYPE_TOUCHEND, 0, Ixtarex.Engine.Vector2.Zero));
					this.FrameSkip = 1;
				}
			}
			
			this.RefreshBattleRating();
		}

		/// <summary>
		/// Changing the leader goes through a touch-end dispatch on the slot item. The current
		/// index, an out-of-range index or an empty slot are all ignored.
		/// </summary>
		public void SetLeaderIndex (int idx){
			if (this.defenseTeamLeaderIndex != idx) {
				if (idx < this.champsList.ItemsCount) {
					DefenseTeamItem item = (DefenseTeamItem)champsList.GetItem (idx);
					if (item.ChampionData != null)
					{
						TouchEventArgs touchEvent = new TouchEventArgs(TouchEventArgs.TouchType.TYPE_TOUCHEND, 0, Ixtarex.Engine.Vector2.Zero);
						item.DispatchTouchEnd(touchEvent);
					}
				}
			}
		}

		private void CheckForNewLeader(ChampionVO champion, int teamIndex)
		{
			// A fusion level of 0 or below only redraws the skill text.
			if (champion.fusionLevel <= 0)
			{
				RefreshLeaderSkill();
				return;
			}

			// ItemsCount / 5 is integer division, so 5 items give 1 and 12 give 2.
			if (champion.fusionLevel == this.champsList.ItemsCount/5)
			{
				this.RefreshLeaderSkill();
				return; // Do nothing if the fusion is the same
			}

			if (champion.fusionLevel > 1)
			{
				// Avatar IDs from the whole collection that share the candidate's fusion level.
				HashSet<int> avatarIds = new HashSet<int>(
					PlayerProfileBridge.Instance.GetChampionCollection()
					.Where(champ => champ.fusionLevel == champion.fusionLevel)
					.Select(champ => champ.AvatarID));

				// number of copies to fuse
				int copiesCount = champion.fusionLevel + 1;
				bool canFuse = true;
				for (int i = 0; i < this.champsList.ItemsCount; ++i)
				{
					var item = this.champsList.GetItem ((this.defenseTeamLeaderIndex * this.champsList.ItemsCount / 5 + i) % this.champsList.ItemsCount) as DefenseTeamItem;
					var championInSlot = item.ChampionData as ChampionVO;
					if (championInSlot == null)
						continue;

					if (championInSlot.AvatarID == 0)
						continue;

					// The candidate itself also counts, matched by reference.
					if (avatarIds.Contains(championInSlot.AvatarID) || championInSlot == champion)
					{
						if (--copiesCount == 0)
						{
							break;
						}
					}
				}

				// Found enough champions with less fusion to build one with max fusion
				canFuse = copiesCount <= 0;

				// Fuse them if possible
				if (canFuse)
				{
					this.defenseTeamLeaderIndex = teamIndex;
					this.RefreshLeaderSkill();
					return;
				}
				else if (this.defenseTeamLeaderIndex >= teamIndex)
				{
					// Otherwise, try to find the first fusable champ
					DefenseTeamItem item = 
						(DefenseTeamItem) champsList.GetItem(teamIndex);

					// Go through all fusion 
					for (int i = 1; i < this.champsList.ItemsCount; ++i)
					{
						bool wasFound = false;
						for (int j = 0; j < this.champsList.ItemsCount; ++j)
						{
							if(this.champsList.ItemsCount != 5)
								j = j < this.champsList.ItemsCount - 1 ? j : this.champsList.ItemsCount - 1;
							var tempItem = (DefenseTeamItem)champsList.GetItem(j);
							var championInSlot = tempItem.ChampionData as ChampionVO;
							if (championInSlot == null || championInSlot.AvatarID == 0)
								continue;

							if (championInSlot.fusionLevel == i)
							{
								// enough champions with same fusion to fuse the leader?
								int requiredCopies = i + 1;
								int otherchamps = 0;

								// checks for duplicates
								// if this slot is already used, then move to next
								for (int t = 0; t < this.champsList.ItemsCount; ++t)
								{
									var slotItem = (DefenseTeamItem)champsList.GetItem(t);
									if (slotItem.ChampionData != null)
									{
										var otherChampion = (ChampionVO) slotItem.ChampionData;

										if (
											otherChampion.AvatarID == 0 //the champion in slot is the selected one
											|| (otherChampion.fusionLevel != championInSlot.fusionLevel &&
											    otherChampion.fusionLevel != 0))
											continue;
										if (otherChampion.AvatarID == championInSlot.AvatarID)
										{
											if(otherchamps == 0)
											{
												otherchamps++; // don't count the first one
												continue;
											}

											if (--requiredCopies == 0)
											{
												wasFound = true;
												break;
											}
										}
									}  
								}

								if (wasFound)
								{
									// New item found, let's swap leaders
									this.SetLeaderIndex(j);
									return;
								}
							}
							else{
								RefreshLeaderSkill(); // no fusion champions, ensures processed skill is shown
								return;
							}
						}
					}
				}
			}

		}

		public virtual void RemoveChampionFromTeam(ChampionVO champion, TeamSelectionChampionPortrait originalItem)
		{
			RefreshBattleRating();
		}

		public void RefreshLeaderSkill()
		{
			// At index 0 this always takes the redraw branch. Otherwise an empty leader slot hands
			// the leadership, through SetLeaderIndex, to the nearest filled slot at or below index
			// * 2.
			if (this.champsList.ItemsCount > 0 &&
				this.defenseTeamLeaderIndex > 0 &&
				((DefenseTeamItem)this.champsList.GetItem (this.defenseTeamLeaderIndex * this.champsList.ItemsCount / 5)).ChampionData == null) {
				for (int i = Math.Min (this.defenseTeamLeaderIndex * 2, this.champsList.ItemsCount - 1); i >= 0; i--) {
					var currentItem = (DefenseTeamItem)this.champsList.GetItem (i);

					if (currentItem.ChampionData != null)
					{
						this.SetLeaderIndex(i);
						return;
					}
				}
			}else{
				ChampionVO champion = ((ChampionVO)((DefenseTeamItem)this.champsList.GetItem (this.defenseTeamLeaderIndex * this.champsList.ItemsCount / 5)).ChampionData);
				string skillText;

				// Inserts a line break after the sixth character, so the description must be at
				// least 6 characters long.
				skillText = champion != null ? champion.SkillUpgradeDescription.Insert(6, "<br>") : string.Empty;

#pragma warning disable CS0472
				this.tf_leaderSkillValue.Visible = champion != null;
				this.LabelAsset.Visible = champion != null;
#pragma warning restore CS0472

				// X is set to 0 before the text is assigned, then placed from the old X. With a
				// width of 300, a text width of 200 and an old X of 40 it becomes 300 - 200 - 80 =
				// 20.
				float lodXval = tf_leaderSkillValue.label.X;
				tf_leaderSkillValue.label.X = 0;
				this.tf_leaderSkillValue.Text = skillText;
				tf_leaderSkillValue.label.X = tf_leaderSkillValue.Width - tf_leaderSkillValue.label.TextWidth - ((tf_leaderSkillValue.label.TextWidth - lodXval) / 2);
			}
		}

		/// <summary>
		/// Empties every slot of the team; with refresh, the battle rating is worked out again.
		/// </summary>
		private void clearSelectedTeam(bool refresh)
		{
			foreach (DisplayObject slot in champsList.GetItems())
			{
				((DefenseTeamItem)slot).ChampionData = null;
			}
			if (refresh)
			{
				this.RefreshBattleRating();
			}
		}

		/// <summary>
		/// The slot of the team that holds this champion (matched by its unique id); -1 when none does.
		/// </summary>
		private int FindChampionInTeamSelection(ChampionVO champion)
		{
			for (int i = 0; i < this.champsList.ItemsCount; ++i)
			{
				var championInSlot = ((DefenseTeamItem)this.champsList.GetItem (i)).ChampionData as ChampionVO;
				if (championInSlot != null && championInSlot.UniqueID == champion.UniqueID)
				{
					return i;
				}
			}
			return -1;
		}

		private void RefreshBattleRating()
		{
			if (this.refreshMethod != null)
			{
				this.refreshMethod();
				return;
			}
		}

		private void LeaderTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		private void ChooseLeaderCallback(int result)
		{
		}
	}
}
