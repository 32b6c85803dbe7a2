/*
 * Clan rules rows keyed by their Index strings.
 */
using Ixtarex.Engine.TableLoader;

namespace Game
{

    public class ClanSpecsDataCollection : CaseInsensitiveTable<ClanSpecsData>
    {
    }
}
