using System;

namespace Ixtarex.Engine
{
	public class ComponentAttribute : Attribute
	{
		public string CategoryAndName { get; private set; }
		public bool Hidden { get; private set; }
		public string DefaultIcon { get; private set; }

		/// <summary>
		/// The component goes, rather than keeping its values, when its object is reset.
		/// </summary>
		public bool DestroyOnReset { get; private set; }

		/// <summary>
		/// Hidden defaults to false; categoryAndName is stored as given, unsplit.
		/// </summary>
		public ComponentAttribute(string categoryAndName, bool hidden = false, bool destroyOnReset = false)
		{
			CategoryAndName = categoryAndName;
			Hidden = hidden;
			DestroyOnReset = destroyOnReset;
		}
	}
}
