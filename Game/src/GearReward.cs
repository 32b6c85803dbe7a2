/*
 * Turns a gear reward into gear in the player's inventory. Its write-only properties fill private
 * fields, and ParseId, run by the id constructor, reads an underscore-separated id into slot, set,
 * rarity and stats, where a later token overwrites an earlier one of the same kind. Neither path
 * builds gearInstance. It comes only through the Instance setter. Give adds that instance to the
 * inventory, and TrackingId is derived from it.
 */
using System.Collections.Generic;
using Ixtarex.Templates;
using Game.Tracking;

namespace Game
{
	using GearRarity = Rarity.Type;

	public class GearReward : LevelRewardData, GearTrackableItem
	{
		/// <summary>
		/// The declaration order fixes the slotIndex that ParseId stores: Helm 0, Shoulder 1,
		/// Pendant 2, Glove 3, Armor 4, Bracer 5.
		/// </summary>
		enum SlotType
		{
			Helm,
			Shoulder,
			Pendant,
			Glove,
			Armor,
			Bracer
		};
		public enum SetType
		{
			Vital,
			Brutal,
			Rapid,
			Keen,
			Precise,
			Mortal,
			Sturdy,
			Warding,
			Dazzling,
			Vampiric,
			Adept,
			Hallowed,
			Resilient,
			Withering,
			Blighted,
			Mai,
			Kyo,
			Martial,
			Enduring,
			Potent,
			Stalwart,
			Agile
		};
		enum RarityType
		{
			Common,
			Uncommon,
			Rare,
			Epic,
			Legendary
		}
		Rarity.Type rarity;
		public Rarity.Type Rarity { set { rarity = value; } }

		GearSetData.Type set;
		public GearSetData.Type GearSet { set { set = value; } }

		int slotIndex;
		public int SlotIndex { set { slotIndex = value; } }

		[TemplateIgnore(true)]
		public int DisplaySlotIndex { set; private get; }

		GearStatsType mainStatType;
		public GearStatsType MainStatsType { set { mainStatType = value; } }

		bool generateFixedSubStats;
		public bool GenerateFixedSubStats { set { generateFixedSubStats = value; } }

		GearStatsType statType0;
		/// <summary>
		/// InnateStatsType and SubStat1 to SubStat4 write statType0 to statType4 and their values,
		/// and ParseId fills slots 0 to 3 from id tokens 1 to 4.
		/// </summary>
		public GearStatsType InnateStatsType { set { statType0 = value; } }

		float statValue0;
		public float InnateStatsValue { set { statValue0 = value; } }

		GearStatsType statType1;
		public GearStatsType SubStat1Type { set { statType1 = value; } }

		float statValue1;
		public float SubStat1Value { set { statValue1 = value; } }

		GearStatsType statType2;
		public GearStatsType SubStat2Type { set { statType2 = value; } }

		float statValue2;
		public float SubStat2Value { set { statValue2 = value; } }

		GearStatsType statType3;
		public GearStatsType SubStat3Type { set { statType3 = value; } }

		float statValue3;
		public float SubStat3Value { set { statValue3 = value; } }

		GearStatsType statType4;
		public GearStatsType SubStat4Type { set { statType4 = value; } }

		float statValue4;
		public float SubStat4Value { set { statValue4 = value; } }

		GearInstance gearInstance;
		public GearInstance Instance { set { gearInstance = value; } }

		public GearReward()
		{ }

		public GearReward(PlayerProfileComponent profile, string id, int amount, TrackingSource source)
			: base(id, amount, source)
		{
			ParseId(profile, id);
		}

		/// <summary>
		/// Splits s on the first character of stat, then reads the left part as a GearStatsType
		/// member name and the right part as an integer. With "+", "X+12" gives the member named X
		/// and the value 12. An unknown name or a non-numeric value throws.
		/// </summary>
		static void GetStat(string s, string stat, out GearStatsType statType, out int statValue)
		{
			string[] strSplit = s.Split(stat[0]);
			statType = (GearStatsType)System.Enum.Parse(typeof(GearStatsType), strSplit[0]);
			statValue = int.Parse(strSplit[1]);
		}

