/*
 * Declares a fusion combination view as a ContainerBase with IFastAccess that keeps two recipe
 * lists, one labelled all and one major, plus the champion name, element icon, glow, tier stars
 * and path sprites it displays. It overrides Init, Destroy and the register/unregister listener
 * pair but not Show or Hide. List handling is split into three levels: champions get data, select,
 * deselect and tap handlers, while children and grandchildren get only data handlers.
 * InitChildrenList and InitGrandChildrenList each take their list as a ScrollableListBase
 * argument.
 */
using Game;
using Ixtarex.Aspects;
using System.Collections.Generic;               //Dictionary, List
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.StarComponent;
using UserInterface.Managers;
using UserInterface.Utilities;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls;

namespace UserInterface.Menus.Gacha.Controls
{
	public class GachaFusionCombination : ContainerBase, IFastAccess
	{
		/// <summary>
		/// Two lists of the same element type, both null at start, so the full set and the major
		/// set are held side by side.
		/// </summary>
		private List<Game.FusionCombinationData> _fusionRecipesAll = null;
		private List<Game.FusionCombinationData> _fusionRecipesMajor = null;
		private TextBase tf_championName = null;
		private ElementIcon mc_championElement = null;
		private BitmapBase mc_elementGlow = null;
		/// <summary>
		/// The tier is shown through a LinearStarComponent, unlike the other display fields, which
		/// are text, sprites or bitmaps.
		/// </summary>
		private LinearStarComponent cmp_tier = null;
		/// <summary>
		/// A path holder sprite plus a filled and an empty path sprite, all null until assigned.
		/// </summary>
		private Sprite mc_pathHolder = null;
		private Sprite mc_pathFilled = null;
		private Sprite mc_pathEmpty = null;
		/// <summary>
		/// Static, so every instance of this view shares one token map. It starts null.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap = null;
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public GachaFusionCombination()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void Init()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void Destroy()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void RegisterEventListeners()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void UnregisterEventListeners()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ChampionsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ChampionsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ChampionsItemTapHandler(object sender, ListViewItemEventArgs e)
		{
		}

		/// <summary>
		/// The children and grandchildren levels get only a data handler, with no select, deselect
		/// or tap handlers as on the champion list.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ChildrenItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void GrandChildrenItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void HelpBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void RefreshData()
		{
		}

		/// <summary>
		/// The list arrives as a parameter, since the class keeps no field for the children or
		/// grandchildren lists.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void InitChildrenList(ScrollableListBase list)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void InitGrandChildrenList(ScrollableListBase list)
		{
		}

		/// <summary>
		/// Explicit interface implementation, callable only through an IFastAccess reference.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
