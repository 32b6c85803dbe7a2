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
			Id = id;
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

	/// <summary>
	/// A datacenter the server orders the player over to, with the inbox message that carries the
	/// order: made, it sets the running profile's datacenter change going.
	/// </summary>
	public class SetDataCenterContents
	{
		public string Datacenter { get; private set; }

		public InboxMessage Message { get; private set; }

		public SetDataCenterContents(string datacenter, InboxMessage msg)
		{
			Datacenter = datacenter;
			Message = msg;
			PlayerProfileComponent.Instance.SetDatacenter(datacenter);
		}
	}
}
