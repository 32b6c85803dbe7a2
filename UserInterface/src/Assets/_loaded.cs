/*
 * Declares a single type whose only members are public static string fields. There is no explicit
 * constructor, no initializer and no method, so every field holds null until other code assigns
 * it, and then keeps whatever was last written. The fields are static, so each name has exactly
 * one value for the whole process, and that value is read and written through the type name rather
 * than through an instance. The names come in runs that share a prefix or a suffix such as _big,
 * _legendary, _awk, _awakened, SNK, _sa or _chinese; the comments below describe each run and the
 * entries that break its pattern.
 */
namespace UserInterface.Assets
{
	/// <summary>
	/// The class is not declared static, so new _loaded() compiles, but the resulting object has no
	/// instance members and reaches nothing the type name does not already reach. No code here
	/// checks or sets any field, so every reader must handle a field that is still null, and must
	/// not assume another field was set just because a related one was.
	/// </summary>
	public class _loaded
	{
		/// <summary>
		/// currencies and textIcon come before the prefixed runs and share no suffix pattern with
		/// any other field. References to these fields are bound by name at compile time, so
		/// renaming one turns every use of the old name into a compile error rather than a silent
		/// null.
		/// </summary>
		public static string currencies;

		public static string textIcon;

		/// <summary>
		/// Every buff_ field in this run has a partner with the same name plus _big. Each is a
		/// separate field: assigning buff_attack_speed_up leaves buff_attack_speed_up_big null
		/// until it is assigned on its own.
		/// </summary>
		public static string buff_attack_speed_up;

		public static string buff_attack_speed_up_big;

		/// <summary>
		/// buff_boss_hp_shield is not one of the buff_hp_shield variants further down, because the
		/// extra word sits inside the name. A name that begins with buff_hp_shield never matches
		/// it.
		/// </summary>
		public static string buff_boss_hp_shield;

		public static string buff_boss_hp_shield_big;

		public static string buff_cooldown;

		public static string buff_cooldown_big;

		public static string buff_crit_up;

		public static string buff_crit_up_big;

		public static string buff_damage_reflection;

		public static string buff_damage_reflection_big;

		public static string buff_defense_up;

		public static string buff_defense_up_big;

		public static string buff_endure;

		public static string buff_endure_big;

		public static string buff_enrage;

		public static string buff_enrage_big;

		public static string buff_haste;

		public static string buff_haste_big;

		/// <summary>
		/// Where a buff has a legendary form, it takes four fields in a fixed order: plain, _big,
		/// _legendary, _legendary_big. The five buffs with this shape are hitshield, hp_shield,
		/// invulnerability, strength and toughness, and a new legendary buff keeps the pattern only
		/// if it adds all four.
		/// </summary>
		public static string buff_hitshield;

		public static string buff_hitshield_big;

		public static string buff_hitshield_legendary;

		public static string buff_hitshield_legendary_big;

		/// <summary>
		/// buff_hp_shield and its three variants are a separate set from buff_boss_hp_shield, which
		/// comes earlier, and from buff_magic_shield, which comes later. Assigning one shield field
		/// does not fill in any of the others.
		/// </summary>
		public static string buff_hp_shield;

		public static string buff_hp_shield_big;

		public static string buff_hp_shield_legendary;

		public static string buff_hp_shield_legendary_big;

		public static string buff_immunity;

		public static string buff_immunity_big;

		/// <summary>
		/// buff_invulnerability follows the four-field legendary shape. invulnerability and its
		/// _legendary form also appear later, without the buff_ prefix, as separate fields.
		/// </summary>
		public static string buff_invulnerability;

		public static string buff_invulnerability_big;

		public static string buff_invulnerability_legendary;

		public static string buff_invulnerability_legendary_big;

		public static string buff_magic_shield;

		public static string buff_magic_shield_big;

		public static string buff_offense_up;

		public static string buff_offense_up_big;

		public static string buff_regeneration;

		public static string buff_regeneration_big;

		/// <summary>
		/// buff_strength and buff_toughness are the last two four-field sets in the buff_ run. The
		/// plain strength and toughness names near the end of the class are separate fields with no
		/// _big or _legendary partners.
		/// </summary>
		public static string buff_strength;

		public static string buff_strength_big;

		public static string buff_strength_legendary;

		public static string buff_strength_legendary_big;

		public static string buff_toughness;

		public static string buff_toughness_big;

		public static string buff_toughness_legendary;

		public static string buff_toughness_legendary_big;

		/// <summary>
		/// debuff_accuracy is the only debuff_ name with no _big partner. Every other field in the
		/// debuff_ run comes paired with a _big form, and lower_acc, much further down, is a
		/// separate field.
		/// </summary>
		public static string debuff_accuracy;

		public static string debuff_attack_speed_down;

		public static string debuff_attack_speed_down_big;

		/// <summary>
		/// debuff_blight opens the legendary debuff sets. The debuff_ names with the four-field
		/// plain, _big, _legendary, _legendary_big shape are blight, block, glancing,
		/// mortal_wounds, offense_down, silence and withering.
		/// </summary>
		public static string debuff_blight;

		public static string debuff_blight_big;

		public static string debuff_blight_legendary;

		public static string debuff_blight_legendary_big;

		public static string debuff_blind;

		public static string debuff_blind_big;

		/// <summary>
		/// debuff_block and its legendary variants are separate from blockbuff and
		/// blockbuff_legendary near the end of the class. The words are the same, but the order
		/// differs, so the names differ.
		/// </summary>
		public static string debuff_block;

		public static string debuff_block_big;

		public static string debuff_block_legendary;

		public static string debuff_block_legendary_big;

		public static string debuff_defense_down;

		public static string debuff_defense_down_big;

		/// <summary>
		/// debuff_dot has a _big partner but no legendary form. No other field in the class
		/// contains dot as a separate word.
		/// </summary>
		public static string debuff_dot;

		public static string debuff_dot_big;

		public static string debuff_fear;

		public static string debuff_fear_big;

		public static string debuff_glancing;

		public static string debuff_glancing_big;

		public static string debuff_glancing_legendary;

		public static string debuff_glancing_legendary_big;

		public static string debuff_immobilize;

		public static string debuff_immobilize_big;

		public static string debuff_marked;

		public static string debuff_marked_big;

		/// <summary>
		/// debuff_mortal_wounds keeps the four-field legendary shape. The later mortal and
		/// mortal_legendary fields are two more, separate names.
		/// </summary>
		public static string debuff_mortal_wounds;

		public static string debuff_mortal_wounds_big;

		public static string debuff_mortal_wounds_legendary;

		public static string debuff_mortal_wounds_legendary_big;

		/// <summary>
		/// debuff_motion_bomb_legendary and its _big partner have no plain debuff_motion_bomb
		/// before them. This effect exists here only in legendary form, unlike the other legendary
		/// debuff sets, which each start from a plain pair.
		/// </summary>
		public static string debuff_motion_bomb_legendary;

		public static string debuff_motion_bomb_legendary_big;

		public static string debuff_offense_down;

		public static string debuff_offense_down_big;

		public static string debuff_offense_down_legendary;

		public static string debuff_offense_down_legendary_big;

		public static string debuff_provoke;

		public static string debuff_provoke_big;

		/// <summary>
		/// debuff_shred_defense, the later shred_defense and def_shred are three separate fields.
		/// Assigning any one of them leaves the other two unchanged.
		/// </summary>
		public static string debuff_shred_defense;

		public static string debuff_shred_defense_big;

		/// <summary>
		/// debuff_silence follows the four-field legendary shape. silence and silence_legendary
		/// near the end are a separate pair without _big forms.
		/// </summary>
		public static string debuff_silence;

		public static string debuff_silence_big;

		public static string debuff_silence_legendary;

		public static string debuff_silence_legendary_big;

		public static string debuff_sleep;

		public static string debuff_sleep_big;

		public static string debuff_slow;

		public static string debuff_slow_big;

		/// <summary>
		/// debuff_stun, debuff_vulnerability and debuff_weakness each have only the plain and _big
		/// forms. Of these, stun and weakness also appear later as plain names.
		/// </summary>
		public static string debuff_stun;

		public static string debuff_stun_big;

		public static string debuff_vulnerability;

		public static string debuff_vulnerability_big;

		public static string debuff_weakness;

		public static string debuff_weakness_big;

		/// <summary>
		/// debuff_withering is the last debuff_ set and ends the effect names. The PascalCase item
		/// names start right after it.
		/// </summary>
		public static string debuff_withering;

		public static string debuff_withering_big;

		public static string debuff_withering_legendary;

		public static string debuff_withering_legendary_big;

		/// <summary>
		/// ChaosOrb and ChaosOrbShard begin the PascalCase names. The dragonBone_ names that follow
		/// use basic, legendary and rare, listed in alphabetical order rather than by rank. The
		/// icon_shop_dragonBone_ fields further down reuse the same three suffixes but are separate
		/// fields.
		/// </summary>
		public static string ChaosOrb;

		public static string ChaosOrbShard;

		public static string dragonBone_basic;

		public static string dragonBone_legendary;

		public static string dragonBone_rare;

		/// <summary>
		/// Each of the 18 names built from High, Low or Mid plus Dark, Fire, Generic, Light, Nature
		/// or Water is followed by the same name plus SNK, which makes 36 fields. They are listed
		/// alphabetically, so Low falls between High and Mid, and within each prefix the order is
		/// Dark, Fire, Generic, Light, Nature, Water. Adding an essence name without its SNK
		/// partner breaks that pairing.
		/// </summary>
		public static string HighDarkEssence;

		public static string HighDarkEssenceSNK;

		public static string HighFireEssence;

		public static string HighFireEssenceSNK;

		public static string HighGenericEssence;

		public static string HighGenericEssenceSNK;

		public static string HighLightEssence;

		public static string HighLightEssenceSNK;

		public static string HighNatureEssence;

		public static string HighNatureEssenceSNK;

		public static string HighWaterEssence;

		public static string HighWaterEssenceSNK;

		/// <summary>
		/// The Low run repeats the six-word order of the High run, each with its SNK partner, and
		/// the Mid run after it does the same.
		/// </summary>
		public static string LowDarkEssence;

		public static string LowDarkEssenceSNK;

		public static string LowFireEssence;

		public static string LowFireEssenceSNK;

		public static string LowGenericEssence;

		public static string LowGenericEssenceSNK;

		public static string LowLightEssence;

		public static string LowLightEssenceSNK;

		public static string LowNatureEssence;

		public static string LowNatureEssenceSNK;

		public static string LowWaterEssence;

		public static string LowWaterEssenceSNK;

		public static string MidDarkEssence;

		public static string MidDarkEssenceSNK;

		public static string MidFireEssence;

		public static string MidFireEssenceSNK;

		public static string MidGenericEssence;

		public static string MidGenericEssenceSNK;

		public static string MidLightEssence;

		public static string MidLightEssenceSNK;

		public static string MidNatureEssence;

