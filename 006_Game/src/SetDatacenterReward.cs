using System.Collections.Generic;
using Ixtarex.DeltaDNA;
using Ixtarex.Sequences;
using TrackingStatsType = Ixtarex.DeltaDNA.GameState.Items.Item.StatsType;
using Game.Tracking;
namespace Game
{
	public class SetDatacenterReward : SpecialReward
	{
		public SetDatacenterReward()
		{ }

		public SetDatacenterReward(string id)
			: base()
		{
		}

		/// <summary>
		/// All the work is done by the SetDataCenterContents constructor from the id and message.
		/// No gain event is recorded here.
		/// </summary>
		public override void Give(PlayerProfileComponent player, List<HeroDef> heroes = null, bool isBonusAllowed = false, InboxMessage msg = null, bool isAutoClaim = false)
		{
			SetDataCenterContents setDataContents = new SetDataCenterContents(Id, msg);
		}
	}
}
