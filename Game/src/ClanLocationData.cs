/*
 * One row of the clan location table: an Index number, a location value and its LocTag key, each
 * stored through a set-only property.
 */
using System;
using System.Xml.Serialization;

namespace Game
{
    public class ClanLocationData : Ixtarex.Engine.TableLoader.GenericElement<int>
    {
        private int element = 0;
        private String location = "";
        private String locId = "";

        [Ixtarex.Engine.ColumnName("Index")]
        public int Id
        {
            set
            {
                element = value;
            }
        }

        public String Location
        {
            set
            {
                location = value;
            }
        }

        /// <summary>
        /// Read from the LocTag column, not from a column named LocId.
        /// </summary>
        [Ixtarex.Engine.ColumnName("LocTag")]
        public String LocId
        {
            set
            {
                locId = value;
            }
        }
    }
}
