using System;
using System.Reflection;

using Ixtarex.Util;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Holds a string value that cannot be changed after construction.
	/// </summary>
	public class CustomField
	{
		#region Constructors

		public CustomField(string value)
		{
			Value = value;
		}

		#endregion

		#region properties

		string value;

		public string Value
		{
			get { return value; }
			private set
			{
				this.value = value;
				if (ValueChanged != null)
					ValueChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Raised when the field is given a value.
		/// </summary>
		public event EventHandler<EventArgs> ValueChanged;

		#endregion

		/// <summary>
		/// True once the field names something.
		/// </summary>
		public bool IsInitialized
		{
			get { return !string.IsNullOrEmpty(Value); }
		}

		/// <summary>
		/// A field reads as its value wherever a string is expected; a null field as null.
		/// </summary>
		public static implicit operator string(CustomField field)
		{
			return field != null ? field.Value : null;
		}
	}

	public class ClassField : CustomField
	{
		#region Constructors

		public ClassField(string value)
			: base(value)
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// LoadFrom with a relative path resolves against the current directory. Any failure leaves
		/// ClassType as it was.
		/// </summary>
		private void UpdateClassType()
		{
			try
			{
				Assembly theAssemblyIWant;

				theAssemblyIWant = Assembly.LoadFrom("EngineStub.dll");

				Type[] types = theAssemblyIWant.GetExportedTypes();

				foreach (Type availableType in types)
				{
					// Matches by exact, case-sensitive full name. The first match wins.
					if (availableType.FullName == Value)
					{
						ClassType = availableType;
						break;
					}

				}
			}
			catch (Exception e)
			{
			}
		}
		#endregion

		/// <summary>
		/// A class name written where a class field is expected.
		/// </summary>
		public static implicit operator ClassField(string value)
		{
			return value != null ? new ClassField(value) : null;
		}

		#region Properties

		public Type ClassType
		{
			get;

			private set;
		}

		#endregion
	}
}
