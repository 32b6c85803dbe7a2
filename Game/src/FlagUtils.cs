using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
	/// <summary>
	/// Reading [Flags] enums: whether a type is one, and its declared single-bit values.
	/// </summary>
	internal static class FlagUtils
	{
		public static bool IsEnumFlag(Type enumType)
		{
			return enumType != null && enumType.IsEnum && enumType.IsDefined(typeof(FlagsAttribute), false);
		}

		/// <summary>
		/// The declared values that are exactly one bit (combinations and zero left out), each once.
		/// </summary>
		public static IEnumerable<object> EnumerateExactFlags(Type enumType)
		{
			return Enum.GetValues(enumType).Cast<object>()
				.Where(value => { ulong bits = Bits(value); return bits != 0 && (bits & (bits - 1)) == 0; })
				.GroupBy(Bits).Select(group => group.First());
		}

		static ulong Bits(object value)
		{
			return Type.GetTypeCode(Enum.GetUnderlyingType(value.GetType())) == TypeCode.UInt64 ? Convert.ToUInt64(value) : unchecked((ulong)Convert.ToInt64(value));
		}
	}
}
