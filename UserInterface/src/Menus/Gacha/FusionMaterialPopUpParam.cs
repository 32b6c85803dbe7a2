/*
 * Groups a ChampionFilter, a required and a selected ChampionVO, and a close callback that callers
 * can set through a write-only property but cannot read back.
 */
using System;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Menus.Gacha
{
	public class FusionMaterialPopUpParam
	{
		public ChampionFilter ChampionFilter;

		public ChampionVO RequiredChampion;

		public ChampionVO SelectedChampion;

		private Action _onClosed;

		public Action OnClosed
		{
			set
			{
			}
		}

		public FusionMaterialPopUpParam(ChampionFilter championFilter, ChampionVO requiredChampion)
		{
		}
    }
}
