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

		/// <summary>
		/// Id of the hero the reward names (null: a hero of its class).
		/// </summary>
		string heroId;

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
				case "Unlocked":
				{
					Parse(strings[2]);
					break;
				}
			}
		}

		/// <summary>
		/// The reward gives the hero of that id: its class and element are read from the champions
		/// table.
		/// </summary>
		private void Parse(string id)
		{
			heroId = id;
			foreach (HeroData data in GameDatabase.Instance.Heroes)
			{
				if (data.HeroID == id)
				{
					heroClass = data.CharacterClass;
					heroElement = data.Element;
					break;
				}
			}
		}

		/// <summary>
		/// Puts the reward's hero into the player's collection: a HeroDef of the reward's class
		/// (with the reward's hero id when it names one), locked as the reward says, is added to
		/// the player's heroes and acquired now, and its id is noted in each tracking list.
		/// addHeroBonus: the hero comes with an inbox message (the hard-cap duplicates display).
		/// </summary>
		private void AddHeroToCollection(PlayerProfileComponent player, bool addHeroBonus, List<string>[] trackingList)
		{
			HeroDef hero = player.GameDatabase.GetHeroDefByClass(heroClass);
			if (heroId != null)
				hero.HeroID = heroId;
			hero.IsLocked = isLocked;
			player.Heroes.Add(hero);
			player.AcquireHero(hero, DateTime.Now);
			foreach (List<string> list in trackingList)
				list.Add(hero.HeroID);
		}

		/// <summary>
		/// This is parsed again on every read; an Id that names no ItemName member (a rolled hero's
		/// "Hero_..." id) gives the default, as the currency rewards' ItemName does.
		/// </summary>
		public Game.Tracking.ItemName TrackingId
		{
			get
			{
				return Game.Tracking.TrackingNames.GetItemName(Id);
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
			player.MyHeroReward?.Invoke(player, this);
		}
	}
}
