
namespace Game
{
	public class SpawnRoomData
	{
		/// <summary>
		/// One entry maps a device tier to how many heroes a room holds.
		/// </summary>
		private TagLODComponent.DeviceLevel deviceLevel;

		private int heroPerRoom;

		public TagLODComponent.DeviceLevel DeviceLevel
		{
			set { }
		}

		public int HeroPerRoom
		{
			set { }
		}
	}
}
