/*
 * Registers a component with no members of its own under "Graphics/Batching/Game Batching",
 * implementing IFastAccess.
 */
using Ixtarex.Engine;

namespace Game {
	[Component("Graphics/Batching/Game Batching", true)]
	public class GameBatchingComponent : Component, Ixtarex.Aspects.IFastAccess {
	}
}
