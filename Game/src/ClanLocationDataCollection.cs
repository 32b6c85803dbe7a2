/*
 * Location rows keyed by their int Index, one entry per row.
 */
using Ixtarex.Engine.TableLoader;

namespace Game
{
    public class ClanLocationDataCollection : GenericTable<int, ClanLocationData>
    {
    }
}
