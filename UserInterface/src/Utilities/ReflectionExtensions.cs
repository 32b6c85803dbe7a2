namespace UserInterface.Utilities
{
	/// <summary>
	/// Reflection over members a type keeps to itself.
	/// </summary>
	public static class ReflectionExtensions {
		/// <summary>
		/// Sets the instance field of that name (of any access, declared by the object's type or a base).
		/// </summary>
		public static void UnsafeSetField<T>(this object target, string name, T value) {
			for (System.Type type = target.GetType(); type != null; type = type.BaseType) {
				System.Reflection.FieldInfo field = type.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
				if (field != null) {
					field.SetValue(target, value);
					return;
				}
			}
		}
	}
}
