using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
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
		{ }
		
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
			set { }
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void Set (String key, Object value)
		{ }

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void PushInstance (Object instance)
		{ }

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
		{ }

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void LateResolveReferences ()
		{ }

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void AddConverter (ITemplateConverter converter)
		{ }

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void AddTypeResolver (ITemplateTypeResolver resolver)
		{
			this.resolvers.Add (resolver);
		}

		public String DefaultTypeName {
			[MethodImpl (MethodImplOptions.NoInlining)]
			set { }
		}
	}
}
