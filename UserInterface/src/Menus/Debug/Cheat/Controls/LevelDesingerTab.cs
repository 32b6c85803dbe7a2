/*
 * A ContainerBase tab that keeps a string-to-string dictionary in LevelPaths and handles two
 * list-view events: a tap on a level item and a refresh of item data.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;

using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls;

namespace UserInterface.Menus.Debug.Cheat.Controls
{
	using Ixtarex.Aspects;
	using UserInterface.Components;
	public class LevelDesingerTab : ContainerBase
	{    
		#region the constructor and the Init, destroy methods
		[MethodImpl(MethodImplOptions.NoInlining)]
		public LevelDesingerTab()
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
		#endregion

		#region the register and unregister listeners

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void RegisterEventListeners()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void UnregisterEventListeners()
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LevelItemTapHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LevelItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}
		#endregion
	

		#region the ui display stuffs
	

		#endregion
		
		#region the local variable
		/// <summary>
		/// Keys and values are both strings; Dictionary throws on Add with a duplicate key, and its
		/// indexer throws KeyNotFoundException when a key is missing.
		/// </summary>
		private Dictionary<string, string> LevelPaths;
		#endregion    
	}
}
