namespace UserInterface.Utilities
{
	/// <summary>
	/// TweenMax calls FindArrayProperties here to list a settings object's members.
	/// </summary>
	public class ReflectionUtilities {
		/// <summary>
		/// The public fields and properties of obj; none for null.
		/// </summary>
		public static System.Collections.Generic.IEnumerable<Ixtarex.Util.FieldOrPropertyInfo> FindArrayProperties(object obj) {
			if (obj == null) return new Ixtarex.Util.FieldOrPropertyInfo[0];
			return Ixtarex.Util.MoreReflection.GetFieldsOrProperties(obj.GetType(), System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
		}
	}
}
