using System.Collections.Generic;

namespace Ixtarex.Util {
    /// <summary>
    /// Pairs each value of one type with the value of another that it converts to, written as a
    /// collection initializer.
    /// </summary>
    public class TypeConverter<TFrom, TTo> : Dictionary<TFrom, TTo> {
    }
}
