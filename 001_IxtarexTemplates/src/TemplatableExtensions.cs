using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using JsonConverter = Newtonsoft.Json.JsonConverter;
using Formatting = Newtonsoft.Json.Formatting;
using JsonConvert = Newtonsoft.Json.JsonConvert;
using JsonTextReader = Newtonsoft.Json.JsonTextReader;
using JsonReader = Newtonsoft.Json.JsonReader;
using JsonWriter = Newtonsoft.Json.JsonWriter;
using JsonTextWriter = Newtonsoft.Json.JsonTextWriter;
using JsonSerializer = Newtonsoft.Json.JsonSerializer;
using Newtonsoft.Json.Linq;
using Ixtarex.Util;

namespace Ixtarex.Templates
{
	/// <summary>
	/// ApplyTo exists in both directions: instance.ApplyTo(template), and
	/// template.ApplyTo(instance, options, context), where options defaults to ApplyOptions.Default
	/// and context to null. The BreakTree, PruneTemplate and PruneInstance helpers are private to
	/// this class.
	/// </summary>
	public static class TemplatableExtensions
	{
		#region ITemplatable instance


		/// <summary>
		/// Sets the value of instance property. If previously inherit from a template, this method will break this inheritance and the value will be overridden.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public static void SetPropertyValue<T> (this ITemplatable instance, String name, T value)
		{ }

		/// <summary>
		/// Sets the property overriden, its value will be sealed after calling this method and calling <see cref="ITemplatable.ApplyTemplate()"/>.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public static void SetPropertyOverriden (this ITemplatable instance, String name, Boolean value)
		{ }

		/// <summary>
		/// Resets the specified property name, if current template has a property specified this will be used in the next <see cref="ITemplatable.ApplyTemplate()"/> call.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public static void ResetProperty (this ITemplatable instance, String name)
		{ }

		/// <summary>
		/// Sets the template layer, layer can be removed from list and if "null" value will be ignored.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public static void SetTemplateLayer (this ITemplatable instance, String layer)
		{ }

		/// <summary>
		/// Breaks the top level template.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public static void BreakTopLevelTemplate (this ITemplatable instance)
		{ }

		[MethodImpl (MethodImplOptions.NoInlining)]
		static void BreakTree (this ITemplatable instance)
		{ }

		/// <summary>
		/// Warns that a template has changed and propagates the changes to the instances that uses this template.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		static void PruneTemplate (this ITemplatable instance)
		{ }

		/// <summary>
		/// Warns that a template has changed and propagates the changes to the instances that uses this template.
		/// </summary>
		/// <param name="template">The template that has changed</param>
		[MethodImpl (MethodImplOptions.NoInlining)]
		static void PruneTemplate (this ITemplatable instance, TObject template)
		{ }

		/// <summary>
		/// Applies the specified template in the current instance
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public static void ApplyTo (this ITemplatable instance, TObject template)
		{ }

		/// <summary>
		/// Warns that an instance has changed and propagates the changes to the instances that uses this template recursively.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		static void PruneInstance (this ITemplatable instance, ApplyOptions options)
		{ }

		/// <summary>
		/// Warns that an instance has changed and propagates the changes to the instances that uses this template recursively.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		static void PruneInstance (this ITemplatable instance, TObject template, ApplyOptions options)
		{ }

		/// <summary>
		/// Makes the changes a constant, so will break the template binding.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public static void UnbindTemplate (this ITemplatable instance)
		{ }
		#endregion

		#region XDocTemplate object

		/// <summary>
		/// Applies a specified template onto another object. The specified templates will be applied respecting flags and options specified in the templateObject.
		/// </summary>
		/// <param name="template">The template that will affect the instance.</param>
		/// <param name="instance">The instance that will be modified.</param>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public static void ApplyTo (this TObject template,
			ITemplatable instance,
			ApplyOptions options = ApplyOptions.Default,
			TemplateContext context = null)
		{ }
		#endregion
	}
}
