using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Globalization;
using System.Reflection;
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

		/// <summary>
		/// The context of the binding in progress on this thread, for the values that
		/// SetNodeValue creates.
		/// </summary>
		[ThreadStatic]
		static TemplateContext bindingContext;

		[MethodImpl (MethodImplOptions.NoInlining)]
		public DefaultConverter (Type type)
		{
			Type = type;
			propertyReferences = new ConcurrentDictionary<Type, ConcurrentDictionary<String, PropertyReference>> ();
			cachedTypes = new HashSet<Type> ();

			if (createPropRefDict == null)
				createPropRefDict = CreatePropertyReferences;
		}

		/// <summary>
		/// The members a template sets on a type: its templated members and its publicly
		/// written properties that cannot be read; a member that is not public is bound as such.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		static ConcurrentDictionary<String, PropertyReference> CreatePropertyReferences (Type type)
		{
			var references = new ConcurrentDictionary<String, PropertyReference> ();

			foreach (var member in TemplatedMembers (type, true))
				references[member.Name] = new PropertyReference (type, member.Name, null, BindingFlags.Instance |
					(type.GetMember (member.Name, BindingFlags.Instance | BindingFlags.Public).Length > 0 ? BindingFlags.Public : BindingFlags.NonPublic));

			return references;
		}

		/// <summary>
		/// The templated members of a type: public instance properties that can be read (or,
		/// when a template sets them, that cannot) and publicly written and take no index, and
		/// public fields that are not read-only, unless the member or its type carries TemplateIgnore;
		/// a member marked TemplateIgnore(false) is templated however it is written.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		static IEnumerable<MemberInfo> TemplatedMembers (Type type, Boolean writeOnly = false)
		{
			Func<MemberInfo, Type, Boolean> ignored = (member, memberType) =>
				(member.GetCustomAttribute<TemplateIgnoreAttribute> ()?.Ignore ?? false) ||
				(memberType.GetCustomAttribute<TemplateIgnoreAttribute> ()?.Ignore ?? false);
			Func<MemberInfo, Boolean> kept = member => member.GetCustomAttribute<TemplateIgnoreAttribute> ()?.Ignore == false;

			foreach (var property in type.GetProperties (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
				if (property.GetIndexParameters ().Length == 0 && (property.CanRead || writeOnly) && property.SetMethod != null && (property.SetMethod.IsPublic || kept (property)) &&
					!ignored (property, property.PropertyType))
					yield return property;
			}

			foreach (var field in type.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
				if ((field.IsPublic || kept (field)) && !field.IsInitOnly && !ignored (field, field.FieldType))
					yield return field;
			}
		}

		public virtual Boolean CanConvert (Type type)
		{
			return this.type.IsAssignableFrom (type);
		}

		/// <summary>
		/// Creates an instance of the type and binds it to the node; a value node is converted,
		/// and a collection type is filled with the node's children.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public virtual Object Create (TNode node, Type type, TemplateContext context)
		{
			if (node is TValue || node is TEntry)
				return ConvertTo (node.Value, type, context);

			if (IsCollection (type))
				return ConvertTo (CollectionValue (node, type), type, context);

			var instance = Activator.CreateInstance (type, true);

			Apply (instance, node, context);

			return instance;
		}

		/// <summary>
		/// Binds an instance to a node; a templatable instance keeps the node and this converter.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		internal void Apply (Object instance, TNode node, TemplateContext context)
		{
			var previous = bindingContext;

			bindingContext = context;

			try {
				context.PushInstance (instance);

				if (instance is ITemplatable templatable) {
					templatable.TemplateConverter = this;

					if (node is TObject template)
						templatable.Template = template;
				}

				BindInstance (instance, node, context);
			} finally {
				bindingContext = previous;
			}
		}

		/// <summary>
		/// Sets one member of the instance from its node.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		internal void ApplyMember (Object instance, TNode member, TemplateContext context)
		{
			var instanceType = instance.GetType ();

			CacheAllProperties (instanceType);

			if (!propertyReferences[instanceType].TryGetValue (member.Name.Name, out var reference)) {
				TemplateActivator.ErrorHandler.OnPropertyNotFound (instance, member.Name);
				return;
			}

			var propertyType = reference.PropertyType;
			var converter = TemplateActivator.GetConverter (propertyType, context);
			var paths = ReferencePaths (member, propertyType, context);

			// The member names other objects of the template by their paths from its root: it is
			// set once the whole template is made (TemplateContext.LateResolveReferences).
			if (paths != null && context.Root != null) {
				foreach (var path in paths)
					context.AddUnresolvedReference (instance, member, context.Root, path);
				return;
			}

			// A value is read by the converter of its member's type, as it was written.
			if (member is TValue || member is TEntry) {
				(converter as DefaultConverter ?? this).SetNodeValue (instance, member.Name, converter is DefaultConverter ? member.Value : converter.Create (member, propertyType, context));
			} else if (IsCollection (propertyType)) {
				(converter as DefaultConverter ?? this).SetNodeValue (instance, member.Name, member.Children);
			} else {
				var value = TemplateActivator.Create (member, propertyType, context);

				if (instance is ITemplatable parent && value is ITemplatable child)
					parent.SetTemplateChild (member.Name.Name, child);

				(converter as DefaultConverter ?? this).SetNodeValue (instance, member.Name, value);
			}
		}

		/// <summary>
		/// The paths a member names: a string given to a member of a type made from templates, or
		/// the strings of a list of them; null when the member names no object.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		static IEnumerable<String> ReferencePaths (TNode member, Type propertyType, TemplateContext context)
		{
			Func<Type, Boolean> referable = type => !type.IsAssignableFrom (typeof (String)) && TemplateActivator.GetConverter (type, context) is DefaultConverter;

			if (member is TValue && member.Value is String path && referable (propertyType))
				return new[] { path };

			if (member is TArray && (propertyType.IsArray || TemplateActivator.IsGeneric (propertyType, typeof (IList<>))) && member.Children.Any () &&
				member.Children.All (item => item is TValue && item.Value is String) && referable (ElementType (propertyType)))
				return member.Children.Select (item => (String)item.Value).ToList ();

			return null;
		}

		/// <summary>
		/// Sets a member that named objects of the template by their paths from its root: the
		/// root's converter finds each; one found nowhere is told to the error handler.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		internal void ApplyReferences (Object instance, TNode member, IEnumerable<(Object Root, String Path)> paths, TemplateContext context)
		{
			CacheAllProperties (instance.GetType ());

			var propertyType = propertyReferences[instance.GetType ()][member.Name.Name].PropertyType;
			var isCollection = IsCollection (propertyType);
			var found = new List<Object> ();

			foreach (var (root, path) in paths) {
				var value = TemplateActivator.GetBinder (root.GetType (), context).FindReference (root, path, isCollection ? ElementType (propertyType) : propertyType);

				if (value == null)
					TemplateActivator.ErrorHandler.OnReferenceNotFound (path);

				found.Add (value);
			}

			SetNodeValue (instance, member.Name, isCollection ? found : found[0]);
		}

		/// <summary>
		/// The object of the type at the path from the root: the members named by the path's
		/// parts, separated by '/', one from the other; null when there is none of the type.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public virtual Object FindReference (Object root, String path, Type type)
		{
			var found = root;

			foreach (var name in path.Split (new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)) {
				var member = (MemberInfo)found?.GetType ().GetProperty (name) ?? found?.GetType ().GetField (name);

				found = member is PropertyInfo property ? property.GetValue (found) : (member as FieldInfo)?.GetValue (found);
			}

			return type.IsInstanceOfType (found) ? found : null;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		static Type ElementType (Type type)
		{
			return type.IsArray ? type.GetElementType () : GenericArguments (type, typeof (IList<>))[0];
		}

		/// <summary>
		/// Array, list and dictionary types; strings are not collections here.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		static Boolean IsCollection (Type type)
		{
			return type.IsArray || TemplateActivator.IsGeneric (type, typeof (IDictionary<,>)) || TemplateActivator.IsGeneric (type, typeof (IList<>));
		}

		/// <summary>
		/// The children of a node in the form the collection converter of the type takes.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		static Object CollectionValue (TNode node, Type type)
		{
			if (TemplateActivator.IsGeneric (type, typeof (IDictionary<,>)))
				return node.Children.ToDictionary (n => n.Name.Scope, n => n);

			return node.Children.ToArray ();
		}

		/// <summary>
		/// Converts what a node gives to the target type: nodes are created through the
		/// activator, collections are rebuilt element by element, enums are parsed, a type with a
		/// conversion operator from a number or string takes the value through it, and other
		/// values are changed with the invariant culture.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		internal static Object ConvertTo (Object value, Type targetType, TemplateContext context)
		{
			if (value == null)
				return null;

			if (value is TNode node)
				return TemplateActivator.Create (node, targetType, context);

			var underlying = Nullable.GetUnderlyingType (targetType) ?? targetType;

			if (targetType.IsArray && value is IEnumerable items && !(value is String)) {
				var elementType = targetType.GetElementType ();
				var elements = items.Cast<Object> ().Select (item => ConvertTo (item, elementType, context)).ToList ();
				var array = Array.CreateInstance (elementType, elements.Count);

				for (var i = 0; i < elements.Count; i++)
					array.SetValue (elements[i], i);

				return array;
			}

			if (value is IDictionary entries && TemplateActivator.IsGeneric (targetType, typeof (IDictionary<,>))) {
				var arguments = GenericArguments (targetType, typeof (IDictionary<,>));
				var dictionary = (IDictionary)Activator.CreateInstance (targetType.IsInterface ? typeof (Dictionary<,>).MakeGenericType (arguments) : targetType);

				foreach (DictionaryEntry entry in entries)
					dictionary.Add (ConvertTo (entry.Key, arguments[0], context), ConvertTo (entry.Value, arguments[1], context));

				return dictionary;
			}

			if (value is IEnumerable list && !(value is String) && TemplateActivator.IsGeneric (targetType, typeof (IList<>))) {
				var elementType = GenericArguments (targetType, typeof (IList<>))[0];
				var result = (IList)Activator.CreateInstance (targetType.IsInterface ? typeof (List<>).MakeGenericType (elementType) : targetType);

				foreach (var item in list)
					result.Add (ConvertTo (item, elementType, context));

				return result;
			}

			if (underlying.IsInstanceOfType (value))
				return value;

			if (underlying.IsEnum)
				return value is String name ? Enum.Parse (underlying, name) : Enum.ToObject (underlying, value);

			// A type that is no number nor string but converts from one (a Time from its seconds)
			// takes the value through its own conversion operator.
			var cast = value is IConvertible && !typeof (IConvertible).IsAssignableFrom (underlying) ? underlying.GetMethods (BindingFlags.Public | BindingFlags.Static)
				.FirstOrDefault (m => (m.Name == "op_Implicit" || m.Name == "op_Explicit") && m.ReturnType == underlying && typeof (IConvertible).IsAssignableFrom (m.GetParameters ()[0].ParameterType)) : null;

			if (cast != null)
				return cast.Invoke (null, new[] { ConvertTo (value, cast.GetParameters ()[0].ParameterType, context) });

			if (value is IConvertible)
				return Convert.ChangeType (value, underlying, CultureInfo.InvariantCulture);

			return value;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		static Type[] GenericArguments (Type type, Type definition)
		{
			if (type.IsGenericType && type.GetGenericTypeDefinition () == definition)
				return type.GetGenericArguments ();

			return type.GetInterfaces ().First (i => i.IsGenericType && i.GetGenericTypeDefinition () == definition).GetGenericArguments ();
		}

		/// <summary>
		/// Builds the template of a value: a dictionary gives an object keyed by its keys, other
		/// collections an array, and an instance an object with its type name and members.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public virtual TNode ToTemplate (Object value)
		{
			if (value is IDictionary dictionary) {
				var members = new TObject ();

				foreach (DictionaryEntry entry in dictionary)
					members[new TName (Convert.ToString (entry.Key, CultureInfo.InvariantCulture))] = TObject.From (entry.Value);

				return members;
			}

			if (value is IEnumerable items && !(value is String)) {
				var array = new TArray ();

				foreach (var item in items)
					array.Add (TObject.From (item));

				return array;
			}

			var valueType = value.GetType ();
			var template = new TObject ();

			CacheAllProperties (valueType);
			template.DeclaredType = TemplateActivator.DefaultContext.GetTypeName (valueType);

			var references = propertyReferences[valueType];

			foreach (var member in TemplatedMembers (valueType)) {
				if (!references.TryGetValue (member.Name, out var reference))
					continue;

				var memberValue = reference.IsProperty ? reference.PropertyInfo.GetValue (value) : reference.FieldInfo.GetValue (value);

				template[new TName (member.Name)] = TObject.From (memberValue);
			}

			return template;
		}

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

		/// <summary>
		/// Sets the instance's members from the node's effective children, with the instance's
		/// layer; type names, layers and the Sealed switch are not members.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		protected virtual void BindInstance (Object instance, TNode node, TemplateContext context)
		{
			var layer = (instance as ITemplatable)?.TemplateLayer;
			var members = (node is TObject template ? template.ExtendsNodes (layer) : node.Children)
				.Where (n => n.Name.Type != TNameType.TypeName && n.Name.Name != TNode.LayerName.Name && n.Name.Name != TNode.SealedName.Name)
				.ToList ();

			SortInstanceNodes (members, instance);

			foreach (var member in members)
				ApplyMember (instance, member, context);
		}

		/// <summary>
		/// Sets the named member of the instance, converted to the member's type.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public virtual void SetNodeValue (Object instance, TName name, Object value)
		{
			var instanceType = instance.GetType ();

			CacheAllProperties (instanceType);

			if (!propertyReferences[instanceType].TryGetValue (name.Name, out var reference)) {
				TemplateActivator.ErrorHandler.OnPropertyNotFound (instance, name);
				return;
			}

			reference.SetLocalValue (instance, ConvertTo (value, reference.PropertyType, bindingContext ?? TemplateActivator.DefaultContext));
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void CacheAllProperties (Type type, Boolean forceUpdate = false)
		{
			lock (cachedTypes) {
				if (!forceUpdate && cachedTypes.Contains (type))
					return;

				propertyReferences[type] = createPropRefDict (type);
				cachedTypes.Add (type);
			}
		}

		public Type Type {
			get { return type; }
			[MethodImpl (MethodImplOptions.NoInlining)]
			private set { type = value; }
		}
	}
}
