using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The synchronized ([Sync]) members of one component type, in a fixed order.
	/// </summary>
	public class SyncInfo
	{
		public SyncInfo(Type componentType, List<SyncMemberInfo> members)
		{
			ComponentType = componentType;
			Members = members;
		}

		public Type ComponentType { get; private set; }
		public List<SyncMemberInfo> Members { get; private set; }
	}
}
