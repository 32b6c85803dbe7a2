using System;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	/// <summary>
	/// What a world knows of the program's types: the table in which its streams number them.
	/// </summary>
	public class WorldMetaInfo
	{
		public TypeTable Types { get; } = new TypeTable();

		/// <summary>
		/// Numbers the types as the program's TypeID registry does, so every world of the program
		/// reads a type under the numbers another wrote it with.
		/// </summary>
		public class TypeTable
		{
			public TypeID GetTypeID(Type type)
			{
				return TypeID.GetTypeID(type);
			}

			/// <summary>
			/// The type of a StaticID and InstanceID; null when none has them.
			/// </summary>
			public Type GetType(int staticID, int instanceID)
			{
				return TypeID.FromIDs(staticID, instanceID);
			}
		}
	}
}
