using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// An effect object that belongs to one outfit of its character: CharacterOutfitComponent
	/// turns it on when that outfit is worn (PlayOutfitVFX).
	/// </summary>
	[Component("Character/Outfit VFX")]
	internal class OutfitVFXComponent : Component
	{
		/// <summary>
		/// The outfit the effect belongs to.
		/// </summary>
		public string OutfitID { get; set; }
	}
}
