
/*
 * Collects eight string constants, each the clip name of a gacha summon animation, so that callers
 * share one spelling of each name.
 */
namespace UserInterface.Config
{
    public class AnimationClips
    {
        public const string GACHA_SUMMON_IDLEOFF = "idleoff";
        public const string GACHA_SUMMON_TURNON = "turnon_001";
        public const string GACHA_SUMMON_IDLEON = "idleon";
        /// <summary>
        /// Only the numeric suffix tells the three summon clip names apart.
        /// </summary>
        public const string GACHA_SUMMON_SUMMON_1 = "summon_001";
        public const string GACHA_SUMMON_SUMMON_2 = "summon_002";
        public const string GACHA_SUMMON_SUMMON_3 = "summon_003";
        public const string GACHA_SUMMON_END = "end";
        public const string GACHA_SUMMON_CAMTOSIDE = "cam_to_side";
    }
}
