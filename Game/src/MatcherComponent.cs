/*
 * Defines the matcher component and the item types it builds from JSON player records. The three
 * item constructors walk the same record shape: a "credential" object holding fed_id, and a "_dhc"
 * object whose "snapshot", "ArenaDefense", "GuildwarDefense", "mobaProfile" and "matchers"
 * sub-objects supply the remaining fields. Each key is read only when present, so a missing
 * section leaves its fields at their defaults. The dotted path constants name the same locations
 * from the record root, for example "_dhc.snapshot.Level". MatcherConfig bundles a name list, a
 * limit and a selector, and the component's arena, debug arena and social settings all use it.
 */
using System;
using System.Collections.Generic;

using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game
{
  [Scriptable]
  [Component("Meta/Matcher", false)]
  public class MatcherComponent : Component, IFastAccess
  {
    /// <summary>
    /// Matcher settings in which the name list can only be assigned from outside, while Limit and
    /// Selector can be both read and written.
    /// </summary>
    public class MatcherConfig
    {
      public List<string> Name
      {
        set { name = value; }
      }

      public int Limit
      {
        get { return limit; }
        set { limit = value; }
      }

      public string Selector
      {
        get { return selector; }
        set { selector = value; }
      }

      private List<string> name;

      /// <summary>
      /// Defaults to 0 when never assigned, so nothing here guarantees a positive limit.
      /// </summary>
      private int limit;

      private string selector;
    }

    /// <summary>
    /// Flat view of a player record for arena use, holding identity, snapshot stats, arena defense
    /// heroes and arena score. Unlike the profile and social items, every property here has both a
    /// getter and a setter.
    /// </summary>
    public class MatcherArenaItem
    {
      public MatcherArenaItem()
      {
      }

      /// <summary>
      /// A null value throws on the first ContainsKey. When a key is present but holds a token the
      /// cast cannot convert, such as a string under "credential", the cast throws instead of
      /// skipping the field. Absent keys leave strings and lists null and ints at 0.
      /// </summary>
      public MatcherArenaItem(JObject value)
      {
        if (value.ContainsKey("credential"))
        {
          JObject credsJobj = (JObject)value["credential"];

          if (credsJobj.ContainsKey("fed_id"))
          {
            FedId = (string)credsJobj["fed_id"];
          }
        }

        if (value.ContainsKey("_dhc"))
        {
          JObject dhc = (JObject)value["_dhc"];

          if (dhc.ContainsKey("snapshot"))
          {
            JObject snapshot = (JObject)dhc["snapshot"];

            if (snapshot.ContainsKey("Avatar"))
            {
              Avatar = (string)snapshot["Avatar"];
            }

            if (snapshot.ContainsKey("Level"))
            {
              Level = (int)snapshot["Level"];
            }

            if (snapshot.ContainsKey("PlayerName"))
            {
              PlayerName = (string)snapshot["PlayerName"];
            }

            if (snapshot.ContainsKey("BattleRating"))
            {
              BattleRating = (int)snapshot["BattleRating"];
            }

          }

          if (dhc.ContainsKey("ArenaDefense"))
          {
            JObject arenaDefense = (JObject)dhc["ArenaDefense"];

            if (arenaDefense.ContainsKey("HeroesDefenseListV2"))
            {
              // HeroesDefenseListV2 is a JSON object rather than an array. Its property names are
              // dropped and each value becomes one LoadoutDataSimplified, in the object's property
              // order. For example, {"a":{...},"b":{...}} yields a two-element list, and every
              // value must itself be an object.
              List<LoadoutDataSimplified> d = new List<LoadoutDataSimplified>();
              JObject heroes = (JObject)arenaDefense["HeroesDefenseListV2"];

              foreach (KeyValuePair<string, JToken> pair in heroes)
              {
                JObject value2 = (JObject)pair.Value;
                d.Add(new LoadoutDataSimplified(value2));
              }

              // Assigned only when the key exists, so a record without it leaves the list null
              // rather than empty. Callers must check for null before enumerating.
              HeroesDefenseList = d;
            }

            // The arena score lands in Score here, whereas MatcherPlayerProfileItem keeps the same
            // value in ArenaScore.
            if (arenaDefense.ContainsKey("ArenaScore"))
            {
              Score = (int)arenaDefense["ArenaScore"];
            }
          }
        }
      }

      public string FedId
      {
        get { return fed_id; }
        set { fed_id = value; }
      }

      public List<LoadoutDataSimplified> HeroesDefenseList
      {
        get { return heroesDefenseList; }
        set { heroesDefenseList = value; }
      }

      public string Avatar
      {
        get { return avatar; }
        set { avatar = value; }
      }

      public int Level
      {
        get { return level; }
        set { level = value; }
      }

      public string PlayerName
      {
        get { return playerName; }
        set { playerName = value; }
      }

      public int Score
      {
        get { return score; }
        set { score = value; }
      }

      public int BattleRating
      {
        get { return battleRating; }
        set { battleRating = value; }
      }

      private string fed_id;

      private List<LoadoutDataSimplified> heroesDefenseList;

      private string avatar;

      private int level;

      private string playerName;

      private int score;

      private int battleRating;
    }

    /// <summary>
    /// Response carrying a list of strings. Like GetPlayerProfileResponse, its payload can be set
    /// but not read through this class.
    /// </summary>
    public class MatcherResult : UserInterfaceRequestResponse
    {
      public List<string> Result
      {
        set { result = value; }
      }

      private List<string> result;
    }


    /// <summary>
    /// Fuller player view than MatcherArenaItem. It adds guild-war defense lists, the moba score
    /// and the restricted flag. The JSON constructor never fills clan, rank, league image path,
    /// friend or chat fields, so whoever builds the item must set them afterwards.
    /// </summary>
    public class MatcherPlayerProfileItem
    {

      /// <summary>
      /// The two sides a player is shown on.
      /// </summary>
      public enum UserSide
      {
        BONUS_PLAYER1,
        BONUS_PLAYER2,
      }

      /// <summary>
      /// The side this player is shown on, and his profile component when he is the local player.
      /// </summary>
      public UserSide Side { get; set; }

      [TemplateIgnore]
      public PlayerProfileComponent Profile { get; set; }

      public MatcherPlayerProfileItem()
      {
      }

      /// <summary>
      /// Reads the same credential, snapshot and arena sections as MatcherArenaItem with the same
      /// null and cast behaviour, then continues into three further "_dhc" sections.
      /// </summary>
      public MatcherPlayerProfileItem(JObject value)
      {
        if (value.ContainsKey("credential"))
        {
          JObject credsJobj = (JObject)value["credential"];

          if (credsJobj.ContainsKey("fed_id"))
          {
            FedId = (string)credsJobj["fed_id"];
          }
        }

        if (value.ContainsKey("_dhc"))
        {
          JObject dhc = (JObject)value["_dhc"];

          if (dhc.ContainsKey("snapshot"))
          {
            JObject snapshot = (JObject)dhc["snapshot"];

            if (snapshot.ContainsKey("Avatar"))
            {
              Avatar = (string)snapshot["Avatar"];
            }

            if (snapshot.ContainsKey("Level"))
            {
              Level = (int)snapshot["Level"];
            }

            if (snapshot.ContainsKey("PlayerName"))
            {
              PlayerName = (string)snapshot["PlayerName"];
            }

            if (snapshot.ContainsKey("BattleRating"))
            {
              BattleRating = (int)snapshot["BattleRating"];
            }
          }

          if (dhc.ContainsKey("ArenaDefense"))
          {
            JObject arenaDefense = (JObject)dhc["ArenaDefense"];

            if (arenaDefense.ContainsKey("HeroesDefenseListV2"))
            {
              List<LoadoutDataSimplified> d = new List<LoadoutDataSimplified>();
              JObject heroes = (JObject)arenaDefense["HeroesDefenseListV2"];

              foreach (KeyValuePair<string, JToken> pair in heroes)
              {
                JObject value2 = (JObject)pair.Value;
                d.Add(new LoadoutDataSimplified(value2));
              }

              HeroesDefenseList = d;
            }

            if (arenaDefense.ContainsKey("ArenaScore"))
            {
              // Stored as ArenaScore, the same JSON value that MatcherArenaItem puts in Score.
              ArenaScore = (int)arenaDefense["ArenaScore"];
            }
          }

          // The two guild-war lists come from "HeroesDefenseList" and "HeroesDefenseList2",
          // without the V2 suffix used for arena. They are built with the same key-dropping loop,
          // and each stays null when its key is absent.
          if (dhc.ContainsKey("GuildwarDefense"))
          {
            JObject guildwarDefense = (JObject)dhc["GuildwarDefense"];

            if (guildwarDefense.ContainsKey("HeroesDefenseList"))
            {
              List<LoadoutDataSimplified> d = new List<LoadoutDataSimplified>();
              JObject heroes = (JObject)guildwarDefense["HeroesDefenseList"];

              foreach (KeyValuePair<string, JToken> pair in heroes)
              {
                JObject value2 = (JObject)pair.Value;
                d.Add(new LoadoutDataSimplified(value2));
              }

              GuildwarDefenseList1 = d;
            }

            if (guildwarDefense.ContainsKey("HeroesDefenseList2"))
            {
              List<LoadoutDataSimplified> d = new List<LoadoutDataSimplified>();
              JObject heroes = (JObject)guildwarDefense["HeroesDefenseList2"];

              foreach (KeyValuePair<string, JToken> pair in heroes)
              {
                JObject value2 = (JObject)pair.Value;
                d.Add(new LoadoutDataSimplified(value2));
              }

              GuildwarDefenseList2 = d;
            }
          }

          if (dhc.ContainsKey("mobaProfile"))
          {
            JObject mobaProfile = (JObject)dhc["mobaProfile"];

            // The EloScore value from "mobaProfile" becomes MobaScore; a record without it leaves
            // MobaScore at 0.
            if (mobaProfile.ContainsKey("EloScore"))
            {
              MobaScore = (int)mobaProfile["EloScore"];
            }
          }

          if (dhc.ContainsKey("matchers"))
          {
            JObject dhcMatchers = (JObject)dhc["matchers"];

            // The (bool) cast expects a JSON boolean, and an absent key leaves the flag false.
            if (dhcMatchers.ContainsKey("isRestricted"))
            {
              IsRestricted = (bool)dhcMatchers["isRestricted"];
            }
          }

        }
      }

      /// <summary>
      /// From here on, every property of this class is write-only, so outside code can fill these
      /// values but cannot read them back through the class.
      /// </summary>
      public string FedId
      {
        set { fed_id = value; }
      }

      public string Avatar
      {
        set { avatar = value; }
      }

      public int Level
      {
        set { level = value; }
      }

      public string PlayerName
      {
        set { playerName = value; }
      }

      public int BattleRating
      {
        set { battleRating = value; }
      }

      public string ClanId
      {
        set { clanId = value; }
      }

      public int ArenaScore
      {
        set { arenaScore = value; }
      }

      public string ArenaLeagueImagePath
      {
        set { arenaLeagueImagePath = value; }
      }

      public int ArenaRank
      {
        set { arenaRank = value; }
      }

      public int MobaScore
      {
        set { mobaScore = value; }
      }

      public string MobaLeagueImagePath
      {
        set { mobaLeagueImagePath = value; }
      }

      public int MobaRank
      {
        set { mobaRank = value; }
      }

      public bool IsFriend
      {
        set { isFriend = value; }
      }

      public bool IsRestricted
      {
        set { isRestricted = value; }
      }

      /// <summary>
      /// Writes to chatAvailable despite the different property name, so searches for one name will
      /// not find the other.
      /// </summary>
      public bool isChatAvailable
      {
        set { chatAvailable = value; }
      }

      public PublicClanInfo ClanInfo
      {
        set { clanInfo = value; }
      }

      public List<LoadoutDataSimplified> HeroesDefenseList
      {
        set { heroesDefenseList = value; }
      }

      public List<LoadoutDataSimplified> GuildwarDefenseList1
      {
        set { guildwarDefenseList1 = value; }
      }

      public List<LoadoutDataSimplified> GuildwarDefenseList2
      {
        set { guildwarDefenseList2 = value; }
      }

      private string fed_id;

      private string avatar;

      private int level;

      private string playerName;

      private int battleRating;

      private string clanId;

      private int arenaScore;

      private string arenaLeagueImagePath;

      private int arenaRank;

      private int mobaScore;

      private string mobaLeagueImagePath;

      private int mobaRank;

      private bool isFriend;

      private bool isRestricted;

      private bool chatAvailable;

      private PublicClanInfo clanInfo;

      private List<LoadoutDataSimplified> heroesDefenseList;

      private List<LoadoutDataSimplified> guildwarDefenseList1;

      private List<LoadoutDataSimplified> guildwarDefenseList2;
    }

    /// <summary>
    /// Lightweight player view built from the credential and snapshot sections only. RepId and
    /// Level are the only properties outside code can read back.
    /// </summary>
    public class MatcherSocialItem
    {

      public MatcherSocialItem()
      {
      }

      public MatcherSocialItem(JObject value)
      {
        if (value.ContainsKey("credential"))
        {
          JObject credsJobj = (JObject)value["credential"];

          if (credsJobj.ContainsKey("fed_id"))
          {
            FedId = (string)credsJobj["fed_id"];
          }
        }

        if (value.ContainsKey("_dhc"))
        {
          JObject dhc = (JObject)value["_dhc"];

          if (dhc.ContainsKey("snapshot"))
          {
            JObject snapshot = (JObject)dhc["snapshot"];

            if (snapshot.ContainsKey("Avatar"))
            {
              Avatar = (string)snapshot["Avatar"];
            }

            if (snapshot.ContainsKey("Level"))
            {
              Level = (int)snapshot["Level"];
            }

            if (snapshot.ContainsKey("PlayerName"))
            {
              PlayerName = (string)snapshot["PlayerName"];
            }

            // ChampionRep fills only the RepId string. RepHero is never set by this constructor
            // and stays null until a caller assigns it.
            if (snapshot.ContainsKey("ChampionRep"))
            {
              RepId = (string)snapshot["ChampionRep"];
            }
          }
        }
      }

      public string FedId
      {
        set { fed_id = value; }
      }

      public string Avatar
      {
        set { avatar = value; }
      }

      public string RepId
      {
        set { repId = value; }
        get { return repId; }
      }

      public LoadoutDataSimplified RepHero
      {
        set { repHero = value; }
      }

      public int Level
      {
        set { level = value; }
        get { return level; }
      }

      public string PlayerName
      {
        set { playerName = value; }
      }

      private string fed_id;

      private string avatar;

      private string repId;

      private LoadoutDataSimplified repHero;

      private int level;

      private string playerName;
    }

    /// <summary>
    /// Single-segment selector names. The path constants below join such segments with ".", so
    /// SNAPSHOT_PATH evaluates to "_dhc.snapshot". The constructors in this class use literal
    /// strings with the same values instead of these constants.
    /// </summary>
    public const string GAME_SELECTOR = "_dhc";

    public const string SNAPSHOT_SELECTOR = "snapshot";

    public const string MATCHERS_SELECTOR = "matchers";

    public const string SNAPSHOT_PATH = "_dhc" + "." + "snapshot";

    public const string MATCHERS_PATH = "_dhc" + "." + "matchers";

    public const string ARENA_DEFENSE_PATH = "_dhc" + "." + "ArenaDefense";

    public const string GUILDWAR_DEFENSE_PATH = "_dhc" + "." + "GuildwarDefense";

    public const string MOBA_PATH = "_dhc" + "." + "mobaProfile";

    /// <summary>
    /// Root-level keys: the constructors find fed_id under "credential". FED_ID_KEY below points at
    /// a different location, "_dhc.snapshot.FedId".
    /// </summary>
    public const string ROOT_FED_ID_KEY = "fed_id";

    public const string ROOT_CREDENTIAL_KEY = "credential";

    /// <summary>
    /// Each key is built as path plus "." plus field name. PLAYER_NAME_KEY therefore evaluates to
    /// "_dhc.snapshot.PlayerName", the same location the constructors read for PlayerName.
    /// </summary>
    public const string FED_ID_KEY = "_dhc" + "." + "snapshot" + "." + "FedId";

    public const string PLAYER_NAME_KEY = "_dhc" + "." + "snapshot" + "." + "PlayerName";

    public const string LEVEL_KEY = "_dhc" + "." + "snapshot" + "." + "Level";

    public const string AVATAR_KEY = "_dhc" + "." + "snapshot" + "." + "Avatar";

    public const string REP_HERO_KEY = "_dhc" + "." + "snapshot" + "." + "ChampionRep";

    public const string BATTLE_RATING_KEY = "_dhc" + "." + "snapshot" + "." + "BattleRating";

    public const string SEARCHNAME_KEY = "_dhc" + "." + "snapshot" + "." + "SearchName";

    public const string ALIAS_KEY = "_dhc" + "." + "snapshot" + "." + "Alias";

    public const string MATCHER_DEV_KEY = "_dhc" + "." + "matchers" + "." + "isDevelopper";

    public const string LAST_LOGIN_KEY = "_dhc" + "." + "snapshot" + "." + "LastLogin";

    /// <summary>
    /// Unlike the "_dhc" keys, these sit at the record root with no prefix.
    /// </summary>
    public const string COUNTRY = "country";

    public const string BIRTHDATE = "birthdate";

    public const string CLAN_KEY = "clan";

    /// <summary>
    /// Already contains its own dot, so it addresses the id field inside "pending_clan" rather than
    /// a root key named with a dot.
    /// </summary>
    public const string PENDING_CLAN_KEY = "pending_clan.id";

    /// <summary>
    /// Ends in HeroesDefenseListV2, matching the arena list the constructors parse. The two
    /// guild-war keys below likewise match the names used for GuildwarDefenseList1 and
    /// GuildwarDefenseList2.
    /// </summary>
    public const string ARENA_DEFENSE_KEY = "_dhc" + "." + "ArenaDefense" + "." + "HeroesDefenseListV2";

    public const string ARENA_SCORE_KEY = "_dhc" + "." + "ArenaDefense" + "." + "ArenaScore";

    public const string ARENA_DEFENSE_TEAM_ID_KEY = "_dhc" + "." + "snapshot" + "." + "DefenseTeamId";

    /// <summary>
    /// This key points to "_dhc.ArenaDefenseLoadout", a sibling of "ArenaDefense", not to a field
    /// nested inside it. GUILDWAR_DEFENSE_LOADOUT_KEY follows the same pattern for guild war.
    /// </summary>
    public const string ARENA_DEFENSE_LOADOUT = "_dhc" + "." + "ArenaDefenseLoadout";

    public const string IS_ARENA_UNLOCKED_KEY = "_dhc" + "." + "ArenaDefense" + "." + "IsArenaUnlock";

    public const string GUILDWAR_DEFENSE_KEY = "_dhc" + "." + "GuildwarDefense" + "." + "HeroesDefenseList";

    public const string GUILDWAR_DEFENSE_KEY_2 = "_dhc" + "." + "GuildwarDefense" + "." + "HeroesDefenseList2";

    public const string GUILDWAR_DEFENSE_LOADOUT_KEY = "_dhc" + "." + "GuildwarDefenseLoadout";

    /// <summary>
    /// Same location the profile constructor reads for MobaScore, written as a path from the root.
    /// </summary>
    public const string MOBA_SCORE_KEY = "_dhc" + "." + "mobaProfile" + "." + "EloScore";

    /// <summary>
    /// Same location the profile constructor reads for IsRestricted. MATCHER_DEV_KEY sits beside it
    /// under "_dhc.matchers".
    /// </summary>
    public const string IS_RESTRICTED_KEY = "_dhc" + "." + "matchers" + "." + "isRestricted";

    public const string TRANSPORTS_KEY = "available_transports";

    public const string LANGUAGE_KEY = "language";

    public const int ArenaMatcherVersion = 1;

    /// <summary>
    /// Static and get-only, so one value is shared by all component instances and cannot be
    /// replaced from outside.
    /// </summary>
    public static MatcherConfig SocialMatcherConfig { get; }

    /// <summary>
    /// Arena and debug arena settings are separate public instances of the same config shape.
    /// Changing one has no effect on the other.
    /// </summary>
    public MatcherConfig ArenaMatcherConfig;

    public MatcherConfig DebugArenaMatcherConfig;

    public string PlayerProfileSelector;

    private static Dictionary<FastTokenKey, int> __FastAccessMap;
    
    void IFastAccess.SetFastValue(int token, int level, object value)
    {
    }
  }
}
