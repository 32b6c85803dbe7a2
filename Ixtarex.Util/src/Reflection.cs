namespace Ixtarex.Util {
    /// <summary>
    /// Reads a member of an object by its name.
    /// </summary>
    public static class Reflection {
        /// <summary>
        /// The value of the object's field or property with that name; null when it has none.
        /// </summary>
        public static object GetFieldValue(object obj, string name) {
            FieldOrPropertyInfo field = FieldOrPropertyInfo.FindExistingField(name, obj.GetType());
            return field == null ? null : field.GetValue(obj);
        }
    }
}
