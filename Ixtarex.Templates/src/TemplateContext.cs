using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using Ixtarex.Util;

namespace Ixtarex.Templates
{
	public class TemplateContext
	{
		string defaultTypeName;
		TemplateContext baseContext;
		List<ITemplateConverter> converters;
		List<ITemplateTypeResolver> resolvers;
		List<UnresolvedReference> unresolvedReferences;
		Dictionary<String, Object> data;
		Stack<Object> instances;
		Object root;

		/// <summary>
		/// One entry per AddUnresolvedReference call, holding the same four values.
		/// </summary>
		struct UnresolvedReference
		{
			public Object SourceInstance;
			public TNode SourceNode;
			public Object ReferencedRoot;
			public String ReferencedPath;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public TemplateContext (TemplateContext baseContext)
		{
			this.baseContext = baseContext;
			this.converters = new List<ITemplateConverter> ();
			this.resolvers = new List<ITemplateTypeResolver> ();
			this.unresolvedReferences = new List<UnresolvedReference> ();
			this.data = new Dictionary<String, Object> ();
			this.instances = new Stack<Object> ();
		}
		
		/// <summary>
		/// With defaultBase true the new context chains to TemplateActivator.DefaultContext; false
		/// passes null as the base.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public TemplateContext (Boolean defaultBase = true)
			: this (defaultBase ? TemplateActivator.DefaultContext : null)
		{ }

		public Object this [String key] {
			[MethodImpl (MethodImplOptions.NoInlining)]
			set { Set (key, value); }
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void Set (String key, Object value)
		{
			data[key] = value;
		}

		/// <summary>
		/// Gets the value set under the key here, else in the base chain; default when none.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public T Get<T> (String key)
		{
			for (var context = this; context != null; context = context.baseContext) {
				if (context.data.TryGetValue (key, out var value))
					return value is T typed ? typed : default (T);
			}

			return default (T);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void PushInstance (Object instance)
		{
			if (instances.Count == 0)
				root = instance;
			instances.Push (instance);
		}

		/// <summary>
		/// Yields this context's instances before those of its base chain. A stack enumerates
		/// newest first, so pushing A then B here over a base holding C yields B, A, C.
		/// </summary>
		public IEnumerable<Object> Instances {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get {
				// A null stack counts as empty.
				if (instances != null) {
					foreach (var obj in instances)
						yield return obj;
				}

				if (baseContext != null) {
					using (var enumerator = baseContext.Instances.GetEnumerator ()) {
						while (enumerator.MoveNext ())
							yield return enumerator.Current;
					}
				}
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void AddUnresolvedReference (Object sourceInstance, TNode sourceNode, Object referencedRoot, String referencedPath)
		{
			unresolvedReferences.Add (new UnresolvedReference { SourceInstance = sourceInstance, SourceNode = sourceNode, ReferencedRoot = referencedRoot, ReferencedPath = referencedPath });
		}

		/// <summary>
		/// Sets the members that named other objects of the template, now that all are made: a
		/// member names one object, or a list of them in order.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void LateResolveReferences ()
		{
			var references = unresolvedReferences.ToList ();

			unresolvedReferences.Clear ();

			foreach (var member in references.GroupBy (reference => (reference.SourceInstance, reference.SourceNode))) {
				var instance = member.Key.SourceInstance;

				TemplateActivator.GetBinder (instance.GetType (), this).ApplyReferences (instance, member.Key.SourceNode, member.Select (reference => (reference.ReferencedRoot, reference.ReferencedPath)), this);
			}
		}

		/// <summary>
		/// The first instance made in this context: the root of the template.
		/// </summary>
		internal Object Root {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get { return root; }
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void AddConverter (ITemplateConverter converter)
		{
			this.converters.Add (converter);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void AddTypeResolver (ITemplateTypeResolver resolver)
		{
			this.resolvers.Add (resolver);
		}

		/// <summary>
		/// The type of the nodes that name none and whose target type says nothing; unset here, the
		/// base chain's.
		/// </summary>
		public String DefaultTypeName {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get { return defaultTypeName ?? baseContext?.DefaultTypeName; }
			[MethodImpl (MethodImplOptions.NoInlining)]
			set { defaultTypeName = value; }
		}

		/// <summary>
		/// The first converter of this context, then of the base chain, that handles the type.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		internal ITemplateConverter FindConverter (Type type)
		{
			for (var context = this; context != null; context = context.baseContext) {
				// The latest added wins.
				for (var i = context.converters.Count - 1; i >= 0; i--) {
					if (context.converters[i].CanConvert (type))
						return context.converters[i];
				}
			}

			return null;
		}

		/// <summary>
		/// Resolves a type name through the resolvers of this context and its base chain; then,
		/// as a full name, through the loaded assemblies.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		internal Type ResolveType (String typeName)
		{
			return AskResolvers (resolver => resolver.ResolveType (typeName)) ?? Type.GetType (typeName) ??
				AppDomain.CurrentDomain.GetAssemblies ().Select (assembly => assembly.GetType (typeName)).FirstOrDefault (type => type != null);
		}

		/// <summary>
		/// The name a template gives the type: a resolver's, else the full name.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		internal String GetTypeName (Type type)
		{
			return AskResolvers (resolver => resolver.GetTypeName (type)) ?? type.FullName;
		}

		/// <summary>
		/// The first answer of the resolvers of this context, then of the base chain; the latest
		/// added is asked first.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		T AskResolvers<T> (Func<ITemplateTypeResolver, T> ask) where T : class
		{
			for (var context = this; context != null; context = context.baseContext) {
				for (var i = context.resolvers.Count - 1; i >= 0; i--) {
					var answer = ask (context.resolvers[i]);
					if (answer != null)
						return answer;
				}
			}

			return null;
		}
	}
}
