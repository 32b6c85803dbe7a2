namespace Ixtarex.Templates
{
	/// <summary>
	/// A node holding a single value: a string, a number, a boolean or null.
	/// </summary>
	public class TValue : TNode
	{
		private object value;

		/// <summary>
		/// Initializes an unnamed value; a name is given when it is added.
		/// </summary>
		public TValue(object value)
		{
			this.value = value;
		}

		public TValue(TName name, object value) : base(name)
		{
			this.value = value;
		}

		/// <summary>
		/// Gets the value; <see cref="TemplateExtensions.SetValue{T}"/> changes it.
		/// </summary>
		public override object Value
		{
			get
			{
				return value;
			}
		}

		internal void SetValue(object value)
		{
			this.value = value;
			OnChanged();
		}
	}
}
