using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Templates
{
	public partial class ValueConverter : ITemplateConverter
	{
		[MethodImpl (MethodImplOptions.NoInlining)]
		public ValueConverter ()
		{ }
	}

	/// <summary>
	/// The interface members are implemented explicitly, so they are reachable only through an
	/// ITemplateErrorHandler reference.
	/// </summary>
	class DefaultTemplateErrorHandler : ITemplateErrorHandler
	{
		[MethodImpl (MethodImplOptions.NoInlining)]
		void ITemplateErrorHandler.OnNodeTypeNotFound (TNode node)
		{ }

		[MethodImpl (MethodImplOptions.NoInlining)]
		void ITemplateErrorHandler.OnPropertyNotFound (Object instance, TName name)
		{ }

		[MethodImpl (MethodImplOptions.NoInlining)]
		void ITemplateErrorHandler.OnReferenceNotFound (String referencePath)
		{ }
	}

	/// <summary>
	/// Class containing main functions for reading creating instances from templates <see cref="TObject"/>. 
	/// </summary>
	public class TemplateActivator
	{
		/// <summary>
		/// These fields are static, so the contexts, converters and error handler are shared by
		/// every caller in the app domain.
		/// </summary>
		static TemplateContext globalContext;
		static TemplateContext defaultContext;
		static List<ITemplateConverter> converters;
		static ITemplateConverter defaultConverter;
		static ITemplateErrorHandler errorHandler;
		/// <summary>
		/// The array, list and dictionary converters made so far, one a type.
		/// </summary>
		static ConcurrentDictionary<Type, ITemplateConverter> collectionConverters;

		[MethodImpl (MethodImplOptions.NoInlining)]
		static TemplateActivator ()
		{
			// Added contexts chain to the default one, which chains to the global one.
			globalContext = new TemplateContext ((TemplateContext)null);
			defaultContext = new TemplateContext (globalContext);
			converters = new List<ITemplateConverter> { new ValueConverter () };
			defaultConverter = new DefaultConverter (typeof (Object));
			errorHandler = new DefaultTemplateErrorHandler ();
			collectionConverters = new ConcurrentDictionary<Type, ITemplateConverter> ();
		}
		
		// Different from a Context, this is MUTABLE.
		public static String DefaultTypeName {
			[MethodImpl (MethodImplOptions.NoInlining)]
			set { globalContext.DefaultTypeName = value; }
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public static void AddConverter (ITemplateConverter converter)
		{
			lock (converters)
				converters.Add (converter);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public static void AddTypeResolver (ITemplateTypeResolver resolver)
		{
			globalContext.AddTypeResolver (resolver);
		}

		[ThreadStatic]
		static int constructing;

		/// <summary>
		/// Whether an instance is being created from a template on this thread (a Create runs).
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public static bool Constructing ()
		{
			return constructing > 0;
		}

		/// <summary>
		/// Creates a value of the type from the node. A type name in the node (or its bases) picks
		/// a derived type; with none, an object node of an untyped target takes the context's
		/// default type name.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public static Object Create (TNode node, Type type, TemplateContext context = null)
		{
			constructing++;
			try {
				context = context ?? new TemplateContext ();

				var targetType = type;
				var declaredType = node.GetValue (TNode.TypeName);

				if (!declaredType.IsEmpty) {
					var resolved = context.ResolveType (declaredType.Name);

					if (resolved != null)
						targetType = resolved;
					else
						errorHandler.OnNodeTypeNotFound (node);
				} else if ((type == null || type == typeof (Object)) && node is TObject && context.DefaultTypeName != null) {
					targetType = context.ResolveType (context.DefaultTypeName) ?? type;
				}

				// A value with nothing to convert to stays as it is.
				if (node is TValue && (targetType == null || targetType == typeof (Object)))
					return node.Value;

				if (targetType == null) {
					errorHandler.OnNodeTypeNotFound (node);
					return null;
				}

				var instance = GetConverter (targetType, context).Create (node, targetType, context);

				// The template's root is made: the members that named its objects are set.
				if (instance != null && instance == context.Root)
					context.LateResolveReferences ();

				return instance;
			} finally {
				constructing--;
			}
		}

		/// <summary>
		/// The converter of a type: the context chain's, the added ones (latest first), a
		/// collection converter for arrays, dictionaries and lists, else the default one.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		internal static ITemplateConverter GetConverter (Type type, TemplateContext context)
		{
			var converter = context?.FindConverter (type);

			if (converter != null)
				return converter;

			lock (converters) {
				for (var i = converters.Count - 1; i >= 0; i--) {
					if (converters[i].CanConvert (type))
						return converters[i];
				}
			}

			if (type.IsArray)
				return collectionConverters.GetOrAdd (type, t => new ArrayConverter (t));
			if (IsGeneric (type, typeof (IDictionary<,>)))
				return collectionConverters.GetOrAdd (type, t => new DictionaryConverter (t));
			if (IsGeneric (type, typeof (IList<>)))
				return collectionConverters.GetOrAdd (type, t => new ListConverter (t));

			return defaultConverter;
		}

		/// <summary>
		/// The converter that binds instances of the type: its own when it is a DefaultConverter,
		/// else the default one.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		internal static DefaultConverter GetBinder (Type type, TemplateContext context)
		{
			return GetConverter (type, context) as DefaultConverter ?? (DefaultConverter)defaultConverter;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		internal static Boolean IsGeneric (Type type, Type definition)
		{
			return (type.IsGenericType && type.GetGenericTypeDefinition () == definition) ||
				type.GetInterfaces ().Any (i => i.IsGenericType && i.GetGenericTypeDefinition () == definition);
		}

		/// <summary>
		/// The TemplateContext constructor with defaultBase true passes this value as its base
		/// context.
		/// </summary>
		internal static TemplateContext DefaultContext {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get { return defaultContext; }
		}

		internal static TemplateContext GlobalContext {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get { return globalContext; }
		}

		public static ITemplateErrorHandler ErrorHandler {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get { return errorHandler; }
			[MethodImpl (MethodImplOptions.NoInlining)]
			set { errorHandler = value ?? new DefaultTemplateErrorHandler (); }
		}
	}
}
