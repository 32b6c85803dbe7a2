
using System;
using Ixtarex.Engine;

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

		/// <summary>
		/// The room entry of this SocialHub row: the device level at column 2 * entry, the heroes per
		/// room at column 2 * entry + 1; an unknown device level reads as LowEnd.
		/// </summary>
		public static SpawnRoomData Parse(Database.Table table, int entry, int row)
		{
			SpawnRoomData data = new SpawnRoomData();
			TagLODComponent.DeviceLevel deviceLevel;
			Enum.TryParse(table[row, entry * 2].ToValue<string>(), true, out deviceLevel);
			data.DeviceLevel = deviceLevel;
			data.HeroPerRoom = table[row, entry * 2 + 1].ToValue<int>();
			return data;
		}
	}
}
