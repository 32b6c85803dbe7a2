namespace Ixtarex.Templates
{
	/// <summary>
	/// A node that is only a name, such as the type name entry of an object.
	/// </summary>
	public class TEntry : TNode
	{
		public TEntry(TName name) : base(name)
		{
		}

		/// <summary>
		/// Gets the name text.
		/// </summary>
		public override object Value
		{
			get
			{
				return Name.Name;
			}
		}
	}
}
