/*
 * Turns a list member's child nodes into a list of their values for the base converter, and can
 * fill a list with instances created from a node's children.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Templates
{
	/// <summary>
	/// A converter for List<T> and other IList implementations.
	/// </summary>
	class ListConverter : DefaultConverter
	{
		static readonly TName addName = new TName ("add");
		/// <summary>
		/// Element type per list type, shared by every ListConverter.
		/// </summary>
		static ConcurrentDictionary<Type, Type> elementTypes = new ConcurrentDictionary<Type, Type> ();

		public ListConverter (Type type)
			: base (type)
		{ }

		[MethodImpl (MethodImplOptions.NoInlining)]
		void ApplyAddNodes (Type targetType, TNode sourceNode, TemplateContext context, IList list)
		{
			if (!elementTypes.ContainsKey (targetType))
				elementTypes[targetType] = targetType.GetGenericArguments ()[0];

			var elementType = elementTypes[targetType];

			foreach (var child in sourceNode.Children) {
				// Each child is created as the list's first type argument, so a type name in the
				// child can still pick a derived type.
				var childValue = TemplateActivator.Create (child, elementType, context);
				list.Add (childValue);
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public override void SetNodeValue (Object instance, TName name, Object value)
		{
			if (value is IEnumerable<TNode>) {
				value =
					(from TNode n in (IEnumerable<TNode>)value
					 select n.Value).ToList ();
			}

			base.SetNodeValue (instance, name, value);
		}
	}
}
