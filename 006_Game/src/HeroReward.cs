using System;
using System.Collections.Generic;
using Ixtarex.DeltaDNA;
using TrackingStatsType = Ixtarex.DeltaDNA.GameState.Items.Item.StatsType;
using Game.Tracking;


namespace Game
{
	public partial class HeroReward : LevelRewardData, TrackableItem
	{
		bool isAwakened = false;
		public bool Awakened { set { isAwakened = value; } }

		bool isLocked = false;
		public bool Locked { set { isLocked = value; } }

		Element heroElement;
		public Element Element { set { heroElement = value; } }

		CharacterComponent.CharClass heroClass;
		public CharacterComponent.CharClass Class { set { heroClass = value; } }

		public HeroReward()
		{ }

		public HeroReward(PlayerProfileComponent profile, string id, int amount, TrackingSource source)
			: base(id, amount, source)
		{
			ParseId(profile, id);
		}

		/// <summary>
		/// The id is split on '_'. For Locked or Awakened, the third token becomes the hero id and
		/// the fourth must name a CharClass, or Enum.Parse throws. Any other second token leaves
		/// both flags false.
		/// </summary>
		private void ParseId(PlayerProfileComponent profile, string name)
		{
			string[] strings = name.Split('_');
			switch (strings[1])
			{
				case "Locked":
				{
					CharacterComponent.CharClass charClass = (CharacterComponent.CharClass)System.Enum.Parse(typeof(CharacterComponent.CharClass), strings[3]);
					HeroDef hero = profile.GameDatabase.GetHeroDefByClass(charClass);
					hero.HeroID = strings[2];
					isLocked = true;
					Parse(hero.HeroID);
					break;
				}
				case "Awakened":
				{
					CharacterComponent.CharClass charClass = (CharacterComponent.CharClass)System.Enum.Parse(typeof(CharacterComponent.CharClass), strings[3]);
					HeroDef hero = profile.GameDatabase.GetHeroDefByClass(charClass);
					hero.HeroID = strings[2];
					isAwakened = true;
					Parse(hero.HeroID);
					break;
				}
			}
		}

		/// <summary>
		/// This is parsed again on every read and throws if Id is not an ItemName member.
		/// </summary>
		public Game.Tracking.ItemName TrackingId
		{
			get
			{
				return (Game.Tracking.ItemName)Enum.Parse(typeof(Game.Tracking.ItemName), Id);
			}
		}

		public override void Give(PlayerProfileComponent player, List<HeroDef> heroes = null, bool isBonusAllowed = false, InboxMessage msg = null, bool isAutoClaim = false)
		{
			parentEvent = new ItemGainedEvent(TrackingId, Amount, Source, Subsource) { SetAutoClaimed = isAutoClaim, InboxMessageId = msg != null ? msg.Id : "" };
			// With no list, the hero goes straight into the collection. With a list, only the
			// definition for heroClass is appended, and the caller must add it.
			if (heroes == null)
			{
				// addHeroBonus will be for hard cap dupes displays
				AddHeroToCollection(player, addHeroBonus: msg != null, trackingList: new[] { TrackingManager.Instance.HeroesGainedInSession, TrackingManager.Instance.HeroesGainedInPass });
			}
			else
			{
				heroes.Add(player.GameDatabase.GetHeroDefByClass(heroClass));
			}
			TrackingManager.Instance.RecordGainItem(parentEvent as ItemGainedEvent);

			// This runs on both paths, after the gain event is recorded.
			GameData.Instance.Heroideo.CheckVideosToUnlockOnHeroAquired(heroClass, Amount, heroIsNew: isHeroNew);
		}
	}
}