		public static string MidNatureEssenceSNK;

		public static string MidWaterEssence;

		public static string MidWaterEssenceSNK;

		/// <summary>
		/// halloween_currency and school_currency use lowercase words joined by underscores, unlike
		/// the PascalCase names around them. The only other field that contains halloween is
		/// icon_shop_halloween, which is separate.
		/// </summary>
		public static string halloween_currency;

		public static string school_currency;

		/// <summary>
		/// These PascalCase item names are in alphabetical order. Only some of them have an icon_
		/// counterpart further down: FireStone, LegendaryLightDarkStone, LegendaryShard,
		/// LegendaryStone, LightDarkShard, LightDarkStone, MysteriousShard, NatureStone, RareShard,
		/// RareStone, SpeedShard, SpeedStone, SummoningStone, UltimateStone and WaterStone.
		/// BronzeSkull, CommonCrate, CowboyToken, FoxNinjaToken, GoldSkull, JokerShard,
		/// MysteryCrate, SilverSkull and UltimateToken have none.
		/// </summary>
		public static string BronzeSkull;

		public static string CommonCrate;

		public static string CowboyToken;

		public static string FireStone;

		public static string FoxNinjaToken;

		public static string GoldSkull;

		public static string JokerShard;

		public static string LegendaryLightDarkStone;

		/// <summary>
		/// LegendaryShard here and legendaryshard near the end differ only in case. C# identifiers
		/// are case-sensitive, so they are two fields, each null until assigned on its own.
		/// </summary>
		public static string LegendaryShard;

		public static string LegendaryStone;

		public static string LightDarkShard;

		public static string LightDarkStone;

		public static string MysteriousShard;

		public static string MysteryCrate;

		public static string NatureStone;

		public static string RareShard;

		public static string RareStone;

		public static string SilverSkull;

		public static string SpeedShard;

		public static string SpeedStone;

		public static string SummoningStone;

		public static string UltimateStone;

		public static string UltimateToken;

		public static string WaterStone;

		/// <summary>
		/// GuildBankMoney and GuildCurrency are the only fields in the class with a _small suffix.
		/// Each _small field is independent of its base name.
		/// </summary>
		public static string GuildBankMoney;

		public static string GuildBankMoney_small;

		public static string GuildCurrency;

		public static string GuildCurrency_small;

		/// <summary>
		/// WarToken and WritOfWar each have two more relatives, a lowercase form at the end of the
		/// class (wartoken, writofwar) and an icon_shop_guildwar_ form. That makes three separate
		/// fields per word, and a reader has to pick the exact name it wants.
		/// </summary>
		public static string WarToken;

		public static string WritOfWar;

		/// <summary>
		/// Hard, HardSNK, SNKHard, icon_hard and currency_hard are five distinct fields. HardSNK
		/// and SNKHard differ only in where SNK sits, and the compiler treats them as unrelated
		/// names.
		/// </summary>
		public static string Hard;

		/// <summary>
		/// The four OutfitCurrency fields use no suffix, Premium, Rare1 and SNK. The same four
		/// variants appear later as outfittoken, outfittokenpremium, outfittokenrare1 and
		/// outfittokensnk, and as icon_shop_outfit_normal, _premium, _rare1 and _snk; the shop run
		/// says normal where this run has no suffix.
		/// </summary>
		public static string OutfitCurrency;

		public static string OutfitCurrencyPremium;

		public static string OutfitCurrencyRare1;

		public static string OutfitCurrencySNK;

		/// <summary>
		/// HealthPotion and the later potion are separate fields. No other field contains the word
		/// Health.
		/// </summary>
		public static string HealthPotion;

		public static string AsyncPVPTrophy;

		/// <summary>
		/// energy_pvp, EnergyPVP, energypvp and icon_energy_pvp are four distinct fields, told
		/// apart only by case, underscores and prefix. A typo in case picks a different field, not
		/// a missing one.
		/// </summary>
		public static string energy_pvp;

		public static string Pvp;

		public static string HardSNK;

		public static string Soft;

		/// <summary>
		/// Energy and the later energy differ only in case and are separate fields. EnergySNK,
		/// SNKEnergy and icon_energy_snk are three more distinct names.
		/// </summary>
		public static string Energy;

		public static string EnergyPVP;

		public static string EnergySNK;

		/// <summary>
		/// gear_flag_1 is the only field with that prefix; there is no gear_flag_2. default_rune is
		/// lowercase and comes before the capitalised Rune_ run, so it does not share the Rune_
		/// prefix.
		/// </summary>
		public static string gear_flag_1;

		public static string default_rune;

		/// <summary>
		/// The Rune_ run is in alphabetical order. Rune_Endure and Rune_Enduring are distinct
		/// fields even though one name is a prefix of the other.
		/// </summary>
		public static string Rune_Blade;

		public static string Rune_Blighted;

		public static string Rune_Count;

		public static string Rune_Despair;

		public static string Rune_Endure;

		public static string Rune_Enduring;

		public static string Rune_Energy;

		public static string Rune_Fatal;

		public static string Rune_Focus;

		public static string Rune_Guard;

		public static string Rune_Hallowed;

		public static string Rune_Kyo;

		public static string Rune_Mai;

		public static string Rune_Martial;

		public static string Rune_Potent;

		public static string Rune_Rage;

		public static string Rune_Resilient;

		public static string Rune_Stalwart;

		public static string Rune_Swift;

		public static string Rune_Vampire;

		public static string Rune_Violent;

		public static string Rune_Withering;

		/// <summary>
		/// gear_emptySlot_ uses the same zero-padded numbers 01 to 06 as the gear_slot_ run below,
		/// but the two runs are separate fields.
		/// </summary>
		public static string gear_emptySlot_01;

		public static string gear_emptySlot_02;

		public static string gear_emptySlot_03;

		public static string gear_emptySlot_04;

		public static string gear_emptySlot_05;

		public static string gear_emptySlot_06;

		/// <summary>
		/// Each gear_slot_ number from 01 to 06 has a plain field followed by variants _0 to _4,
		/// which is six fields per slot. The variant numbers start at 0 and are not padded, while
		/// the slot numbers start at 01 and are.
		/// </summary>
		public static string gear_slot_01;

		public static string gear_slot_01_0;

		public static string gear_slot_01_1;

		public static string gear_slot_01_2;

		public static string gear_slot_01_3;

		public static string gear_slot_01_4;

		/// <summary>
		/// gear_slot_01_4_snk is the only snk variant among the slot fields; slots 02 to 06 stop at
		/// _4. A name built the same way for any other slot matches no field here.
		/// </summary>
		public static string gear_slot_01_4_snk;

		public static string gear_slot_02;

		public static string gear_slot_02_0;

		public static string gear_slot_02_1;

		public static string gear_slot_02_2;

		public static string gear_slot_02_3;

		public static string gear_slot_02_4;

		public static string gear_slot_03;

		public static string gear_slot_03_0;

		public static string gear_slot_03_1;

		public static string gear_slot_03_2;

		public static string gear_slot_03_3;

		public static string gear_slot_03_4;

		public static string gear_slot_04;

		public static string gear_slot_04_0;

		public static string gear_slot_04_1;

		public static string gear_slot_04_2;

		public static string gear_slot_04_3;

		public static string gear_slot_04_4;

		public static string gear_slot_05;

		public static string gear_slot_05_0;

		public static string gear_slot_05_1;

		public static string gear_slot_05_2;

		public static string gear_slot_05_3;

		public static string gear_slot_05_4;

		public static string gear_slot_06;

		public static string gear_slot_06_0;

		public static string gear_slot_06_1;

		public static string gear_slot_06_2;

		public static string gear_slot_06_3;

		public static string gear_slot_06_4;

		/// <summary>
		/// AI_neutral and allytower_neutral carry only a neutral suffix and have no element or _awk
		/// partners.
		/// </summary>
		public static string AI_neutral;

		public static string allytower_neutral;

		/// <summary>
		/// From here the character names follow one shape: dark, fire, light, nature and water,
		/// each followed by the same name plus _awk, which is ten fields per name. The exceptions
		/// are bee, beetle, mushroom, serpent and slime, which have the five element fields without
		/// _awk, and the boss runs described below.
		/// </summary>
		public static string amazon_dark;

		public static string amazon_dark_awk;

		public static string amazon_fire;

		public static string amazon_fire_awk;

		public static string amazon_light;

		public static string amazon_light_awk;

		public static string amazon_nature;

		public static string amazon_nature_awk;

		public static string amazon_water;

		public static string amazon_water_awk;

		public static string archangel_dark;

		public static string archangel_dark_awk;

		public static string archangel_fire;

		public static string archangel_fire_awk;

		public static string archangel_light;

		public static string archangel_light_awk;

		public static string archangel_nature;

		public static string archangel_nature_awk;

		public static string archangel_water;

		public static string archangel_water_awk;

		public static string archergirl_dark;

		public static string archergirl_dark_awk;

		public static string archergirl_fire;

		public static string archergirl_fire_awk;

		public static string archergirl_light;

		public static string archergirl_light_awk;

		public static string archergirl_nature;

		public static string archergirl_nature_awk;

		public static string archergirl_water;

		public static string archergirl_water_awk;

		public static string basilisk_dark;

		public static string basilisk_dark_awk;

		public static string basilisk_fire;

		public static string basilisk_fire_awk;

		public static string basilisk_light;

		public static string basilisk_light_awk;

		public static string basilisk_nature;

		public static string basilisk_nature_awk;

		public static string basilisk_water;

		public static string basilisk_water_awk;

		/// <summary>
		/// beetle and bee have the five element fields and no _awk forms, so a name built by adding
		/// _awk to either one matches nothing here.
		/// </summary>
		public static string beetle_dark;

		public static string beetle_fire;

		public static string beetle_light;

		public static string beetle_nature;

		public static string beetle_water;

		public static string bee_dark;

		public static string bee_fire;

		public static string bee_light;

		public static string bee_nature;

		public static string bee_water;

		public static string blademaster_dark;

		public static string blademaster_dark_awk;

		public static string blademaster_fire;

		public static string blademaster_fire_awk;

		public static string blademaster_light;

		public static string blademaster_light_awk;

		public static string blademaster_nature;

		public static string blademaster_nature_awk;

		public static string blademaster_water;

		public static string blademaster_water_awk;

		public static string boonsister_dark;

		public static string boonsister_dark_awk;

		public static string boonsister_fire;

		public static string boonsister_fire_awk;

		public static string boonsister_light;

		public static string boonsister_light_awk;

		public static string boonsister_nature;

		public static string boonsister_nature_awk;

		public static string boonsister_water;

		public static string boonsister_water_awk;

		/// <summary>
		/// bossally_ has six fields: the five elements plus neutral, placed alphabetically between
		/// nature and water. It has no _awk forms.
		/// </summary>
		public static string bossally_dark;

		public static string bossally_fire;

		public static string bossally_light;

		public static string bossally_nature;

		public static string bossally_neutral;

