/*
 * SeasonDataForRewards gathers a season's values: the start and end ELO, a DiffELO stored as given
 * rather than computed from them, a member count, the Dsq flag, and a map from string keys to
 * float contributions. Each is written through a set-only property.
 */
using Ixtarex.Engine.TableLoader;
using System;
using System.Collections.Generic;

namespace Game
{
    public static class IEnumerableExt
    {
    }

    public class SeasonDataForRewards
    {
        private int startELO = 0;
        private int endELO = 0;
        private int diffELO = 0;
        private int defMemberCount = 0;
        private Boolean dsq = false;
        private Dictionary<String, Single> contributions = null;

        public int StartELO { set { startELO = value; } }
        public int EndELO { set { endELO = value; } }
        public int DiffELO { set { diffELO = value; } }
        public int DefMemberCount { set { defMemberCount = value; } }
        public Boolean Dsq { set { dsq = value; } }
        public Dictionary<String, Single> Contributions { set { contributions = value; } }
    }
}
