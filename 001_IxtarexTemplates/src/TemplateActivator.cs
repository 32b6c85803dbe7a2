using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Templates
{
	public class ValueConverter : ITemplateConverter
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

		[MethodImpl (MethodImplOptions.NoInlining)]
		static TemplateActivator ()
		{ }
		
		// Different from a Context, this is MUTABLE.
		public static String DefaultTypeName {
			[MethodImpl (MethodImplOptions.NoInlining)]
			set { }
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public static void AddConverter (ITemplateConverter converter)
		{ }

		[MethodImpl (MethodImplOptions.NoInlining)]
		public static void AddTypeResolver (ITemplateTypeResolver resolver)
		{ }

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
			set { }
		}
	}
}
