using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The type tests with which BitStream picks a serializer, and the members it writes of other objects.
	/// </summary>
	public static class BitStreamTypeExtensions
	{
		static bool IsGeneric(Type type, Type definition)
		{
			return type.IsGenericType && type.GetGenericTypeDefinition() == definition;
		}

		public static bool IsArraySegment(this Type type) => IsGeneric(type, typeof(ArraySegment<>));
		public static bool IsGenericList(this Type type) => IsGeneric(type, typeof(List<>));
		public static bool IsGenericLinkedList(this Type type) => IsGeneric(type, typeof(LinkedList<>));
		public static bool IsGenericDictionary(this Type type) => IsGeneric(type, typeof(Dictionary<,>));
		public static bool IsGenericHashSet(this Type type) => IsGeneric(type, typeof(HashSet<>));
		public static bool IsKeyValuePair(this Type type) => IsGeneric(type, typeof(KeyValuePair<,>));
		public static bool IsGenericSet(this Type type) => typeof(Ixtarex.Collections.ISet).IsAssignableFrom(type);
		public static bool IsGenericSerializableCollection(this Type type) => type.IsGenericType && typeof(ISerializableCollection).IsAssignableFrom(type);

		/// <summary>
		/// The type's TypeID in the world's type table.
		/// </summary>
		public static TypeID GetTypeID(this Type type, World world) => world.MetaInfo.Types.GetTypeID(type);

		/// <summary>
		/// The instance fields and the readable and writable properties of a type, in declaration
		/// order; a struct that has none of them (a pair, whose constructor takes its members) gives
		/// its readable properties. Utils.IsFieldOrPropertySerializable and Ignored tell which of
		/// them are written.
		/// </summary>
		public static List<FieldOrPropertyInfo> GetFieldsAndPropertiesInfo(this Type type)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
			var members = type.GetFieldsOrProperties(flags)
				.Where(x => x.Gettable && !x.IsIndexedProperty)
				.OrderBy(x => x.MemberInfo.MetadataToken)
				.ToList();
			var settable = members.Where(x => x.Settable).ToList();
			return settable.Count > 0 || !type.IsValueType ? settable : members;
		}

		extension(FieldOrPropertyInfo info)
		{
			/// <summary>
			/// The width a [Sync] attribute gives a member, or BitStream.undefinedBitSize.
			/// </summary>
			public int Length
			{
				get { return info.MemberInfo.GetCustomAttribute<SyncAttribute>(true)?.Bits ?? BitStream.undefinedBitSize; }
			}

			/// <summary>
			/// The member's type.
			/// </summary>
			public Type Type
			{
				get { return info.FieldOrPropertyType; }
			}

			/// <summary>
			/// Marked [TemplateIgnore]: neither kept in templates nor written.
			/// </summary>
			public bool Ignored
			{
				get { return info.MemberInfo.IsDefined(typeof(Ixtarex.Templates.TemplateIgnoreAttribute), true); }
			}
		}
	}
}