		public static string bossally_water;

		/// <summary>
		/// bossbulldemonadventure_neutral stands alone with only a neutral form. The bossbulldemon_
		/// run after it has the same six-field shape as bossally_, with no _awk.
		/// </summary>
		public static string bossbulldemonadventure_neutral;

		public static string bossbulldemon_dark;

		public static string bossbulldemon_fire;

		public static string bossbulldemon_light;

		public static string bossbulldemon_nature;

		public static string bossbulldemon_neutral;

		public static string bossbulldemon_water;

		/// <summary>
		/// bossdragoncoopally_neutral has only a neutral form. bossdragoncoop_ follows with six
		/// fields including neutral and no _awk, unlike bossdragon_, which comes next.
		/// </summary>
		public static string bossdragoncoopally_neutral;

		public static string bossdragoncoop_dark;

		public static string bossdragoncoop_fire;

		public static string bossdragoncoop_light;

		public static string bossdragoncoop_nature;

		public static string bossdragoncoop_neutral;

		public static string bossdragoncoop_water;

		/// <summary>
		/// bossdragon_, bossouterarms_, bossouter_ and bossspider_ use the ten-field shape with
		/// _awk and have no neutral form. bossouterarms_ and bossouter_ are separate runs despite
		/// the shared start.
		/// </summary>
		public static string bossdragon_dark;

		public static string bossdragon_dark_awk;

		public static string bossdragon_fire;

		public static string bossdragon_fire_awk;

		public static string bossdragon_light;

		public static string bossdragon_light_awk;

		public static string bossdragon_nature;

		public static string bossdragon_nature_awk;

		public static string bossdragon_water;

		public static string bossdragon_water_awk;

		public static string bossouterarms_dark;

		public static string bossouterarms_dark_awk;

		public static string bossouterarms_fire;

		public static string bossouterarms_fire_awk;

		public static string bossouterarms_light;

		public static string bossouterarms_light_awk;

		public static string bossouterarms_nature;

		public static string bossouterarms_nature_awk;

		public static string bossouterarms_water;

		public static string bossouterarms_water_awk;

		public static string bossouter_dark;

		public static string bossouter_dark_awk;

		public static string bossouter_fire;

		public static string bossouter_fire_awk;

		public static string bossouter_light;

		public static string bossouter_light_awk;

		public static string bossouter_nature;

		public static string bossouter_nature_awk;

		public static string bossouter_water;

		public static string bossouter_water_awk;

		public static string bossspider_dark;

		public static string bossspider_dark_awk;

		public static string bossspider_fire;

		public static string bossspider_fire_awk;

		public static string bossspider_light;

		public static string bossspider_light_awk;

		public static string bossspider_nature;

		public static string bossspider_nature_awk;

		public static string bossspider_water;

		public static string bossspider_water_awk;

		public static string bountyhunter_dark;

		public static string bountyhunter_dark_awk;

		public static string bountyhunter_fire;

		public static string bountyhunter_fire_awk;

		public static string bountyhunter_light;

		public static string bountyhunter_light_awk;

		public static string bountyhunter_nature;

		public static string bountyhunter_nature_awk;

		public static string bountyhunter_water;

		public static string bountyhunter_water_awk;

		public static string candygirl_dark;

		public static string candygirl_dark_awk;

		public static string candygirl_fire;

		public static string candygirl_fire_awk;

		public static string candygirl_light;

		public static string candygirl_light_awk;

		public static string candygirl_nature;

		public static string candygirl_nature_awk;

		public static string candygirl_water;

		public static string candygirl_water_awk;

		public static string chinesespearman_dark;

		public static string chinesespearman_dark_awk;

		public static string chinesespearman_fire;

		public static string chinesespearman_fire_awk;

		public static string chinesespearman_light;

		public static string chinesespearman_light_awk;

		public static string chinesespearman_nature;

		public static string chinesespearman_nature_awk;

		public static string chinesespearman_water;

		public static string chinesespearman_water_awk;

		public static string cowboy_dark;

		public static string cowboy_dark_awk;

		public static string cowboy_fire;

		public static string cowboy_fire_awk;

		public static string cowboy_light;

		public static string cowboy_light_awk;

		public static string cowboy_nature;

		public static string cowboy_nature_awk;

		public static string cowboy_water;

		public static string cowboy_water_awk;

		/// <summary>
		/// The six critter names carry only a neutral form. The critter_ fields further down join
		/// words with an underscore and a camelCase suffix instead, and are separate names.
		/// </summary>
		public static string critterevolutionmax_neutral;

		public static string critterevolution_neutral;

		public static string critterskill_neutral;

		public static string critterxpbasic_neutral;

		public static string critterxpimproved_neutral;

		public static string critterxpmax_neutral;

		public static string crowhag_dark;

		public static string crowhag_dark_awk;

		public static string crowhag_fire;

		public static string crowhag_fire_awk;

		public static string crowhag_light;

		public static string crowhag_light_awk;

		public static string crowhag_nature;

		public static string crowhag_nature_awk;

		public static string crowhag_water;

		public static string crowhag_water_awk;

		public static string crystalpriest_dark;

		public static string crystalpriest_dark_awk;

		public static string crystalpriest_fire;

		public static string crystalpriest_fire_awk;

		public static string crystalpriest_light;

		public static string crystalpriest_light_awk;

		public static string crystalpriest_nature;

		public static string crystalpriest_nature_awk;

		public static string crystalpriest_water;

		public static string crystalpriest_water_awk;

		public static string demonhunter_dark;

		public static string demonhunter_dark_awk;

		public static string demonhunter_fire;

		public static string demonhunter_fire_awk;

		public static string demonhunter_light;

		public static string demonhunter_light_awk;

		public static string demonhunter_nature;

		public static string demonhunter_nature_awk;

		public static string demonhunter_water;

		public static string demonhunter_water_awk;

		public static string dinorider_dark;

		public static string dinorider_dark_awk;

		public static string dinorider_fire;

		public static string dinorider_fire_awk;

		public static string dinorider_light;

		public static string dinorider_light_awk;

		public static string dinorider_nature;

		public static string dinorider_nature_awk;

		public static string dinorider_water;

		public static string dinorider_water_awk;

		public static string dragonguard_dark;

		public static string dragonguard_dark_awk;

		public static string dragonguard_fire;

		public static string dragonguard_fire_awk;

		public static string dragonguard_light;

		public static string dragonguard_light_awk;

		public static string dragonguard_nature;

		public static string dragonguard_nature_awk;

		public static string dragonguard_water;

		public static string dragonguard_water_awk;

		public static string dryad_dark;

		public static string dryad_dark_awk;

		public static string dryad_fire;

		public static string dryad_fire_awk;

		public static string dryad_light;

		public static string dryad_light_awk;

		public static string dryad_nature;

		public static string dryad_nature_awk;

		public static string dryad_water;

		public static string dryad_water_awk;

		public static string elemental_dark;

		public static string elemental_dark_awk;

		public static string elemental_fire;

		public static string elemental_fire_awk;

		public static string elemental_light;

		public static string elemental_light_awk;

		public static string elemental_nature;

		public static string elemental_nature_awk;

		public static string elemental_water;

		public static string elemental_water_awk;

		public static string engineer_dark;

		public static string engineer_dark_awk;

		public static string engineer_fire;

		public static string engineer_fire_awk;

		public static string engineer_light;

		public static string engineer_light_awk;

		public static string engineer_nature;

		public static string engineer_nature_awk;

		public static string engineer_water;

		public static string engineer_water_awk;

		public static string faerie_dark;

		public static string faerie_dark_awk;

		public static string faerie_fire;

		public static string faerie_fire_awk;

		public static string faerie_light;

		public static string faerie_light_awk;

		public static string faerie_nature;

		public static string faerie_nature_awk;

		public static string faerie_water;

		public static string faerie_water_awk;

		public static string flyingdemon_dark;

		public static string flyingdemon_dark_awk;

		public static string flyingdemon_fire;

		public static string flyingdemon_fire_awk;

		public static string flyingdemon_light;

		public static string flyingdemon_light_awk;

		public static string flyingdemon_nature;

		public static string flyingdemon_nature_awk;

		public static string flyingdemon_water;

		public static string flyingdemon_water_awk;

		public static string footman_dark;

		public static string footman_dark_awk;

		public static string footman_fire;

		public static string footman_fire_awk;

		public static string footman_light;

		public static string footman_light_awk;

		public static string footman_nature;

		public static string footman_nature_awk;

		public static string footman_water;

		public static string footman_water_awk;

		public static string foxninja_dark;

		public static string foxninja_dark_awk;

		public static string foxninja_fire;

		public static string foxninja_fire_awk;

		public static string foxninja_light;

		public static string foxninja_light_awk;

		public static string foxninja_nature;

		public static string foxninja_nature_awk;

		public static string foxninja_water;

		public static string foxninja_water_awk;

		public static string futurepopstar_dark;

		public static string futurepopstar_dark_awk;

		public static string futurepopstar_fire;

		public static string futurepopstar_fire_awk;

		public static string futurepopstar_light;

		public static string futurepopstar_light_awk;

		public static string futurepopstar_nature;

		public static string futurepopstar_nature_awk;

		public static string futurepopstar_water;

		public static string futurepopstar_water_awk;

		public static string golem_dark;

		public static string golem_dark_awk;

		public static string golem_fire;

		public static string golem_fire_awk;

		public static string golem_light;

		public static string golem_light_awk;

		public static string golem_nature;

		public static string golem_nature_awk;

		public static string golem_water;

		public static string golem_water_awk;

		public static string greaterdemon_dark;

		public static string greaterdemon_dark_awk;

		public static string greaterdemon_fire;

		public static string greaterdemon_fire_awk;

		public static string greaterdemon_light;

		public static string greaterdemon_light_awk;

		public static string greaterdemon_nature;

		public static string greaterdemon_nature_awk;

		public static string greaterdemon_water;

		public static string greaterdemon_water_awk;

		public static string grublinshaman_dark;

		public static string grublinshaman_dark_awk;

		public static string grublinshaman_fire;

		public static string grublinshaman_fire_awk;

		public static string grublinshaman_light;

		public static string grublinshaman_light_awk;

		public static string grublinshaman_nature;

		public static string grublinshaman_nature_awk;

		public static string grublinshaman_water;

		public static string grublinshaman_water_awk;

		public static string grublinslinger_dark;

		public static string grublinslinger_dark_awk;

		public static string grublinslinger_fire;

		public static string grublinslinger_fire_awk;

		public static string grublinslinger_light;

		public static string grublinslinger_light_awk;

		public static string grublinslinger_nature;

		public static string grublinslinger_nature_awk;

		public static string grublinslinger_water;

		public static string grublinslinger_water_awk;

		public static string harpy_dark;

		public static string harpy_dark_awk;

		public static string harpy_fire;

		public static string harpy_fire_awk;

		public static string harpy_light;

		public static string harpy_light_awk;

		public static string harpy_nature;

