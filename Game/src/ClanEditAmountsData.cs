/*
 * One row of a table giving, for each element named in the Index column, a Min, a Max and a Steps
 * value. The loader stores each column through a set-only property.
 */
using System;
using Ixtarex.Engine;

namespace Game
{
    public class ClanEditAmountsData : Ixtarex.Engine.TableLoader.GenericElement<string>
    {
        private String element = "";

        private int min= 0;
        private int max = 0;
        private int steps = 0;

        /// <summary>
        /// This is the row key, read from the Index column rather than from a column named Id.
        /// </summary>
        [Ixtarex.Engine.ColumnName("Index")]
        public String Id
        {
            set
            {
                element = value;
            }
        }
        
        public int Min
        {
            set
            {
                min = value;
            }
        }

        public int Max
        {
            set
            {
                max = value;
            }
        }

        public int Steps
        {
            set
            {
                steps = value;
            }
        }
    }
}
