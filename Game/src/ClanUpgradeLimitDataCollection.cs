/*
 * List table of upgrade limit rows that also records the highest Limit seen as rows are added.
 */
using Ixtarex.Engine.TableLoader;

namespace Game
{
    public class ClanUpgradeLimitDataCollection : GenericListTable<ClanUpgradeLimitData>
    {
        private int maxLimit = 0;

        public int MaxLimit
        {
            set
            {
                maxLimit = value;
            }
        }
        public override void AddElement(object element)
        {
            ClanUpgradeLimitData limitData = element as ClanUpgradeLimitData;
            int limit = limitData.Limit;
            base.AddElement(element);

            // Example: limits 5, 10 and 8 added in turn leave maxLimit at 10. It starts at 0, so a
            // table of negative limits leaves it at 0.
            if(limit > maxLimit)
            {
                maxLimit = limit;
            }
        }

    }
}
