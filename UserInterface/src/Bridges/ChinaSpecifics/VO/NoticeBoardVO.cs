using System;

namespace UserInterface.Bridges.ChinaSpecifics.VO
{
	/// <summary>
	/// One notice of the notice board: until when it runs, and the asset link its go button follows.
	/// </summary>
	public class NoticeBoardVO
	{
		public DateTime EndDate { get; set; }

		public string AssetAction { get; set; }
	}
}
