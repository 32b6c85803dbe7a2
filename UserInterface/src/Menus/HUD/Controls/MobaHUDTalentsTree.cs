using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using System.Collections.Generic;
using UserInterface.Utilities;

namespace UserInterface.Menus.HUD.Controls
{
	/// <summary>
	/// Talent picker that also knows which talents are already chosen. Because it lists IFastAccess
	/// again with its own SetFastValue, calls made through IFastAccess on a tree reach this
	/// version, not the base one.
	/// </summary>
	public class MobaHUDTalentsTree : MobaHUDTalentSelection, IFastAccess
	{
		private string[] _selectedTalentNames;

		/// <summary>
		/// Kept apart from the base class's private map of the same name.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// Takes the background size, as MobaHUDTalentSelection does (none for the HUD's blank member).
		/// </summary>
		public MobaHUDTalentsTree(float bgWidth = 0f, float bgHeight = 0f)
			: base(bgWidth, bgHeight)
		{
		}

		protected override void RegisterEventListeners()
		{
		}

		protected override void UnregisterEventListeners()
		{
		}

		public override void Show()
		{
		}

		public override void Hide()
		{
		}

		private void StageTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		/// <summary>
		/// Keeps the tree centred on the width the HUD is laid out for.
		/// </summary>
		public void RefreshAnchoring()
		{
			X = (HUD.DEFAULT_STAGE_WIDTH - Width) * 0.5f;
		}
		protected override void TalentsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}

		/// <summary>
		/// This is an overload, not an override, so the base RefreshData(talents, callback) is
		/// still callable on a tree.
		/// </summary>
		public void RefreshData(MOBATalent[] talents, string[] selectedTalentNames)
		{
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