		public static string harpy_nature_awk;

		public static string harpy_water;

		public static string harpy_water_awk;

		public static string imp_dark;

		public static string imp_dark_awk;

		public static string imp_fire;

		public static string imp_fire_awk;

		public static string imp_light;

		public static string imp_light_awk;

		public static string imp_nature;

		public static string imp_nature_awk;

		public static string imp_water;

		public static string imp_water_awk;

		public static string invoker_dark;

		public static string invoker_dark_awk;

		public static string invoker_fire;

		public static string invoker_fire_awk;

		public static string invoker_light;

		public static string invoker_light_awk;

		public static string invoker_nature;

		public static string invoker_nature_awk;

		public static string invoker_water;

		public static string invoker_water_awk;

		public static string kyokusanagi_dark;

		public static string kyokusanagi_dark_awk;

		public static string kyokusanagi_fire;

		public static string kyokusanagi_fire_awk;

		public static string kyokusanagi_light;

		public static string kyokusanagi_light_awk;

		public static string kyokusanagi_nature;

		public static string kyokusanagi_nature_awk;

		public static string kyokusanagi_water;

		public static string kyokusanagi_water_awk;

		public static string magicalgirl_dark;

		public static string magicalgirl_dark_awk;

		public static string magicalgirl_fire;

		public static string magicalgirl_fire_awk;

		public static string magicalgirl_light;

		public static string magicalgirl_light_awk;

		public static string magicalgirl_nature;

		public static string magicalgirl_nature_awk;

		public static string magicalgirl_water;

		public static string magicalgirl_water_awk;

		public static string maishiranui_dark;

		public static string maishiranui_dark_awk;

		public static string maishiranui_fire;

		public static string maishiranui_fire_awk;

		public static string maishiranui_light;

		public static string maishiranui_light_awk;

		public static string maishiranui_nature;

		public static string maishiranui_nature_awk;

		public static string maishiranui_water;

		public static string maishiranui_water_awk;

		public static string mercenary_dark;

		public static string mercenary_dark_awk;

		public static string mercenary_fire;

		public static string mercenary_fire_awk;

		public static string mercenary_light;

		public static string mercenary_light_awk;

		public static string mercenary_nature;

		public static string mercenary_nature_awk;

		public static string mercenary_water;

		public static string mercenary_water_awk;

		/// <summary>
		/// The moba names mix suffixes. The four mobajungle fields and mobajunglebuff02 use nature,
		/// mobajunglebuff01 uses dark, mobascorpion uses neutral, and mobaspiritguardian has dark
		/// and nature. mobatower is the only name with blue and red forms, alongside neutral.
		/// </summary>
		public static string mobajungle01_nature;

		public static string mobajungle02_nature;

		public static string mobajungle03_nature;

		public static string mobajungle04_nature;

		public static string mobajunglebuff01_dark;

		public static string mobajunglebuff02_nature;

		public static string mobascorpion_neutral;

		public static string mobaspiritguardian_dark;

		public static string mobaspiritguardian_nature;

		public static string mobatower_blue;

		public static string mobatower_neutral;

		public static string mobatower_red;

		public static string monkeyking_dark;

		public static string monkeyking_dark_awk;

		public static string monkeyking_fire;

		public static string monkeyking_fire_awk;

		public static string monkeyking_light;

		public static string monkeyking_light_awk;

		public static string monkeyking_nature;

		public static string monkeyking_nature_awk;

		public static string monkeyking_water;

		public static string monkeyking_water_awk;

		/// <summary>
		/// mushroom has the five element fields without _awk. It is one of the five character names
		/// that break the ten-field shape.
		/// </summary>
		public static string mushroom_dark;

		public static string mushroom_fire;

		public static string mushroom_light;

		public static string mushroom_nature;

		public static string mushroom_water;

		public static string naga_dark;

		public static string naga_dark_awk;

		public static string naga_fire;

		public static string naga_fire_awk;

		public static string naga_light;

		public static string naga_light_awk;

		public static string naga_nature;

		public static string naga_nature_awk;

		public static string naga_water;

		public static string naga_water_awk;

		public static string ninjafrog_dark;

		public static string ninjafrog_dark_awk;

		public static string ninjafrog_fire;

		public static string ninjafrog_fire_awk;

		public static string ninjafrog_light;

		public static string ninjafrog_light_awk;

		public static string ninjafrog_nature;

		public static string ninjafrog_nature_awk;

		public static string ninjafrog_water;

		public static string ninjafrog_water_awk;

		public static string pirate_dark;

		public static string pirate_dark_awk;

		public static string pirate_fire;

		public static string pirate_fire_awk;

		public static string pirate_light;

		public static string pirate_light_awk;

		public static string pirate_nature;

		public static string pirate_nature_awk;

		public static string pirate_water;

		public static string pirate_water_awk;

		/// <summary>
		/// portrait_default is the only field in the character runs that uses a default suffix. The
		/// plain default_ fields near the end of this section are separate.
		/// </summary>
		public static string portrait_default;

		public static string psykomancer_dark;

		public static string psykomancer_dark_awk;

		public static string psykomancer_fire;

		public static string psykomancer_fire_awk;

		public static string psykomancer_light;

		public static string psykomancer_light_awk;

		public static string psykomancer_nature;

		public static string psykomancer_nature_awk;

		public static string psykomancer_water;

		public static string psykomancer_water_awk;

		public static string queenbee_dark;

		public static string queenbee_dark_awk;

		public static string queenbee_fire;

		public static string queenbee_fire_awk;

		public static string queenbee_light;

		public static string queenbee_light_awk;

		public static string queenbee_nature;

		public static string queenbee_nature_awk;

		public static string queenbee_water;

		public static string queenbee_water_awk;

		public static string raptor_dark;

		public static string raptor_dark_awk;

		public static string raptor_fire;

		public static string raptor_fire_awk;

		public static string raptor_light;

		public static string raptor_light_awk;

		public static string raptor_nature;

		public static string raptor_nature_awk;

		public static string raptor_water;

		public static string raptor_water_awk;

		public static string ratscamp_dark;

		public static string ratscamp_dark_awk;

		public static string ratscamp_fire;

		public static string ratscamp_fire_awk;

		public static string ratscamp_light;

		public static string ratscamp_light_awk;

		public static string ratscamp_nature;

		public static string ratscamp_nature_awk;

		public static string ratscamp_water;

		public static string ratscamp_water_awk;

		/// <summary>
		/// readyspearthrowgrublin_light exists only in a light form. speargrublin_, further down,
		/// is a separate name with the full ten-field shape.
		/// </summary>
		public static string readyspearthrowgrublin_light;

		public static string riflerat_dark;

		public static string riflerat_dark_awk;

		public static string riflerat_fire;

		public static string riflerat_fire_awk;

		public static string riflerat_light;

		public static string riflerat_light_awk;

		public static string riflerat_nature;

		public static string riflerat_nature_awk;

		public static string riflerat_water;

		public static string riflerat_water_awk;

		public static string rollerderby_dark;

		public static string rollerderby_dark_awk;

		public static string rollerderby_fire;

		public static string rollerderby_fire_awk;

		public static string rollerderby_light;

		public static string rollerderby_light_awk;

		public static string rollerderby_nature;

		public static string rollerderby_nature_awk;

		public static string rollerderby_water;

		public static string rollerderby_water_awk;

		public static string royaltower_dark;

		public static string royaltower_dark_awk;

		public static string royaltower_fire;

		public static string royaltower_fire_awk;

		public static string royaltower_light;

		public static string royaltower_light_awk;

		public static string royaltower_nature;

		public static string royaltower_nature_awk;

		public static string royaltower_water;

		public static string royaltower_water_awk;

		public static string sentinel_dark;

		public static string sentinel_dark_awk;

		public static string sentinel_fire;

		public static string sentinel_fire_awk;

		public static string sentinel_light;

		public static string sentinel_light_awk;

		public static string sentinel_nature;

		public static string sentinel_nature_awk;

		public static string sentinel_water;

		public static string sentinel_water_awk;

		/// <summary>
		/// serpent, like slime further down, has the five element fields and no _awk forms.
		/// </summary>
		public static string serpent_dark;

		public static string serpent_fire;

		public static string serpent_light;

		public static string serpent_nature;

		public static string serpent_water;

		public static string shark_dark;

		public static string shark_dark_awk;

		public static string shark_fire;

		public static string shark_fire_awk;

		public static string shark_light;

		public static string shark_light_awk;

		public static string shark_nature;

		public static string shark_nature_awk;

		public static string shark_water;

		public static string shark_water_awk;

		public static string skandengine_dark;

		public static string skandengine_dark_awk;

		public static string skandengine_fire;

		public static string skandengine_fire_awk;

		public static string skandengine_light;

		public static string skandengine_light_awk;

		public static string skandengine_nature;

		public static string skandengine_nature_awk;

		public static string skandengine_water;

		public static string skandengine_water_awk;

		public static string skandflamer_dark;

		public static string skandflamer_dark_awk;

		public static string skandflamer_fire;

		public static string skandflamer_fire_awk;

		public static string skandflamer_light;

		public static string skandflamer_light_awk;

		public static string skandflamer_nature;

		public static string skandflamer_nature_awk;

		public static string skandflamer_water;

		public static string skandflamer_water_awk;

		public static string skandgrunt_dark;

		public static string skandgrunt_dark_awk;

		public static string skandgrunt_fire;

		public static string skandgrunt_fire_awk;

		public static string skandgrunt_light;

		public static string skandgrunt_light_awk;

		public static string skandgrunt_nature;

		public static string skandgrunt_nature_awk;

		public static string skandgrunt_water;

		public static string skandgrunt_water_awk;

		/// <summary>
		/// slime closes the list of names without _awk. Every other character name from snakelady
		/// to whitemage has all ten fields.
		/// </summary>
		public static string slime_dark;

		public static string slime_fire;

		public static string slime_light;

		public static string slime_nature;

		public static string slime_water;

		public static string snakelady_dark;

		public static string snakelady_dark_awk;

		public static string snakelady_fire;

		public static string snakelady_fire_awk;

		public static string snakelady_light;

		public static string snakelady_light_awk;

		public static string snakelady_nature;

		public static string snakelady_nature_awk;

		public static string snakelady_water;

		public static string snakelady_water_awk;

		public static string sniper_dark;

		public static string sniper_dark_awk;

		public static string sniper_fire;

		public static string sniper_fire_awk;

		public static string sniper_light;

		public static string sniper_light_awk;

		public static string sniper_nature;

		public static string sniper_nature_awk;

		public static string sniper_water;

		public static string sniper_water_awk;

		public static string speargrublin_dark;

		public static string speargrublin_dark_awk;

		public static string speargrublin_fire;

		public static string speargrublin_fire_awk;

		public static string speargrublin_light;

		public static string speargrublin_light_awk;

		public static string speargrublin_nature;

		public static string speargrublin_nature_awk;

		public static string speargrublin_water;

