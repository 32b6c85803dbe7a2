using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Marks a property of a <see cref="UserPreferencesComponent"/> as a stored preference: its key and
	/// the value it takes before one is stored.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class UserPreferenceAttribute : Attribute
	{
		public bool DefaultValue { get; private set; }

		public string Key { get; private set; }

		public UserPreferenceAttribute(bool defaultValue, string key)
		{
			DefaultValue = defaultValue;
			Key = key;
		}
	}
}
