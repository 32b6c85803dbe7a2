using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// Which champion each visible gacha gives (filled by the gacha pickers; set by the profile's template).
	/// </summary>
	public class VisibleGearCodex
	{
		/// <summary>
		/// The champion id by gacha id.
		/// </summary>
		public Dictionary<string, string> GachaChampionIds = new Dictionary<string, string>();

		/// <summary>
		/// The champion id of a gacha, null when the gacha has none.
		/// </summary>
		public string GetGachaChampionId(string gachaId)
		{
			string championId;
			if (gachaId == null || GachaChampionIds == null || !GachaChampionIds.TryGetValue(gachaId, out championId))
				return null;
			return championId;
		}
	}
}
