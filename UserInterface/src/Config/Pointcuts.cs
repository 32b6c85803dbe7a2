/*
 * Names six pointcut identifiers as string constants; every value begins with pointcut_, and
 * REFRESH_RIVAL's value speaks of skipping a challenger rather than refreshing.
 */
namespace UserInterface.Config
{
    public class Pointcuts
    {
        public const string ENDMISSION_DOUBLE_REWARD = "pointcut_endmission_double_reward";
        public const string LOADING_SCREEN = "pointcut_loading_screen";
        public const string REFRESH_RIVAL = "pointcut_skip_challenger";
        public const string REFRESH_BLACKMARKET = "pointcut_blackmarket_refresh";
        public const string RETURN_TO_MAINMENU = "pointcut_return_to_mainmenu";
        public const string XP_BOOST = "pointcut_xp_boost";
    }
}
