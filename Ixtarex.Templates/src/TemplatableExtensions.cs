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
		{
			var memberName = new TName (name);

			// The value goes into the instance's own template, so applying it again keeps it.
			instance.BreakTopLevelTemplate ();

			var node = instance.Template[memberName];

			if (node != null)
				node.SetValue (value);
			else
				instance.Template[memberName] = TObject.From (value);

			TemplateActivator.GetBinder (instance.GetType (), null).SetNodeValue (instance, memberName, value);
			instance.SetTemplateOverride (memberName, true);
		}

		/// <summary>
		/// Sets the property overriden, its value will be sealed after calling this method and calling <see cref="ITemplatable.ApplyTemplate()"/>.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public static void SetPropertyOverridden (this ITemplatable instance, String name, Boolean value)
		{ }

		/// <summary>
		/// Resets the specified property name, if current template has a property specified this will be used in the next <see cref="ITemplatable.ApplyTemplate()"/> call.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public static void ResetProperty (this ITemplatable instance, String name)
		{
			var memberName = new TName (name);
			var template = instance.Template;

			instance.SetTemplateOverride (memberName, false);

			if (template == null)
				return;

			// Only the instance's own template loses the value; a shared one stays as it is.
			if (template.GetAnnotation (Constants.InstanceAnnotation) != null)
				template[memberName] = null;

			var inherited = template.ExtendsNodes (instance.TemplateLayer).FirstOrDefault (n => n.Name.Equals (memberName));

			if (inherited != null)
				TemplateActivator.GetBinder (instance.GetType (), null).ApplyMember (instance, inherited, new TemplateContext ());
		}

		/// <summary>
		/// Sets the template layer, layer can be removed from list and if "null" value will be ignored.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public static void SetTemplateLayer (this ITemplatable instance, String layer)
		{
			if (layer == null)
				return;

			instance.TemplateLayer = layer;
			instance.Template?.ApplyTo (instance);
		}

		/// <summary>
		/// Breaks the top level template.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public static void BreakTopLevelTemplate (this ITemplatable instance)
		{
			var template = instance.Template;

			if (template != null && template.GetAnnotation (Constants.InstanceAnnotation) != null)
				return;

			var own = new TObject ();

			own.SetAnnotation (Constants.InstanceAnnotation, true);
			own.DeclaredBase = template;
			instance.Template = own;
		}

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
		{
			template.ApplyTo (instance);
		}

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
		{
			// The members keep the values they have.
			instance.Template = null;
			instance.TemplateConverter = null;
		}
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
		{
			context = context ?? new TemplateContext ();

			TemplateActivator.GetBinder (instance.GetType (), context).Apply (instance, template, context);
			context.LateResolveReferences ();
		}
		#endregion
	}
}
