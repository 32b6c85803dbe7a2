using Ixtarex.Util;

namespace Ixtarex.Engine
{
	/// <summary>
	/// One [Sync] field or property of a component, with its attribute.
	/// </summary>
	public class SyncMemberInfo
	{
		public SyncMemberInfo(FieldOrPropertyInfo member, SyncAttribute attribute)
		{
			Member = member;
			Attribute = attribute;
		}

		public FieldOrPropertyInfo Member { get; private set; }
		public SyncAttribute Attribute { get; private set; }
	}
}
