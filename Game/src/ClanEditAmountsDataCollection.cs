/*
 * Table of ClanEditAmountsData rows keyed by their Index strings.
 */
using Ixtarex.Engine.TableLoader;

namespace Game
{
    public class ClanEditAmountsDataCollection : CaseInsensitiveTable<ClanEditAmountsData>
    {
    }
}
