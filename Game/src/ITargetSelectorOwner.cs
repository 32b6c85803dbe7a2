using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// What owns a target selector (a skill, a self-contained zone): the selector picks targets
	/// relative to the owner's object.
	/// </summary>
	public interface ITargetSelectorOwner
	{
		/// <summary>
		/// The object the selection is made for.
		/// </summary>
		GameObject OwnerObject { get; }
	}
}
