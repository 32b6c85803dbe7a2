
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
			get { return deviceLevel; }
			set { deviceLevel = value; }
		}

		public int HeroPerRoom
		{
			get { return heroPerRoom; }
			set { heroPerRoom = value; }
		}
	}
}
