namespace Ixtarex.Sequences
{
	/// <summary>
	/// A value a block's run hands out on one of its properties (RunResult.SetProperties).
	/// </summary>
	public class PropertyValue
	{
		public PropertyValue(object value)
		{
			Value = value;
		}

		public object Value { get; private set; }
	}
}
