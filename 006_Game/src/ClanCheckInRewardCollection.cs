using Ixtarex.Engine.TableLoader;

namespace Game
{
    /// <summary>
    /// Check-in reward rows looked up by clan size.
    /// </summary>
    public class ClanCheckInRewardCollection : GenericTable<int, ClanCheckInReward>
    {

    }
}
