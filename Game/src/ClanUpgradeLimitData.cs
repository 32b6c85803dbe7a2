/*
 * One row of an upgrade limit table: an Id, the Limit the row allows and its Price. Limit has a
 * getter so that ClanUpgradeLimitDataCollection can track the highest limit as rows are added.
 */
using System.Xml.Serialization;

namespace Game
{
    public class ClanUpgradeLimitData : Ixtarex.Engine.TableLoader.GenericElement<int>
    {
        private int element = 0;
        private int limit = 0;
        private int price = 0;

        public int Id
        {
            set
            {
                element = value;
            }
        }

        public int Limit
        {
            get
            {
                return limit;
            }
            set
            {
                limit = value;
            }
        }

        public int Price
        {
            set
            {
                price = value;
            }
        }
    }
}
