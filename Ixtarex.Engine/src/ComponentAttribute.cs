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
		/// Whether the editor may add the component to an object by itself.
		/// </summary>
		public bool AddToGameObject { get; private set; }

		/// <summary>
		/// The useShell flag the component's declaration gives (false unless given).
		/// </summary>
		public bool UseShell { get; private set; }

		/// <summary>
		/// Hidden defaults to false; categoryAndName is stored as given, unsplit.
		/// </summary>
		public ComponentAttribute(string categoryAndName, bool hidden = false, bool destroyOnReset = false, bool addToGameObject = true, bool useShell = false)
		{
			CategoryAndName = categoryAndName;
			Hidden = hidden;
			DestroyOnReset = destroyOnReset;
			AddToGameObject = addToGameObject;
			UseShell = useShell;
		}

		/// <summary>
		/// The named form: [Component(ComponentPath = "…", Invisible = …)].
		/// </summary>
		public ComponentAttribute()
		{
			AddToGameObject = true;
		}

		/// <summary>
		/// CategoryAndName under its name in the named form.
		/// </summary>
		public string ComponentPath
		{
			get { return CategoryAndName; }
			set { CategoryAndName = value; }
		}

		/// <summary>
		/// Hidden under its name in the named form.
		/// </summary>
		public bool Invisible
		{
			get { return Hidden; }
			set { Hidden = value; }
		}

		/// <summary>
		/// Marks a component's field that holds the component of the field's type on the same object.
		/// </summary>
		[AttributeUsage(AttributeTargets.Field)]
		public class GetComponentAttribute : Attribute
		{
		}
	}
}
