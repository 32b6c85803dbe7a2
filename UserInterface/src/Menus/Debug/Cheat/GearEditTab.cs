/*
 * Extends AbstractGearTab with an inventory gear list and three touch-end handlers, for removing
 * gear, powering up and fully powering up. A callback taking a bool reports the result of a debug
 * gear transaction. It overrides the base's RefreshData and FilterItemSelectHandler and keeps a
 * ShopGearDetailBody for a gear preview. RefreshInventoryGearsData is the private counterpart of
 * the public RefreshData.
 */
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Controls.CommonMisc;
using UserInterface.Menus.Shop.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.Debug.Cheat
{
	using Ixtarex.Aspects;
	using UserInterface.Components;
	public class GearEditTab : AbstractGearTab
	{    
		#region The public methods
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GearEditTab()
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Init()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Destroy()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void RegisterEventListeners()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void UnregisterEventListeners()
		{
		}

		#endregion
	
		#region the Listener methods
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemoveGearBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PowerUpBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
			
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FullPowerUpBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		/// <summary>
		/// Receives a single bool rather than event args, so it can tell success from failure but
		/// not which touch-end action started the transaction.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnDebugGearTransactionCompleteHandler(bool result)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InventoryGearsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}
			
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InventoryGearsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InventoryGearsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
		}

		/// <summary>
		/// Overrides the base's filter-selection handler, so filter selections on this tab run this
		/// method; AbstractGearTab's own body runs only if this one calls base.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void FilterItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
		}
		#endregion
	

		#region the overrider method for super Damn it
		/**
		 * Load all of the data everything into the local data structure for displaying
		 */
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void RefreshData()
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshInventoryGearsData()
		{
		}
		#endregion
		
		#region the private variables
        private ShopGearDetailBody mc_gearPreview;
		#endregion
	}
}
