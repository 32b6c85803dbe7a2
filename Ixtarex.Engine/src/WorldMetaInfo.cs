using System;
using System.Linq;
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
			static bool partsNumbered;

			/// <summary>
			/// The program's parts (the numbered assemblies loaded when the first type is numbered)
			/// are numbered first, by name, so two runs of the program give their types the same
			/// numbers whichever type they write first; a constructed generic type still takes its
			/// number when first written.
			/// </summary>
			static void NumberParts()
			{
				lock (typeof(TypeTable))
				{
					if (partsNumbered)
						return;
					partsNumbered = true;
					var parts = AppDomain.CurrentDomain.GetAssemblies()
						.Where(assembly => !assembly.IsDynamic && System.Text.RegularExpressions.Regex.IsMatch(assembly.GetName().Name, @"^\d{3}_"))
						.OrderBy(assembly => assembly.GetName().Name, StringComparer.Ordinal);
					foreach (var assembly in parts)
						TypeID.EnableAssembly(assembly);
				}
			}

			public TypeID GetTypeID(Type type)
			{
				NumberParts();
				return TypeID.GetTypeID(type);
			}

			/// <summary>
			/// The type of a StaticID and InstanceID; null when none has them.
			/// </summary>
			public Type GetType(int staticID, int instanceID)
			{
				NumberParts();
				return TypeID.FromIDs(staticID, instanceID);
			}
		}
	}
}
