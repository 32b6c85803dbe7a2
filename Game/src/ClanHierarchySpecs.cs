/*
 * One rank's row in the clan hierarchy table, keyed by the Index column, with its LocTag key, rank
 * name and Amount.Max value.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Engine.TableLoader;
using Ixtarex.OnlinePlatform;

namespace Game
{
    public class ClanHierarchySpecs : Ixtarex.Engine.TableLoader.GenericElement<int>
    {
        private int rank = 0;
        private String locID = "";
        private String rankName = "";
        private int amountMax = 0;
        /// <summary>
        /// ClanHierarchySpecsCollection fills this after loading, setting true for each right named
        /// in the Right1 to Right5 columns. A right missing from the dictionary is not granted, and
        /// an empty or unknown name lands under None.
        /// </summary>
        public Dictionary<GameClanRight, Boolean> Rights = new Dictionary<GameClanRight, bool>();

        [ColumnName("Index")]
        public int Id
        {
            set
            {
                rank = value;
            }
        }

        [ColumnName("LocTag")]
        public String LocId
        {
            set
            {
                locID = value;
            }
        }

        public String Rank
        {
            set
            {
                rankName = value;
            }
        }

        [ColumnName("Amount.Max")]
        public int MaxAmount
        {
            set
            {
                amountMax = value;
            }
        }
    }
}