		public static string speargrublin_water_awk;

		public static string steampunkthug_dark;

		public static string steampunkthug_dark_awk;

		public static string steampunkthug_fire;

		public static string steampunkthug_fire_awk;

		public static string steampunkthug_light;

		public static string steampunkthug_light_awk;

		public static string steampunkthug_nature;

		public static string steampunkthug_nature_awk;

		public static string steampunkthug_water;

		public static string steampunkthug_water_awk;

		public static string symbiot_dark;

		public static string symbiot_dark_awk;

		public static string symbiot_fire;

		public static string symbiot_fire_awk;

		public static string symbiot_light;

		public static string symbiot_light_awk;

		public static string symbiot_nature;

		public static string symbiot_nature_awk;

		public static string symbiot_water;

		public static string symbiot_water_awk;

		public static string technician_dark;

		public static string technician_dark_awk;

		public static string technician_fire;

		public static string technician_fire_awk;

		public static string technician_light;

		public static string technician_light_awk;

		public static string technician_nature;

		public static string technician_nature_awk;

		public static string technician_water;

		public static string technician_water_awk;

		public static string timekeeper_dark;

		public static string timekeeper_dark_awk;

		public static string timekeeper_fire;

		public static string timekeeper_fire_awk;

		public static string timekeeper_light;

		public static string timekeeper_light_awk;

		public static string timekeeper_nature;

		public static string timekeeper_nature_awk;

		public static string timekeeper_water;

		public static string timekeeper_water_awk;

		public static string treadrobot_dark;

		public static string treadrobot_dark_awk;

		public static string treadrobot_fire;

		public static string treadrobot_fire_awk;

		public static string treadrobot_light;

		public static string treadrobot_light_awk;

		public static string treadrobot_nature;

		public static string treadrobot_nature_awk;

		public static string treadrobot_water;

		public static string treadrobot_water_awk;

		public static string tridentlizard_dark;

		public static string tridentlizard_dark_awk;

		public static string tridentlizard_fire;

		public static string tridentlizard_fire_awk;

		public static string tridentlizard_light;

		public static string tridentlizard_light_awk;

		public static string tridentlizard_nature;

		public static string tridentlizard_nature_awk;

		public static string tridentlizard_water;

		public static string tridentlizard_water_awk;

		public static string vampire_dark;

		public static string vampire_dark_awk;

		public static string vampire_fire;

		public static string vampire_fire_awk;

		public static string vampire_light;

		public static string vampire_light_awk;

		public static string vampire_nature;

		public static string vampire_nature_awk;

		public static string vampire_water;

		public static string vampire_water_awk;

		public static string whitemage_dark;

		public static string whitemage_dark_awk;

		public static string whitemage_fire;

		public static string whitemage_fire_awk;

		public static string whitemage_light;

		public static string whitemage_light_awk;

		public static string whitemage_nature;

		public static string whitemage_nature_awk;

		public static string whitemage_water;

		public static string whitemage_water_awk;

		/// <summary>
		/// The bare element names use _awakened, not the _awk used everywhere else. The default_
		/// fields add neutral to the five elements but have no _awakened forms, and there is no
		/// bare neutral field.
		/// </summary>
		public static string dark;

		public static string dark_awakened;

		public static string default_dark;

		public static string default_fire;

		public static string default_light;

		public static string default_nature;

		public static string default_neutral;

		public static string default_water;

		public static string fire;

		public static string fire_awakened;

		public static string light;

		public static string light_awakened;

		public static string nature;

		public static string nature_awakened;

		public static string water;

		public static string water_awakened;

		/// <summary>
		/// Each of grunt, master, veteran and warrior has icon_leagues_ forms numbered 01 to 03.
		/// legendary, sample and unranked have one field each. The list is alphabetical, so
		/// legendary sits between grunt and master.
		/// </summary>
		public static string icon_leagues_grunt01;

		public static string icon_leagues_grunt02;

		public static string icon_leagues_grunt03;

		public static string icon_leagues_legendary;

		public static string icon_leagues_master01;

		public static string icon_leagues_master02;

		public static string icon_leagues_master03;

		public static string icon_leagues_sample;

		public static string icon_leagues_unranked;

		public static string icon_leagues_veteran01;

		public static string icon_leagues_veteran02;

		public static string icon_leagues_veteran03;

		public static string icon_leagues_warrior01;

		public static string icon_leagues_warrior02;

		public static string icon_leagues_warrior03;

		/// <summary>
		/// coop_img_dragon is the only coop_img_ field. The next coop_ field, coop_revive, comes
		/// much later.
		/// </summary>
		public static string coop_img_dragon;

		/// <summary>
		/// dungeon_BossBullDemon_ has six fields and uses Magic where the bossbulldemon_ run uses
		/// neutral. It also capitalises each word, so none of these names matches a bossbulldemon_
		/// field.
		/// </summary>
		public static string dungeon_BossBullDemon_Dark;

		public static string dungeon_BossBullDemon_Fire;

		public static string dungeon_BossBullDemon_Light;

		public static string dungeon_BossBullDemon_Magic;

		public static string dungeon_BossBullDemon_Nature;

		public static string dungeon_BossBullDemon_Water;

		/// <summary>
		/// The preview fields reuse the 18 essence base names with the preview prefix, but unlike
		/// the essence run they have no SNK partners.
		/// </summary>
		public static string previewHighDarkEssence;

		public static string previewHighFireEssence;

		public static string previewHighGenericEssence;

		public static string previewHighLightEssence;

		public static string previewHighNatureEssence;

		public static string previewHighWaterEssence;

		public static string previewLowDarkEssence;

		public static string previewLowFireEssence;

		public static string previewLowGenericEssence;

		public static string previewLowLightEssence;

		public static string previewLowNatureEssence;

		public static string previewLowWaterEssence;

		public static string previewMidDarkEssence;

		public static string previewMidFireEssence;

		public static string previewMidGenericEssence;

		public static string previewMidLightEssence;

		public static string previewMidNatureEssence;

		public static string previewMidWaterEssence;

		/// <summary>
		/// In the event_img_ run, only MOBAInMaintenance and MOBAOpen have _chinese partners;
		/// DoubleGold, DoubleGoldAndDoubleXP, DoubleXP and ExoticSummon have none.
		/// </summary>
		public static string event_img_DoubleGold;

		public static string event_img_DoubleGoldAndDoubleXP;

		public static string event_img_DoubleXP;

		public static string event_img_ExoticSummon;

		public static string event_img_MOBAInMaintenance;

		public static string event_img_MOBAInMaintenance_chinese;

		public static string event_img_MOBAOpen;

		public static string event_img_MOBAOpen_chinese;

		/// <summary>
		/// loadingHint_bulldemon_ covers dark, fire, light, nature, neutral and water, each
		/// numbered 01 to 03 and each ending in _sa, which makes 18 fields.
		/// </summary>
		public static string loadingHint_bulldemon_dark_01_sa;

		public static string loadingHint_bulldemon_dark_02_sa;

		public static string loadingHint_bulldemon_dark_03_sa;

		public static string loadingHint_bulldemon_fire_01_sa;

		public static string loadingHint_bulldemon_fire_02_sa;

		public static string loadingHint_bulldemon_fire_03_sa;

		public static string loadingHint_bulldemon_light_01_sa;

		public static string loadingHint_bulldemon_light_02_sa;

		public static string loadingHint_bulldemon_light_03_sa;

		public static string loadingHint_bulldemon_nature_01_sa;

		public static string loadingHint_bulldemon_nature_02_sa;

		public static string loadingHint_bulldemon_nature_03_sa;

		public static string loadingHint_bulldemon_neutral_01_sa;

		public static string loadingHint_bulldemon_neutral_02_sa;

		public static string loadingHint_bulldemon_neutral_03_sa;

		public static string loadingHint_bulldemon_water_01_sa;

		public static string loadingHint_bulldemon_water_02_sa;

		public static string loadingHint_bulldemon_water_03_sa;

		/// <summary>
		/// The loadingHint_champion_ fields carry no number and no _sa. Only bladeMaster and
		/// snakeLady have _chinese partners, and those put _chinese straight after the champion
		/// name.
		/// </summary>
		public static string loadingHint_champion_archangel;

		public static string loadingHint_champion_bladeMaster;

		public static string loadingHint_champion_bladeMaster_chinese;

		public static string loadingHint_champion_dinoRider;

		public static string loadingHint_champion_greaterDemon;

		public static string loadingHint_champion_snakeLady;

		public static string loadingHint_champion_snakeLady_chinese;

		/// <summary>
		/// earlyGoals02_ and earlyGoals03_ stop at 02, while earlyGoals_ runs to 03. The numbered
		/// prefixes are listed before the plain one.
		/// </summary>
		public static string loadingHint_earlyGoals02_01_sa;

		public static string loadingHint_earlyGoals02_02_sa;

		public static string loadingHint_earlyGoals03_01_sa;

		public static string loadingHint_earlyGoals03_02_sa;

		public static string loadingHint_earlyGoals_01_sa;

		public static string loadingHint_earlyGoals_02_sa;

		public static string loadingHint_earlyGoals_03_sa;

		public static string loadingHint_elderDrake_01_sa;

		public static string loadingHint_elderDrake_02_sa;

		public static string loadingHint_elderDrake_03_sa;

		public static string loadingHint_evolve_01_sa;

		public static string loadingHint_evolve_02_sa;

		public static string loadingHint_evolve_03_sa;

		public static string loadingHint_gearup_01_sa;

		public static string loadingHint_gearup_02_sa;

		/// <summary>
		/// Only guardianSpirit_01 has a _chinese form, and there the suffix comes after _sa, unlike
		/// the champion names, which have no _sa before _chinese.
		/// </summary>
		public static string loadingHint_guardianSpirit_01_sa;

		public static string loadingHint_guardianSpirit_01_sa_chinese;

		public static string loadingHint_guardianSpirit_02_sa;

		public static string loadingHint_guardianSpirit_03_sa;

		/// <summary>
		/// The numbered hints do not all reach the same number: outerHarbinger, gearup and
		/// pvp_stats stop at 02, pvp_champion has only 01, and powerup, pvp_shards and the scion
		/// names run to 03. A hint name with a number not declared here matches no field.
		/// </summary>
		public static string loadingHint_outerHarbinger_01_sa;

		public static string loadingHint_outerHarbinger_02_sa;

		public static string loadingHint_powerup_01_sa;

		public static string loadingHint_powerup_02_sa;

		public static string loadingHint_powerup_03_sa;

		public static string loadingHint_pvp_champion_01_sa;

		public static string loadingHint_pvp_shards_01_sa;

		public static string loadingHint_pvp_shards_02_sa;

		public static string loadingHint_pvp_shards_03_sa;

		public static string loadingHint_pvp_stats_01_sa;

		public static string loadingHint_pvp_stats_02_sa;

