/*
 * Two resolvers map template type names to types and back: one from a given name-to-type
 * dictionary, one from the types of an assembly, where a default namespace lets names leave out
 * its prefix.
 */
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
		/// <summary>
		/// Type to name, built from the dictionary once; later changes to the dictionary reach
		/// ResolveType but not GetTypeName.
		/// </summary>
		Dictionary<Type, String> inverse;
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		public DictionaryTemplateTypeResolver (Dictionary<String, Type> dictionary)
		{
			this.dictionary = dictionary;
			this.inverse = new Dictionary<Type, String> ();

			// A type listed under several names is written under the first.
			foreach (var pair in dictionary)
				inverse.TryAdd (pair.Value, pair.Key);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public Type ResolveType (String typeName)
		{
			return dictionary.TryGetValue (typeName, out var type) ? type : null;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public String GetTypeName (Type type)
		{
			return inverse.TryGetValue (type, out var name) ? name : null;
		}
	}

	public class DefaultTemplateTypeResolver : ITemplateTypeResolver
	{
		/// <summary>
		/// Results by requested name, null results included, so a name found nowhere is not
		/// searched again.
		/// </summary>
		ConcurrentDictionary<String, Type> cachedResolvedTypes;
		String defaultNamespace;
		Assembly assembly;

		[MethodImpl (MethodImplOptions.NoInlining)]
		public DefaultTemplateTypeResolver (Assembly assembly, String defaultNamespace = null)
		{
			Assembly = assembly;
			DefaultNamespace = defaultNamespace;
			cachedResolvedTypes = new ConcurrentDictionary<String, Type> ();
		}

		/// <summary>
		/// Finds the type in the assembly by its full name, else in the default namespace.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public Type ResolveType (String typeName)
		{
			// With default namespace "Game.Ui", the name "Button" is tried as "Button", then as
			// "Game.Ui.Button".
			return cachedResolvedTypes.GetOrAdd (typeName, name =>
				assembly.GetType (name) ?? (defaultNamespace != null ? assembly.GetType (defaultNamespace + "." + name) : null));
		}

		/// <summary>
		/// Types of the assembly: the short name in the default namespace, else the full name.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public String GetTypeName (Type type)
		{
			// Types of other assemblies get no name here, so the context goes on to its next
			// resolver.
			if (type.Assembly != assembly)
				return null;

			// Only the namespace itself is shortened: Game.Ui.Button becomes "Button", but
			// Game.Ui.Controls.Button keeps its full name.
			return defaultNamespace != null && type.Namespace == defaultNamespace ? type.FullName.Substring (defaultNamespace.Length + 1) : type.FullName;
		}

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
