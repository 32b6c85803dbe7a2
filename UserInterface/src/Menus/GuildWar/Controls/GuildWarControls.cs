/*
 * Defines two guild war UI controls, each pairing an existing base control with IFastAccess: a
 * list node built on ListBase and a result portrait built on TeamSelectionChampionPortrait. The
 * portrait's RefreshData override has an empty body and does not call the base version.
 */
using Ixtarex.Aspects;
using UserInterface.Controls;
using UserInterface.Menus.TeamSelection.Controls;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Geom;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.Menus.GuildWar.Controls
{
	internal class GuildwarListNode : ListBase, IFastAccess
	{
		public GuildwarListNode()
			: base()
		{
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}

	internal class GuildwarResultPortrait : TeamSelectionChampionPortrait, IFastAccess
	{
		public GuildwarResultPortrait()
			: base()
		{
		}

        protected override void RefreshData()
        {
        }

		void IFastAccess.SetFastValue(int token, int level, object value)
		{

		}
	}
}
