using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Ixtarex.Templates
{
	public class DictionaryTemplateTypeResolver : ITemplateTypeResolver
	{
		Dictionary<String, Type> dictionary;
		Dictionary<Type, String> inverse;
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		public DictionaryTemplateTypeResolver (Dictionary<String, Type> dictionary)
		{ }
	}

	public class DefaultTemplateTypeResolver : ITemplateTypeResolver
	{
		ConcurrentDictionary<String, Type> cachedResolvedTypes;
		String defaultNamespace;
		Assembly assembly;

		/// <summary>
		/// defaultNamespace is optional and defaults to null.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public DefaultTemplateTypeResolver (Assembly assembly, String defaultNamespace = null)
		{ }

		/// <summary>
		/// Both properties have private setters, so code outside this class cannot change them
		/// after construction.
		/// </summary>
		public String DefaultNamespace {
			get { return defaultNamespace; }
			[MethodImpl (MethodImplOptions.NoInlining)]
			private set { defaultNamespace = value; }
		}

		public Assembly Assembly {
			get { return assembly; }
			[MethodImpl (MethodImplOptions.NoInlining)]
			private set { assembly = value; }
		}
	}
}
