/*
 * List table holding the energy conversion rows in load order.
 */
using Ixtarex.Engine.TableLoader;

namespace Game
{
    public class ClanEnergyConverterDataCollection : GenericListTable<ClanEnergyConverterData>
    {

    }
}
