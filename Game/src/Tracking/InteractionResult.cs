/*
 * Interaction-result tracking enum without members; its default 0 has no name.
 */
namespace Game.Tracking
{
	public enum InteractionResult
	{
	}
}
