using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The arena pass as the profile saves it: which bundle a selected one is saved as, and whether the VIP
	/// pass was bought. The bundles' saved ids are set by the template of the object that carries it.
	/// </summary>
	[Component("Meta/ArenaPassManager", false)]
	public class ArenaPassManager : RunningInstanceComponent<ArenaPassManager>
	{
		/// <summary>
		/// The bundle each selected bundle is saved as (a selected bundle not listed is saved as itself).
		/// </summary>
		public Dictionary<int, int> BundlesToSave { get; set; } = new Dictionary<int, int>();

		/// <summary>
		/// The bundle the selected one is saved as.
		/// </summary>
		public static int GetBundleToSave(int selectedBundle)
		{
			int saved;
			return Instance != null && Instance.BundlesToSave != null && Instance.BundlesToSave.TryGetValue(selectedBundle, out saved) ? saved : selectedBundle;
		}

		/// <summary>
		/// The matcher's value of the VIP purchase as saved: 1 when bought ("true", "1" or true), else 0.
		/// </summary>
		public static int IsVIPPurchased(object value)
		{
			if (value == null)
				return 0;
			string text = value.ToString();
			bool bought;
			int number;
			if (bool.TryParse(text, out bought))
				return bought ? 1 : 0;
			return int.TryParse(text, out number) && number != 0 ? 1 : 0;
		}
	}
}
