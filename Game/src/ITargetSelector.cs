using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A target selector component (circle, cone, rectangle, ring, ring arc, line) that a zone can
	/// hold as its selector (ZoneComponent.TargetSelector): the zone asks it who is inside.
	/// </summary>
	internal interface ITargetSelector
	{
		/// <summary>
		/// The skill or zone the selection is made for.
		/// </summary>
		ITargetSelectorOwner Owner { get; set; }

		/// <summary>
		/// The characters in the selector's shape that its filters accept.
		/// </summary>
		System.Collections.Generic.List<GameObject> SelectTargets();
	}
}
