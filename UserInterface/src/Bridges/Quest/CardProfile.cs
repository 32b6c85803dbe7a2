using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Menus.PowerUp;

namespace UserInterface.Bridges.Quest
{
	/// <summary>
	/// The champion card's profile as a quest redirection opens it.
	/// </summary>
	public static class CardProfile
	{
		/// <summary>
		/// Which champion's card to show and on which tab (CARDS, INFO, LEVEL), by key: the
		/// champion-selection (power-up) screen's params. The champion named is the one whose
		/// experience goes up (its rank, on the INFO tab), the profile's other champions its
		/// materials.
		/// </summary>
		public class CardTabVO : Game.PowerUpParams
		{
			public const string KEY_CHAMPION_ID = "KEY_CHAMPION_ID";
			public const string KEY_LEVEL_UPDATED = "KEY_LEVEL_UPDATED";
			public const string KEY_TARGET_TAB = "KEY_TARGET_TAB";

			public Dictionary<string, object> Dict { get; set; }

			private List<ChampionVO> _champions;

			public CardTabVO()
			{
				materialIds = new List<int>();
				showStats = new List<Game.Stats.Type> { Game.Stats.Type.Health, Game.Stats.Type.Attack, Game.Stats.Type.Defense, Game.Stats.Type.AttackSpeed, Game.Stats.Type.CritRate, Game.Stats.Type.CritDamage };
			}

			public override PowerUpModes activeMode
			{
				get { return Dict != null && Dict.TryGetValue(KEY_TARGET_TAB, out object tab) && (string)tab == "INFO" ? PowerUpModes.EVOLUTION : PowerUpModes.POWERUP; }
			}

			/// <summary>
			/// The profile's champion of the id the card names (its unique id, or its hero's id).
			/// </summary>
			public override ChampionVO experienceSourceChampion
			{
				get
				{
					string id = Dict != null && Dict.TryGetValue(KEY_CHAMPION_ID, out object value) ? value?.ToString() : null;
					return id == null ? null : Champions().Find(champion => champion.UniqueID.ToString() == id || champion.HeroID == id);
				}
			}

			/// <summary>
			/// The profile's champions but the one the card names, the same list each time.
			/// </summary>
			public override List<ChampionVO> champions
			{
				get
				{
					if (_champions == null)
					{
						ChampionVO source = experienceSourceChampion;
						_champions = Champions().FindAll(champion => source == null || champion.UniqueID != source.UniqueID);
					}
					return _champions;
				}
			}

			private static List<ChampionVO> Champions()
			{
				return InventoryBridge.Instance.GetChampions();
			}
		}
	}
}
