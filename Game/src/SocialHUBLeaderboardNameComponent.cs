/*
 * Social hub component holding a player name for a leaderboard entry, together with a HUD
 * reference. The name can come from the constructor or from the PlayerName setter.
 */
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
    class SocialHUBLeaderboardNameComponent : Component
    {
        private string _PlayerName = null;
        public string PlayerName { set { _PlayerName = value; } }

        private HudComponent hud;
        public SocialHUBLeaderboardNameComponent(string playerName)
        {

        }
        public override void OnDeactivate()
        {

        }
        protected override void OnCreate()
        {

        }

        public override void OnPostUpdate()
        {
        }
    }
}
