/*
 * Declares the script-facing operations for updating and removing buttons, toggles, lists and
 * labels, each addressed by an integer id or, for removal, by a callback of the matching delegate
 * type. Three id-keyed dictionaries, one per delegate type, and a nextId counter are declared for
 * those callbacks. Fast-access writes go straight to MenuComponent's SetFastValue.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Sequences;
using Ixtarex.Util;
namespace Ixtarex.Engine
{
	[Component("Global Components/GUI", true), Scriptable]
	public class GUIComponent : MenuComponent, IFastAccess
	{
		public delegate void OnClicked();

		public delegate void OnToggled(bool value);

		public delegate void OnSelected(int index);

		private Dictionary<int, OnClicked> clicks;

		private Dictionary<int, OnToggled> toggles;

		private Dictionary<int, OnSelected> selects;

		private int nextId;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GUIComponent()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Scriptable]
		public void UpdateButton(int id, string label)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Scriptable]
		public void RemoveButton(int id)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Scriptable]
		public void RemoveButton(OnClicked onClicked)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Scriptable]
		public void RemoveToggle(int id)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Scriptable]
		public void RemoveToggle(OnToggled onToggled)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Scriptable]
		public void RemoveList(int id)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Scriptable]
		public void RemoveList(OnSelected onSelected)
		{
		}

		/// <summary>
		/// Omitted colours are default(Color), and the scale defaults to 1.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Scriptable]
		public void UpdateLabel(int id, string label, float scale = 1f, Color textColor = default(Color), Color backgroundColor = default(Color))
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Scriptable]
		public void RemoveLabel(int id)
		{
		}

		/// <summary>
		/// Forwards token, level and value unchanged to the base MenuComponent implementation.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			base.SetFastValue(token, level, value);
		}
	}
}