		void ParseId(PlayerProfileComponent profile, string name)
		{
			// Token 0 is skipped. Each later token is matched against the slot, set and rarity
			// names by exact, case-sensitive comparison, and any other token falls to the stat
			// branch.
			string[] strSplit = name.Split('_');

			// SlotIndex is useful for displaying gear reward in the reward popup -> used by the "Try" sequence
			for (int i = 1; i < strSplit.Length; i++)
			{
				switch (strSplit[i])
				{
					case "Helm":
						slotIndex = (int)SlotType.Helm;
						break;

					case "Shoulder":
						slotIndex = (int)SlotType.Shoulder;
						break;

					case "Pendant":
						slotIndex = (int)SlotType.Pendant;
						break;

					case "Glove":
						slotIndex = (int)SlotType.Glove;
						break;

					case "Armor":
						slotIndex = (int)SlotType.Armor;
						break;

					case "Bracer":
						slotIndex = (int)SlotType.Bracer;
						break;

					case "Vital":
						set = GearSetData.Type.Vital;
						break;

					case "Brutal":
						set = GearSetData.Type.Brutal;
						break;

					case "Rapid":
						set = GearSetData.Type.Rapid;
						break;

					case "Keen":
						set = GearSetData.Type.Keen;
						break;

					case "Precise":
						set = GearSetData.Type.Precise;
						break;

					case "Mortal":
						set = GearSetData.Type.Mortal;
						break;

					case "Sturdy":
						set = GearSetData.Type.Sturdy;
						break;

					case "Warding":
						set = GearSetData.Type.Warding;
						break;

					case "Dazzling":
						set = GearSetData.Type.Dazzling;
						break;

					case "Vampiric":
						set = GearSetData.Type.Vampiric;
						break;

					case "Adept":
						set = GearSetData.Type.Adept;
						break;

					case "Hallowed":
						set = GearSetData.Type.Hallowed;
						break;

					case "Resilient":
						set = GearSetData.Type.Resilient;
						break;

					case "Withering":
						set = GearSetData.Type.Withering;
						break;

					case "Blighted":
						set = GearSetData.Type.Blighted;
						break;

					case "Common":
						rarity = GearRarity.Common;
						break;

					case "Uncommon":
						// Two id names differ from their Rarity.Type members: Uncommon gives Magic
						// and Epic gives Hero.
						rarity = GearRarity.Magic;
						break;

					case "Rare":
						rarity = GearRarity.Rare;
						break;

					case "Epic":
						rarity = GearRarity.Hero;
						break;

					case "Legendary":
						rarity = GearRarity.Legendary;
						break;

					case "Mai":
						set = GearSetData.Type.Mai;
						break;

					case "Kyo":
						set = GearSetData.Type.Kyo;
						break;

					case "Martial":
						set = GearSetData.Type.Martial;
						break;

					case "Enduring":
						set = GearSetData.Type.Enduring;
						break;

					case "Potent":
						set = GearSetData.Type.Potent;
						break;

					case "Stalwart":
						set = GearSetData.Type.Stalwart;
						break;

					case "Agile":
						set = GearSetData.Type.Agile;
						break;

					default:
						// Only tokens 1 to 4 are read as stats, each into the slot of its
						// position, so token 1 sets the innate stat and tokens 2 to 4 set sub
						// stats 1 to 3. An unmatched token from position 5 on is ignored.
						if (i < 5)
						{
							// Drops the first and last characters, so "[X+12]" becomes "X+12",
							// while "[]" leaves an empty string and the token is skipped.
							strSplit[i] = strSplit[i].Substring(1, strSplit[i].Length - 2);	// Remove brackets
							if (strSplit[i].Length == 0)
								break;

							GearStatsType statType;
							int statValue;
							GetStat(strSplit[i], "+", out statType, out statValue);

							// Stat1 stat and value are optionals so pick them up with a testing on length of string
							if (i == 1 && strSplit[i].Length > 0)
							{
								statType0 = statType;
								statValue0 = statValue;
							}
							else if (i == 2 && strSplit[i].Length > 0)
							{
								statType1 = statType;
								statValue1 = statValue;
							}
							else if (i == 3 && strSplit[i].Length > 0)
							{
								statType2 = statType;
								statValue2 = statValue;
							}
							else if (i == 4 && strSplit[i].Length > 0)
							{
								statType3 = statType;
								statValue3 = statValue;
							}
						}
						break;
				}
			}
		}

		public string TrackingId
		{
			get
			{
				return GearDataComponent.TrackingIdFromGearInstance(gearInstance);
			}
		}

		public override void Give(PlayerProfileComponent player, List<HeroDef> heroes = null, bool isBonusAllowed = false, InboxMessage msg = null, bool isAutoClaim = false)
		{
			parentEvent = new ItemGainedEvent(TrackingId, Amount, Source, Subsource) { SetAutoClaimed = isAutoClaim, InboxMessageId = msg != null ? msg.Id : "" };
			// Gear from the shop is added with onDrop set. On a null return nothing is tracked,
			// not even the gain event built above.
			GearInstance inst = player.GearData.AddGearToGearInventory(gearInstance, onDrop: Source == TrackingSource.Shop);
			// A full gear inventory refuses the gear.
			if (inst == null)
				return;
			int score = inst.GearScore;
			// The condition passed is gear score >= the range value. When it holds, that range's
			// session results are incremented by one, keyed by the inbox message id, or by the
			// source name when there is no message.
			score.CompareRangeToCondition(TrackingManager.Instance.RangeMinScore,
				(val, condition) => val >= condition,
				(trackScoreMinMax) => trackScoreMinMax.Item2.InSessionJson.FromJson<IncrementResults>().IncrementByMessageIdOrSubsource(msg != null ? msg.Id : Source.ToString(), 1));

			// Flags the instance the inventory returned, not the reward's own field.
			inst.IsNew = true;

			TrackingManager.Instance.RecordGainItem(parentEvent as ItemGainedEvent);
		}
	}
}
