/*
 * Tracks one component's membership across many groups, with a flag for each group, and offers a
 * GroupMembershipChanged event that carries the component and the group concerned.
 * SetGroupMembership takes the group together with the flag, so one handler can serve any number
 * of groups.
 */
using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class UngroupComponentHandler
	{
		private Action< Component, ComponentGroup > GroupMembershipChanged_;
		private Component Component_;
		/// <summary>
		/// One flag per group; as dictionary keys, each group appears at most once.
		/// </summary>
		private Dictionary< ComponentGroup, bool > groups;

		/// <summary>
		/// Handlers are combined on and removed from the private delegate field.
		/// </summary>
		public event Action< Component, ComponentGroup > GroupMembershipChanged {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			add { GroupMembershipChanged_ += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			remove { GroupMembershipChanged_ -= value; }
		}

		public Component Component {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return Component_; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private set { Component_ = value; }
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public UngroupComponentHandler(Component component)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetGroupMembership(ComponentGroup group, bool value)
		{
			;
		}
	}
}