		/// <summary>
		/// The scion hints put the element inside the name in capitals, as in scionDark, unlike the
		/// bulldemon hints, which use a lowercase element after an underscore. Each element has 01
		/// to 03 with _sa.
		/// </summary>
		public static string loadingHint_scionDark_01_sa;

		public static string loadingHint_scionDark_02_sa;

		public static string loadingHint_scionDark_03_sa;

		public static string loadingHint_scionFire_01_sa;

		public static string loadingHint_scionFire_02_sa;

		public static string loadingHint_scionFire_03_sa;

		public static string loadingHint_scionLight_01_sa;

		public static string loadingHint_scionLight_02_sa;

		public static string loadingHint_scionLight_03_sa;

		public static string loadingHint_scionNature_01_sa;

		public static string loadingHint_scionNature_02_sa;

		public static string loadingHint_scionNature_03_sa;

		public static string loadingHint_scionWater_01_sa;

		public static string loadingHint_scionWater_02_sa;

		public static string loadingHint_scionWater_03_sa;

		/// <summary>
		/// snk_splash has a _chinese partner and, unlike most numbered hints, no _sa. steelWidow,
		/// which follows, returns to the 01 to 03 with _sa shape.
		/// </summary>
		public static string loadingHint_snk_splash;

		public static string loadingHint_snk_splash_chinese;

		public static string loadingHint_steelWidow_01_sa;

		public static string loadingHint_steelWidow_02_sa;

		public static string loadingHint_steelWidow_03_sa;

		/// <summary>
		/// icon_outfit_ is numbered 01 to 07 with zero-padding. There is no 00 or 08.
		/// </summary>
		public static string icon_outfit_01;

		public static string icon_outfit_02;

		public static string icon_outfit_03;

		public static string icon_outfit_04;

		public static string icon_outfit_05;

		public static string icon_outfit_06;

		public static string icon_outfit_07;

		/// <summary>
		/// bundle_premiumPack and bundle_summonerPack are the only bundle_ fields. The
		/// Dragon_Crates fields that follow are listed alphabetically as Bronze, Gold, Silver.
		/// </summary>
		public static string bundle_premiumPack;

		public static string bundle_summonerPack;

		public static string Dragon_CratesBronze;

		public static string Dragon_CratesGold;

		public static string Dragon_CratesSilver;

		public static string icon_champion_inventory_slot;

		public static string icon_changeName;

		public static string icon_doubleElixirpng;

		public static string icon_doubleGold;

		public static string icon_doublePvp;

		public static string icon_doubleXP;

		/// <summary>
		/// icon_energy_pve, _pvp and _snk are independent of the Energy, EnergyPVP and EnergySNK
		/// fields above. Assigning one group does not fill the other.
		/// </summary>
		public static string icon_energy_pve;

		public static string icon_energy_pvp;

		public static string icon_energy_snk;

		public static string icon_FireStone;

		public static string icon_hard;

		public static string icon_LegendaryLightDarkStone;

		public static string icon_LegendaryShard;

		public static string icon_LegendaryStone;

		public static string icon_LightDarkShard;

		public static string icon_LightDarkStone;

		/// <summary>
		/// icon_mobaPremium_off is the only field in the class with an _off suffix, and its base
		/// icon_mobaPremium is a separate field.
		/// </summary>
		public static string icon_mobaPremium;

		public static string icon_mobaPremium_off;

		public static string icon_MysteriousShard;

		public static string icon_NatureStone;

		/// <summary>
		/// icon_randomReward_snk_ has the five elements plus random, placed alphabetically between
		/// nature and water. icon_randomReward and icon_randomReward_common stand outside that set.
		/// </summary>
		public static string icon_randomReward;

		public static string icon_randomReward_common;

		public static string icon_randomReward_snk_dark;

		public static string icon_randomReward_snk_fire;

		public static string icon_randomReward_snk_light;

		public static string icon_randomReward_snk_nature;

		public static string icon_randomReward_snk_random;

		public static string icon_randomReward_snk_water;

		public static string icon_RareShard;

		public static string icon_RareStone;

		/// <summary>
		/// The icon_shop_ run covers the dragonBone names, two guildwar names, halloween and four
		/// outfit names. Its guildwar entries use camelCase, warToken and writOfWar, which differs
		/// from both WarToken and wartoken elsewhere.
		/// </summary>
		public static string icon_shop_dragonBone_basic;

		public static string icon_shop_dragonBone_legendary;

		public static string icon_shop_dragonBone_rare;

		public static string icon_shop_guildwar_warToken;

		public static string icon_shop_guildwar_writOfWar;

		public static string icon_shop_halloween;

		public static string icon_shop_outfit_normal;

		public static string icon_shop_outfit_premium;

		public static string icon_shop_outfit_rare1;

		public static string icon_shop_outfit_snk;

		public static string icon_soft;

		public static string icon_SpeedShard;

		public static string icon_SpeedStone;

		public static string icon_SummoningStone;

		public static string icon_UltimateStone;

		public static string icon_WaterStone;

		public static string icon_xp;

		/// <summary>
		/// inappitem_gold_ is numbered 01 to 04 with zero-padding.
		/// </summary>
		public static string inappitem_gold_01;

		public static string inappitem_gold_02;

		public static string inappitem_gold_03;

		public static string inappitem_gold_04;

		/// <summary>
		/// From here, names that reuse a character prefix end in a camelCase word instead of an
		/// element, as in amazon_earthSmash. These fields are separate from amazon_dark and the
		/// rest of that run even though they share the prefix, and the suffix alone tells the two
		/// groups apart.
		/// </summary>
		public static string amazon_earthSmash;

		public static string amazon_manaBoost;

		public static string amazon_tikiSmash;

		public static string amazon_tikiSpin;

		public static string archangel_aegis;

		public static string archangel_gloriousLeap;

		public static string archangel_radiantAscendance;

		public static string archangel_sacredSpear;

		public static string archergirl_bullseye;

		public static string archergirl_combatRoll;

		public static string archergirl_piercingArrow;

		public static string archergirl_suppressionVolley;

		public static string basilisk_fireBreath;

		public static string basilisk_impenetrableShield;

		public static string basilisk_petrifyingGlare;

		public static string basilisk_rend;

		public static string bee_needleRush;

		public static string bee_stingerJab;

		public static string beetle_acidSpit;

		public static string beetle_corrosiveBarrage;

		public static string blademaster_danceOfDeath;

		public static string blademaster_dervishSpin;

		public static string blademaster_flurry;

		public static string blademaster_razorDash;

		public static string boonsister_dampen;

		public static string boonsister_healingRing;

		public static string boonsister_shards;

		public static string boonsister_stream;

		public static string boonsister_torrentialStrike;

		public static string boonsister_waterWhip;

		/// <summary>
		/// bossbulldemon_axe to bossbulldemon_summon share their prefix with the element run above
		/// but end in a word. raidbosses_enrage and raidtower_tower sit between the bull demon and
		/// dragon names and are the only fields with those prefixes.
		/// </summary>
		public static string bossbulldemon_axe;

		public static string bossbulldemon_fan;

		public static string bossbulldemon_fury;

		public static string bossbulldemon_mince;

		public static string bossbulldemon_summon;

		public static string raidbosses_enrage;

		public static string raidtower_tower;

		/// <summary>
		/// bossdragon_ and bossdragoncoop_ both have devour, enrage and spit forms. These are six
		/// separate fields, so assigning the bossdragon_ ones leaves the coop ones null.
		/// </summary>
		public static string bossdragon_breath;

		public static string bossdragon_devour;

		public static string bossdragon_enrage;

		public static string bossdragon_roar;

		public static string bossdragon_spit;

		public static string bossdragon_tower;

		public static string bossdragoncoop_aimedBreath;

		public static string bossdragoncoop_antiMagicAura;

		public static string bossdragoncoop_blight;

		public static string bossdragoncoop_blightRoar;

		public static string bossdragoncoop_bloodFrenzy;

		public static string bossdragoncoop_bomb;

		public static string bossdragoncoop_coneBreath;

		public static string bossdragoncoop_critImmunity;

		public static string bossdragoncoop_curse;

		public static string bossdragoncoop_darkness;

		public static string bossdragoncoop_decayingFlesh;

		public static string bossdragoncoop_devour;

		public static string bossdragoncoop_elementalChain;

		public static string bossdragoncoop_elementalDevil;

		public static string bossdragoncoop_elementalOverdrive;

		public static string bossdragoncoop_elementalSwitch;

		public static string bossdragoncoop_enrage;

		public static string bossdragoncoop_enrageTimer;

		public static string bossdragoncoop_exhaustion;

		public static string bossdragoncoop_feast;

		public static string bossdragoncoop_flowerBreath;

		public static string bossdragoncoop_flowerSpit;

		public static string bossdragoncoop_gust;

		public static string bossdragoncoop_highCrit;

		public static string bossdragoncoop_immortalWrath;

		public static string bossdragoncoop_immunity;

		public static string bossdragoncoop_lifesteal;

		public static string bossdragoncoop_lineSpit;

		public static string bossdragoncoop_megaFlare;

		public static string bossdragoncoop_meteor;

		public static string bossdragoncoop_periodicShield;

		public static string bossdragoncoop_poisonCloud;

		public static string bossdragoncoop_rake;

		public static string bossdragoncoop_ram;

		public static string bossdragoncoop_reflectiveScales;

		public static string bossdragoncoop_regeneratingShield;

		public static string bossdragoncoop_sharpenAccuity;

		public static string bossdragoncoop_speedster;

		public static string bossdragoncoop_spit;

		public static string bossdragoncoop_spreadedBreath;

		public static string bossdragoncoop_unbreakableScales;

		/// <summary>
		/// bossdragoncoopcrystal_ has 14 fields, from blast to weakening. No element run exists for
		/// that prefix, unlike bossdragoncoop_.
		/// </summary>
		public static string bossdragoncoopcrystal_blast;

		public static string bossdragoncoopcrystal_burst;

		public static string bossdragoncoopcrystal_cleansing;

		public static string bossdragoncoopcrystal_decay;

		public static string bossdragoncoopcrystal_defensive;

		public static string bossdragoncoopcrystal_disorienting;

		public static string bossdragoncoopcrystal_flower;

		public static string bossdragoncoopcrystal_offensive;

		public static string bossdragoncoopcrystal_prison;

		public static string bossdragoncoopcrystal_puddle;

		public static string bossdragoncoopcrystal_purging;

		public static string bossdragoncoopcrystal_restoration;

		public static string bossdragoncoopcrystal_vengeful;

		public static string bossdragoncoopcrystal_weakening;

		/// <summary>
		/// bossouter_ has its own named set here, while bossouterarms_ has element fields above but
		/// no camelCase fields anywhere in the class.
		/// </summary>
		public static string bossouter_annihilation;

		public static string bossouter_blackHole;

		public static string bossouter_cosmicRay;

		public static string bossouter_enrage;

		public static string bossouter_gatlingShards;

		public static string bossouter_meteor;

		public static string bossouter_motionBomb;

