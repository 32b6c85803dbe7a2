/*
 * Holds one component, one group and a membership flag for that single group, and lets listeners
 * subscribe to a GroupMembershipChanged event that carries a component and a group. Listeners join
 * and leave through the event's accessors, which combine and remove delegates on a private field.
 * Group can only be written from outside, while Component is read publicly and written only inside
 * the class.
 */
using System;

namespace Ixtarex.Engine
{
	public class SingleUngroupableComponentHandler
	{
		/// <summary>
		/// Null until a first handler is added; removing the last handler sets it back to null.
		/// </summary>
		private Action< Component, ComponentGroup > GroupMembershipChanged_;
		private ComponentGroup Group_;
		private Component Component_;
		private bool member;

		public event Action< Component, ComponentGroup > GroupMembershipChanged {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			add { GroupMembershipChanged_ += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			remove { GroupMembershipChanged_ -= value; }
		}

		public ComponentGroup Group {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { Group_ = value; }
		}

		public Component Component {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return Component_; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private set { Component_ = value; }
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public SingleUngroupableComponentHandler(Component component, ComponentGroup group)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetGroupMembership(bool value)
		{
			;
		}
	}
}
