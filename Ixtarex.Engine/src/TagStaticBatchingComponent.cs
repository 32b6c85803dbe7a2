/*
 * An editor-only TagComponent, marked KeepInHeadlessMode(false), with no members of its own.
 */
namespace Ixtarex.Engine
{
	[Component("Graphics/Batching/Tag Static Batching", false)]
	[EditorOnly]
	[KeepInHeadlessMode(false)]
	public class TagStaticBatchingComponent : TagComponent
	{
	}
}
