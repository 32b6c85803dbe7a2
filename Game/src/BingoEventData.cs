/*
 * Describes a bingo event: a grid of tasks, each with an id, target amount and rewards, and
 * rewards for finished rows, columns and the whole grid.
 */
using Ixtarex.OnlinePlatform;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Game
{
	public class BingoEventData
	{
		public class BingoTask
		{
			public string TaskId;

			public int Amount;

			public List<Reward> TaskRewards;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public BingoTask()
			{
			}
		}

		public string Title;

		public int RewardExpiration;

		public List<List<BingoEventData.BingoTask>> Tasks;

		public List<List<Reward>> RowRewards;

		public List<List<Reward>> ColumnRewards;

		public List<Reward> GridRewards;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BingoEventData()
		{
		}

		/// <summary>
		/// The grid's task ids, row by row, each row in column order.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<IEnumerable<string>> GenerateRows()
		{
			// Rows are built lazily as the caller enumerates; a null Tasks throws only then, not
			// when GenerateRows is called.
			foreach (List<BingoTask> row in Tasks)
				yield return row.ConvertAll(task => task.TaskId);
		}
	}
}
