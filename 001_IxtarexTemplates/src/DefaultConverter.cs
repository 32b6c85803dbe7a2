using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using Ixtarex.Util;

namespace Ixtarex.Templates
{
	/// <summary>
	/// A default converter for all types
	/// </summary>
	public class DefaultConverter : ITemplateConverter
	{
		/// <summary>
		/// createPropRefDict is shared by all converters, while propertyReferences and cachedTypes
		/// belong to each converter instance.
		/// </summary>
		static Func<Type, ConcurrentDictionary<String, PropertyReference>> createPropRefDict;

		ConcurrentDictionary<Type, ConcurrentDictionary<String, PropertyReference>> propertyReferences;
		HashSet<Type> cachedTypes;
		Type type;

		[MethodImpl (MethodImplOptions.NoInlining)]
		public DefaultConverter (Type type)
		{ }

		[MethodImpl (MethodImplOptions.NoInlining)]
		void SortInstanceNodes (List<TNode> nodes, Object instance)
		{
			// Only the first node scoped "__order" is taken out of the list; any later one stays.
			// Without one, the list is left untouched.
			var ordinalNode = nodes.FirstOrDefault (n => n.ScopedName == "__order");
			if (ordinalNode == null)
				return;

			nodes.Remove (ordinalNode);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected virtual void BindInstance (Object instance, TNode node, TemplateContext context)
		{ }

		[MethodImpl (MethodImplOptions.NoInlining)]
		public virtual void SetNodeValue (Object instance, TName name, Object value)
		{ }

		[MethodImpl (MethodImplOptions.NoInlining)]
		void CacheAllProperties (Type type, Boolean forceUpdate = false)
		{ }

		public Type Type {
			get { return type; }
			[MethodImpl (MethodImplOptions.NoInlining)]
			private set { type = value; }
		}
	}
}
