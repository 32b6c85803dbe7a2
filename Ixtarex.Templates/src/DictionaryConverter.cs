/*
 * Builds a dictionary from a collection member's child nodes before the base converter converts
 * its keys and values to the dictionary's types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Reflection;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using PropertyDictionary = System.Collections.Concurrent.ConcurrentDictionary<string, Ixtarex.Util.PropertyReference>;

namespace Ixtarex.Templates
{
	/// <summary>
	/// A converter for Dictionary types.
	/// </summary>
	class DictionaryConverter : DefaultConverter
	{
		/// <summary>
		/// The second type argument, the value type.
		/// </summary>
		private static Func<Type, Type> GetElementType = type => type.GetGenericArguments ()[1];
		private static Func<Type, Boolean> IsStringDictionary = type => type.GetGenericArguments ()[0] == typeof(String);
		private static Func<Type, Boolean> IsIntDictionary = type => type.GetGenericArguments ()[0] == typeof(Int32);

		public DictionaryConverter (Type type)
			: base (type)
		{ }

		[MethodImpl (MethodImplOptions.NoInlining)]
		public override void SetNodeValue (Object instance, TName name, Object value)
		{
			if (value is IEnumerable<TNode>) {
				var list = value as IEnumerable<TNode>;
				if (IsStringDictionary (Type)) {
					// Each node's scope becomes its key and the node its value; two nodes with the
					// same scope make ToDictionary throw.
					value = list.ToDictionary (k => k.Name.Scope, v => v);
				} else if (IsIntDictionary (Type)) {
					// A scope of "3" gives key 3; one that is not a number makes Int32.Parse
					// throw.
					value = list.ToDictionary (k => Int32.Parse (k.Name.Scope), v => v);
				} else {
					throw new InvalidOperationException ("Unsupported dictionary type, only string/interger dictionaries are supported.");
				}
			}

			base.SetNodeValue (instance, name, value);
		}
	}
}
