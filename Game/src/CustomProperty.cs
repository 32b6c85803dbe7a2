using System;
using System.Globalization;

namespace Game
{
	/// <summary>
	/// One named cell of a data row (a column name and the row's value in it), as a row read
	/// column by column hands it out.
	/// </summary>
	public class CustomProperty
	{
		private string name;

		private object value;

		public CustomProperty(string name, object value)
		{
			this.name = name;
			this.value = value;
		}

		public string Name
		{
			get { return name; }
		}

		public object Value
		{
			get { return value; }
		}

		/// <summary>
		/// The cell as a number; an empty cell reads as 0.
		/// </summary>
		public float ToValue()
		{
			if (value == null || (value is string && ((string)value).Length == 0))
				return 0f;
			return Convert.ToSingle(value, CultureInfo.InvariantCulture);
		}
	}
}
