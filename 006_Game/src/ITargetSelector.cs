namespace Game
{
	/// <summary>
	/// Marks a target selector component (ring, ring arc, line) that a zone can hold as its
	/// selector (ZoneComponent.TargetSelector). No member is called through it.
	/// </summary>
	internal interface ITargetSelector
	{
	}
}
