using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Templates
{
	/// <summary>
	/// Converts the single values: primitives, strings, enums, decimals and dates.
	/// </summary>
	public partial class ValueConverter
	{
		[MethodImpl (MethodImplOptions.NoInlining)]
		public Boolean CanConvert (Type type)
		{
			type = Nullable.GetUnderlyingType (type) ?? type;

			return type.IsPrimitive || type.IsEnum || type == typeof (String) || type == typeof (Decimal) || type == typeof (DateTime);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public Object Create (TNode node, Type type, TemplateContext context)
		{
			return DefaultConverter.ConvertTo (node.Value, type, context);
		}

		/// <summary>
		/// Enums are written by name.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public TNode ToTemplate (Object value)
		{
			return new TValue (value is Enum ? value.ToString () : value);
		}
	}
}
