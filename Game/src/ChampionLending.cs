/*
 * Holds a lent champion's HeroHolder, which callers can assign through a write-only property.
 */
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Newtonsoft.Json;
using Game.Tracking;

namespace Game
{
    public class ChampionLending
    {
        HeroHolder champion;

        public HeroHolder Champion { set { this.champion = value; } }
    }
}
