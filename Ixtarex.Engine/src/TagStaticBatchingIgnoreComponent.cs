/*
 * Adds no members; it keeps TagStaticBatchingComponent's behaviour under its own registered name.
 */
namespace Ixtarex.Engine
{
	[Component("Graphics/Batching/Tag Static Batching Ignore", false)]
	[EditorOnly]
	[KeepInHeadlessMode(false)]
	public class TagStaticBatchingIgnoreComponent : TagStaticBatchingComponent
	{
	}
}
