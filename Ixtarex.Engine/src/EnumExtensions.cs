/*
 * Yields each value of enum type T lazily, casting the boxed results of Enum.GetValues.
 */
using System;
using System.Collections.Generic;

namespace Ixtarex.Engine {
    public static class EnumExtensions {
        public static IEnumerable<T> Values<T>() {
			foreach (var localeValue in Enum.GetValues(typeof(T)))
			{
				var t = (T)localeValue;
				yield return t;
			}
		}
	}
}