		public static string bossouter_nebulaStars;

		public static string bossouter_purge;

		public static string bossouter_regenerate;

		public static string bossouter_shield;

		public static string bossouter_tentacleRoar;

		public static string bossouter_timeReversal;

		public static string bossspider_bigLaser;

		public static string bossspider_enrage;

		public static string bossspider_glare;

		public static string bossspider_laser;

		public static string bossspider_laserFrenzy;

		public static string bossspider_shield;

		public static string bossspider_spit;

		public static string bossspider_tower;

		public static string bossspider_web;

		public static string bountyhunter_discharge;

		public static string bountyhunter_energyBolt;

		public static string bountyhunter_epicLeap;

		public static string bountyhunter_hackSlash;

		public static string bountyhunter_lootPinata;

		public static string bountyhunter_vortex;

		public static string candygirl_bubblegumBlast;

		public static string candygirl_candyCannon;

		public static string candygirl_makeItRain;

		public static string candygirl_sugarRush;

		public static string chinesespearman_airSlash;

		public static string chinesespearman_lethalThrust;

		public static string chinesespearman_martialDance;

		public static string chinesespearman_ramblingStrike;

		public static string chinesespearman_risingSmash;

		public static string chinesespearman_spinningSpear;

		/// <summary>
		/// coop_revive is the second and last coop_ field; the first is coop_img_dragon.
		/// </summary>
		public static string coop_revive;

		/// <summary>
		/// cowboy_reload has eight suffixes, from Earth to Wind, in alphabetical order, and
		/// cowboy_revolver follows them without the reload prefix.
		/// </summary>
		public static string cowboy_reloadEarth;

		public static string cowboy_reloadFire;

		public static string cowboy_reloadIce;

		public static string cowboy_reloadLightning;

		public static string cowboy_reloadPoison;

		public static string cowboy_reloadPrismatic;

		public static string cowboy_reloadSpirit;

		public static string cowboy_reloadWind;

		public static string cowboy_revolver;

		/// <summary>
		/// critter_ has evolution, skillUp, xpBasic and xpImproved, but no xpMax form, even though
		/// critterxpmax_neutral exists above. outercritter_, further down, has skillUp, xpBasic and
		/// xpImproved only.
		/// </summary>
		public static string critter_evolution;

		public static string critter_skillUp;

		public static string critter_xpBasic;

		public static string critter_xpImproved;

		public static string crowhag_darkPact;

		public static string crowhag_hex;

		public static string crowhag_vileBrew;

		public static string crowhag_wingsOfTerror;

		public static string crystalpriest_crystalShard;

		public static string crystalpriest_purify;

		public static string crystalpriest_waveOfHarmony;

		/// <summary>
		/// crystalswordsman_ has no element run earlier in the class, while crystalpriest_ does.
		/// </summary>
		public static string crystalswordsman_barrier;

		public static string crystalswordsman_powerStrike;

		public static string crystalswordsman_sourcing;

		/// <summary>
		/// autoattack_, blank_ and skill1_ to skill4_ each take the five elements dark, fire,
		/// light, nature and water, with no neutral and no _awk, which makes 30 fields.
		/// </summary>
		public static string autoattack_dark;

		public static string autoattack_fire;

		public static string autoattack_light;

		public static string autoattack_nature;

		public static string autoattack_water;

		public static string blank_dark;

		public static string blank_fire;

		public static string blank_light;

		public static string blank_nature;

		public static string blank_water;

		public static string skill1_dark;

		public static string skill1_fire;

		public static string skill1_light;

		public static string skill1_nature;

		public static string skill1_water;

		public static string skill2_dark;

		public static string skill2_fire;

		public static string skill2_light;

		public static string skill2_nature;

		public static string skill2_water;

		public static string skill3_dark;

		public static string skill3_fire;

		public static string skill3_light;

		public static string skill3_nature;

		public static string skill3_water;

		public static string skill4_dark;

		public static string skill4_fire;

		public static string skill4_light;

		public static string skill4_nature;

		public static string skill4_water;

		public static string demonhunter_banishingTalisman;

		public static string demonhunter_crossbow;

		public static string demonhunter_cure;

		public static string demonhunter_demonTrap;

		public static string demonhunter_holyWater;

		public static string demonhunter_preciseShot;

		public static string demonhunter_rapidShot;

		public static string demonhunter_sigil;

		public static string demonhunter_vault;

		public static string dinorider_blowgun;

		public static string dinorider_fearfulRoar;

		public static string dinorider_headbutt;

		public static string dinorider_paralysisDart;

		/// <summary>
		/// djinn_ and guildwarguardian_ have only camelCase fields and no element run anywhere in
		/// the class.
		/// </summary>
		public static string djinn_backstab;

		public static string djinn_dementedDash;

		public static string djinn_madRush;

		public static string djinn_voidHex;

		public static string djinn_wickedClaw;

		public static string dragonguard_bludgeon;

		public static string dragonguard_guardianLeap;

		public static string dragonguard_megatonStomp;

		public static string dragonguard_mightySwing;

		public static string dryad_ensnaringRoots;

		public static string dryad_healingBloom;

		public static string dryad_wallOfThorns;

		public static string dryad_willOWisp;

		public static string elemental_elementalBolt;

		public static string elemental_primalEnergy;

		public static string elemental_surge;

		public static string engineer_bombling;

		public static string engineer_bomblingWalk;

		public static string engineer_boomshot;

		public static string engineer_chainReaction;

		public static string engineer_clusterBomb;

		public static string engineer_concussionGrenade;

		public static string engineer_transphasicBomb;

		public static string faerie_arcaneNova;

		public static string faerie_pixieDust;

		public static string faerie_sparkleSpray;

		public static string faerie_trickyWinks;

		public static string flyingdemon_furiousDash;

		public static string flyingdemon_impale;

		public static string flyingdemon_leechStrike;

		public static string footman_bellowingStrike;

		public static string footman_defensiveFormation;

		public static string footman_protectiveAura;

		public static string footman_shieldBash;

		public static string foxninja_cutthroat;

		public static string foxninja_fanToss;

		public static string foxninja_gust;

		public static string foxninja_heartRipper;

		public static string foxninja_squall;

		public static string foxninja_tortureBlades;

		public static string foxninja_typhoon;

		public static string futurepopstar_beatDown;

		public static string futurepopstar_harmony;

		public static string futurepopstar_inspiringLyrics;

		public static string futurepopstar_sonar;

		public static string futurepopstar_sonicPulse;

		public static string futurepopstar_tune;

		public static string golem_earthquake;

		public static string golem_inhale;

		public static string golem_insideOut;

		public static string golem_rockFist;

		public static string greaterdemon_ballAndChain;

		public static string greaterdemon_crush;

		public static string greaterdemon_devourMagic;

		public static string greaterdemon_dredge;

		public static string grublinshaman_dazzle;

		public static string grublinshaman_jinx;

		public static string grublinshaman_wildBoon;

		public static string grublinslinger_encourage;

		public static string grublinslinger_keenShot;

		public static string grublinslinger_slingShot;

		public static string guildwarguardian_acidPool;

		public static string guildwarguardian_gravityPull;

		public static string guildwarguardian_massCleanse;

		public static string guildwarguardian_massPurge;

		public static string guildwarguardian_massStun;

		public static string guildwarguardian_waveOfDoom;

		public static string harpy_bitingFeather;

		public static string harpy_mend;

		public static string harpy_razorQuill;

		public static string harpy_shriek;

		public static string imp_devilishRam;

		public static string imp_hoppingFlame;

		public static string imp_mischievousFlame;

		public static string invoker_astralBolt;

		public static string invoker_cosmicCollapse;

		public static string invoker_fallingStar;

		public static string invoker_galacticRay;

		public static string invoker_meteorShower;

		public static string kyokusanagi_explosiveGrab;

		public static string kyokusanagi_fireCombo;

		public static string kyokusanagi_fireSpin;

		public static string kyokusanagi_flameWave;

		public static string kyokusanagi_kusanagisLegacy;

		public static string kyokusanagi_megaPunch;

		/// <summary>
		/// leader_condition_ covers any plus the five elements. leader_trait_attack is the only
		/// leader_trait_ field.
		/// </summary>
		public static string leader_condition_any;

		public static string leader_condition_dark;

		public static string leader_condition_fire;

		public static string leader_condition_light;

		public static string leader_condition_nature;

		public static string leader_condition_water;

		public static string leader_trait_attack;

		public static string magicalgirl_forceOfWill;

		public static string magicalgirl_healingCircle;

		public static string magicalgirl_inspire;

		public static string magicalgirl_queenOfHearts;

		public static string magicalgirl_rayOfJustice;

		public static string magicalgirl_ribbon;

		public static string maishiranui_backflipKick;

		public static string maishiranui_fanThrow;

		public static string maishiranui_fireDash;

		public static string maishiranui_fireTornado;

		public static string maishiranui_flame;

		public static string maishiranui_koppoken;

		public static string maishiranui_rollDash;

		public static string mercenary_finalBlow;

		public static string mercenary_hamstring;

		public static string mercenary_slash;

		public static string mercenary_uppercutRush;

		public static string monkeyking_flip;

		public static string monkeyking_monkeyTricks;

		public static string monkeyking_nimbusSomersault;

		public static string monkeyking_teamPlay;

		public static string mushroom_headbutt;

		public static string mushroom_sporeCloud;

		public static string naga_changingTides;

		public static string naga_ebbAndFlow;

		public static string naga_inkJet;

		public static string naga_rejuvenatingStream;

		public static string ninjafrog_brushStroke;

		public static string ninjafrog_demonStrike;

		public static string ninjafrog_inkSlash;

		public static string ninjafrog_tongueSlap;

		/// <summary>
		/// outerblademaster_, outernaga_ and outerskandgrunt_ are prefixes distinct from
		/// blademaster_, naga_ and skandgrunt_. Assigning one name does not affect the other, and
		/// they share no fields.
		/// </summary>
		public static string outerblademaster_bladeWaves;

		public static string outerblademaster_chaoticWhirlwind;

		public static string outerblademaster_cloneOnslaught;

		public static string outerblademaster_cosmicPower;

		public static string outerblademaster_displacement;

		public static string outerblademaster_drainingBlades;

		public static string outerblademaster_fearmonger;

		public static string outerblademaster_maelstrom;

		public static string outercritter_skillUp;

		public static string outercritter_xpBasic;

		public static string outercritter_xpImproved;

		public static string outernaga_artillery;

		public static string outernaga_chainsOfDoom;

		public static string outernaga_cosmicStorm;

		public static string outernaga_cosmoclasm;

		public static string outernaga_energyBlast;

		public static string outernaga_energySplit;

		public static string outernaga_meteor;

		public static string outernaga_negativeGate;

		public static string outernaga_shatter;

		public static string outernaga_voidBeam;

		public static string outerskandgrunt_battleCry;

		public static string outerskandgrunt_dualSavagery;

		public static string outerskandgrunt_protectiveLeap;

