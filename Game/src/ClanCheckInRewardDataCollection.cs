/*
 * List table of check-in steps that GetRewardDataTable fills, one element per row.
 */
namespace Game
{
    public class ClanCheckInRewardDataCollection : Ixtarex.Engine.TableLoader.GenericListTable<Game.ClanCheckInRewardData>
    {
    }
}
