/*
 * Carries a gacha id, per-hero occurrence counts and stat strings; each property is set publicly
 * but read privately.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
    public class GachaTest
    {
        public string GachaId { set; private get; }
        public Dictionary<string,int> HeroOccurences { set; private get; }
        public List<string> Stats { set; private get; }
    }
}