		public static string outerskandgrunt_savageStrikes;

		public static string outerskandgrunt_tagJump;

		public static string pirate_allAboard;

		public static string pirate_anchor;

		public static string pirate_bounce;

		public static string pirate_cutlassSlash;

		public static string pirate_demoralizingShout;

		public static string pirate_devotedCrew;

		public static string pirate_flintlockPistol;

		public static string pirate_leadShot;

		public static string psykomancer_forcePulse;

		public static string psykomancer_forceWall;

		public static string psykomancer_plasmaBeam;

		public static string psykomancer_strafe;

		public static string psykomancer_swarm;

		/// <summary>
		/// The queenbee_ names differ in the case of their second letter group, as in
		/// queenbee_beeBop against queenbee_beebardment. C# matches these names exactly, case
		/// included, so a miscased name fails to compile.
		/// </summary>
		public static string queenbee_beebardment;

		public static string queenbee_beeBop;

		public static string queenbee_beebylon;

		public static string queenbee_beedevil;

		public static string queenbee_beegrudge;

		public static string queenbee_beenado;

		public static string queenbee_beesiege;

		public static string queenbee_beestow;

		public static string queenbee_beeVolley;

		public static string queenbee_beewilder;

		public static string queenbee_planBee;

		public static string queenbee_soBeeIt;

		public static string queenbee_theBTeam;

		public static string queenbee_thereCanBeeOnlyOne;

		public static string raptor_healingBreeze;

		public static string raptor_tailwind;

		public static string raptor_thunderbolt;

		public static string raptor_tornado;

		public static string raptor_windArmor;

		public static string raptor_zap;

		public static string ratscamp_dirtyTrick;

		public static string ratscamp_doubleTrouble;

		public static string ratscamp_exploitWeakness;

		public static string rollerderby_bonk;

		public static string rollerderby_brace;

		public static string rollerderby_breakaway;

		public static string rollerderby_grandSlam;

		public static string rollerderby_powerJam;

		public static string royaltower_checkmate;

		public static string royaltower_joust;

		public static string royaltower_lanceHeal;

		public static string royaltower_retaliation;

		public static string sentinel_buzzsaw;

		public static string sentinel_electricField;

		public static string sentinel_hookshot;

		public static string sentinel_slaughter;

		public static string serpent_empoweringAura;

		public static string serpent_energyBall;

		public static string shark_brutalStrike;

		public static string shark_cutShank;

		public static string shark_cuttingEdge;

		public static string shark_dive;

		public static string shark_finalBite;

		public static string shark_seekBlood;

		public static string skandengine_bloodlust;

		public static string skandengine_brutalCharge;

		public static string skandengine_gorge;

		public static string skandengine_meatGrinder;

		public static string skandflamer_burningFrenzy;

		public static string skandflamer_fireTrap;

		public static string skandflamer_flamethrower;

		public static string skandflamer_gasTank;

		public static string skandflamer_heatWave;

		public static string skandflamer_rainingBrimstone;

		public static string skandgrunt_relentlessStrike;

		public static string skandgrunt_savageLeap;

		public static string skandgrunt_unstoppableRage;

		public static string skandgrunt_warCry;

		public static string skandgrunt_whirlingAxe;

		public static string slime_mudPuddle;

		public static string slime_mudSlap;

		public static string snakelady_aweStruckKiss;

		public static string snakelady_serpentKiss;

		public static string snakelady_venomBurst;

		public static string snakelady_viperNest;

		public static string sniper_blastingBullet;

		public static string sniper_burstRifle;

		public static string sniper_camping;

		public static string sniper_invisibilityCloak;

		public static string sniper_longShot;

		public static string sniper_orbitalStrike;

		public static string sniper_scanningDrone;

		public static string sniper_snipe;

		public static string sniper_tacticalGrenade;

		public static string speargrublin_bigBadCharge;

		public static string speargrublin_javelinToss;

		public static string speargrublin_pokePoke;

		public static string symbiot_kineticPunch;

		public static string symbiot_psionicBarrier;

		public static string symbiot_pummel;

		public static string symbiot_suppressionPulse;

		public static string technician_electroshock;

		public static string technician_flyby;

		public static string technician_laser;

		public static string technician_missileStorm;

		public static string technician_pulse;

		public static string technician_teslaTeam;

		public static string timekeeper_echoBlade;

		public static string timekeeper_rippleBomb;

		public static string timekeeper_temporalFlux;

		public static string timekeeper_temporalVoid;

		public static string treadrobot_bulldoze;

		public static string treadrobot_crushingPincer;

		public static string treadrobot_slicingBeam;

		public static string tridentlizard_frenziedJab;

		public static string tridentlizard_spearStorm;

		public static string tridentlizard_sturdyScales;

		/// <summary>
		/// vampire_VeilOfShadows starts its suffix with a capital letter, unlike the other vampire_
		/// names. vampire_triAttackVeilOfShadows contains the same words but is a separate field.
		/// </summary>
		public static string vampire_batAffinity;

		public static string vampire_batSwarm;

		public static string vampire_bloodlust;

		public static string vampire_comboTeleportBatSwarm;

		public static string vampire_crimsonThrustBatAffinity;

		public static string vampire_swipesCrimsonStorm;

		public static string vampire_triAttackVeilOfShadows;

		public static string vampire_trueForm;

		public static string vampire_VeilOfShadows;

		public static string whitemage_bless;

		public static string whitemage_giveUsStrength;

		public static string whitemage_holyLance;

		public static string whitemage_penance;

		public static string whitemage_pureOfHeart;

		public static string whitemage_radiantMagic;

		public static string whitemage_sanctify;

		public static string whitemage_sharingLight;

		public static string whitemage_smite;

		/// <summary>
		/// The final run uses short lowercase names, listed alphabetically. Many repeat words
		/// already found inside buff_ or debuff_ names, such as blight, fear and stun, but each is
		/// its own field with its own null default.
		/// </summary>
		public static string battlerating;

		public static string blight;

		public static string blight_legendary;

		public static string blind;

		public static string blockbuff;

		public static string blockbuff_legendary;

		/// <summary>
		/// champXP, guildXP and playerXP are the only names that end in XP here. icon_xp, further
		/// up, is a separate field.
		/// </summary>
		public static string champXP;

		public static string cooldown;

		/// <summary>
		/// currency_ covers guild, hard, pvp and soft. These are independent of GuildCurrency,
		/// Hard, Pvp and Soft earlier in the class.
		/// </summary>
		public static string currency_guild;

		public static string currency_hard;

		public static string currency_pvp;

		public static string currency_soft;

		public static string def_shred;

		public static string disorient;

		public static string disorient_legendary;

		/// <summary>
		/// element_ covers the five elements plus neutral. Unlike the bare element names above, it
		/// has no _awakened forms.
		/// </summary>
		public static string element_dark;

		public static string element_fire;

		public static string element_light;

		public static string element_nature;

		public static string element_neutral;

		public static string element_water;

		public static string endure;

		public static string energy;

		public static string energypvp;

		public static string fear;

		/// <summary>
		/// The gearset fields run from 1 to 21 in text order, so the declarations read 1, 10 to 19,
		/// 2, 20, 21, then 3 to 9. A new gearset22 goes after gearset21 to keep that order.
		/// gearset_all and gearset_default come after all the numbered forms.
		/// </summary>
		public static string gearset1;

		public static string gearset10;

		public static string gearset11;

		public static string gearset12;

		public static string gearset13;

		public static string gearset14;

		public static string gearset15;

		public static string gearset16;

		public static string gearset17;

		public static string gearset18;

		public static string gearset19;

		public static string gearset2;

		public static string gearset20;

		public static string gearset21;

		public static string gearset3;

		public static string gearset4;

		public static string gearset5;

		public static string gearset6;

		public static string gearset7;

		public static string gearset8;

		public static string gearset9;

		public static string gearset_all;

		public static string gearset_default;

		public static string greenArrow;

		public static string guildXP;

		/// <summary>
		/// gw_draw, gw_loss and gw_win are the only gw_ fields.
		/// </summary>
		public static string gw_draw;

		public static string gw_loss;

		public static string gw_win;

		public static string haste;

		public static string help;

		public static string hitshield;

		public static string hitshield_legendary;

		public static string icon_moba;

		public static string immobilize;

		public static string immunity;

		public static string invulnerability;

		/// <summary>
		/// legendaryrstone and legendaryshard are lowercase names, separate from LegendaryStone and
		/// LegendaryShard above. The spelling of legendaryrstone is what callers must write.
		/// </summary>
		public static string legendaryrstone;

		public static string legendaryshard;

		/// <summary>
		/// lower_ has acc, atk, atk_legendary, atk_spd and def, while raise_ has atk, atk_spd, crit
		/// and def. So lower_acc has no raise_ partner and raise_crit has no lower_ partner, and
		/// only lower_atk has a legendary form.
		/// </summary>
		public static string lower_acc;

		public static string lower_atk;

		public static string lower_atk_legendary;

		public static string lower_atk_spd;

		public static string lower_def;

		public static string mark;

		public static string mortal;

		public static string mortal_legendary;

		public static string motion_bomb_legendary;

		public static string ongoing;

		/// <summary>
		/// outfittoken and its premium, rare1 and snk forms are lowercase and separate from the
		/// four OutfitCurrency fields and the four icon_shop_outfit_ fields.
		/// </summary>
		public static string outfittoken;

		public static string outfittokenpremium;

		public static string outfittokenrare1;

		public static string outfittokensnk;

		public static string playerXP;

		public static string potion;

		public static string provoke;

		public static string rage;

		public static string raise_atk;

		public static string raise_atk_spd;

		public static string raise_crit;

		public static string raise_def;

		public static string redArrow;

		public static string reflect;

		public static string regen;

		public static string separator;

		/// <summary>
		/// shield, shield_boss and shield_legendary are separate from every buff_ shield field.
		/// shield_boss puts boss after the word, while buff_boss_hp_shield puts it before.
		/// </summary>
		public static string shield;

		public static string shield_boss;

		public static string shield_legendary;

		public static string shred_defense;

		public static string silence;

		public static string silence_legendary;

		public static string sleep;

		public static string slow;

		/// <summary>
		/// SNKEnergy and SNKHard are capitalised among lowercase names. Declaration order has no
		/// effect on how these static fields are reached, since each is looked up by its exact
		/// name.
		/// </summary>
		public static string SNKEnergy;

		public static string SNKHard;

		public static string star;

		public static string strength;

		public static string stun;

		public static string tactical;

		public static string toughness;

		public static string trophy;

		/// <summary>
		/// wartoken, wartrophy and writofwar close the class. wartrophy has no PascalCase
		/// counterpart, while the other two match WarToken and WritOfWar only in spelling, not in
		/// case.
		/// </summary>
		public static string wartoken;

		public static string wartrophy;

		public static string weakness;

		public static string withering;

		public static string withering_legendary;

		public static string writofwar;
	}
}
