using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine.TableLoader;

namespace Game
{
    /// <summary>
    /// Check-in reward rows looked up by clan size.
    /// </summary>
    public class ClanCheckInRewardCollection : GenericTable<int, ClanCheckInReward>
    {
        /// <summary>
        /// The rewards of the row for that count: the row of the highest key not above it (the
        /// first row when every key is above it), its steps' rewards of type T in order.
        /// </summary>
        public List<T> GetCheckInReward<T>(int count) where T : LevelRewardData
        {
            var rewards = new List<T>();
            var keys = data.Keys.OrderBy(key => key).ToList();
            if (keys.Count == 0)
                return rewards;
            int rowKey = keys.LastOrDefault(key => key <= count);
            if (!data.ContainsKey(rowKey))
                rowKey = keys[0];
            var steps = data[rowKey].CheckInDataTable;
            if (steps != null)
            {
                foreach (var step in steps)
                {
                    if (step != null && step.LevelRewardData != null)
                        rewards.AddRange(step.LevelRewardData.OfType<T>());
                }
            }
            return rewards;
        }
    }
}
