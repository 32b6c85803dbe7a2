using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A batch that static batching drew a mesh in, with the adapters that hand its segments to
	/// the engine.
	/// </summary>
	public class StaticBatch
	{
		public readonly List<object> adapters = new List<object>();
	}

	/// <summary>
	/// The adapter that draws a batch's segments each frame with its own instance of their
	/// material.
	/// </summary>
	public class FrameEmitterAdapter
	{
		public Material MaterialInstance { get; set; }
	}

	/// <summary>
	/// A batch of a static batching archive: it is drawn in the render queue that its archive
	/// gives it.
	/// </summary>
	public class ArchiveBatch : StaticBatch
	{
		public enum RenderQueue
		{
			rqOpaque,
			rqAlpha
		}

		/// <summary>
		/// An archive: the render queue of its batches, by the index of the archive.
		/// </summary>
		public class ArchiveInfo
		{
			public readonly List<RenderQueue> batchQueue = new List<RenderQueue>();
		}

		public ArchiveInfo Archive { get; set; }

		public RenderQueue RenderQueues { get; set; }

		/// <summary>
		/// Puts each archive batch of the renderer's world into the renderer's queue of its render
		/// queue, once, in the order of the world's meshes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SortIntoRenderQueues(WorldRenderer renderer)
		{
			renderer.RenderQueues.Clear();
			foreach (ArchiveBatch batch in renderer.World.Root.AllComponents.OfType<MeshComponent>().Select(mesh => mesh.StaticBatch).OfType<ArchiveBatch>().Distinct())
			{
				List<ArchiveBatch> queue;
				if (!renderer.RenderQueues.TryGetValue(batch.RenderQueues, out queue))
					renderer.RenderQueues[batch.RenderQueues] = queue = new List<ArchiveBatch>();
				queue.Add(batch);
			}
		}
	}
}
