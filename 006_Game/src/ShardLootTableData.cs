using Ixtarex.Engine;
using Ixtarex.Collections;
using Game.Tracking;

namespace Game
{
	public partial class ShardLootTableData : LootTableData
	{
	}
}
