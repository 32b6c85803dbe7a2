using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// What the managed side keeps of the drawing of a world (the engine draws it): the world and
	/// the draw statistics of its frames.
	/// </summary>
	public class WorldRenderer
	{
		private static readonly ConditionalWeakTable<World, WorldRenderer> renderers = new ConditionalWeakTable<World, WorldRenderer>();

		/// <summary>
		/// The renderer of the active world, the one the engine draws; null while there is none.
		/// </summary>
		public static WorldRenderer Current
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				World world = GameApplication.Instance != null ? GameApplication.Instance.World : null;
				return world != null ? renderers.GetValue(world, w => new WorldRenderer(w)) : null;
			}
		}

		private WorldRenderer(World world)
		{
			World = world;
		}

		public World World { get; }

		public RenderProfiling Profiling { get; } = new RenderProfiling();

		/// <summary>
		/// The archive batches of the world, by the render queue they are drawn in, as
		/// ArchiveBatch.SortIntoRenderQueues last sorted them.
		/// </summary>
		public Dictionary<ArchiveBatch.RenderQueue, List<ArchiveBatch>> RenderQueues { get; } = new Dictionary<ArchiveBatch.RenderQueue, List<ArchiveBatch>>();

		/// <summary>
		/// The post processes drawn over the world's main camera, as its post process manager
		/// chains them; one that is destroyed leaves after its last draw.
		/// </summary>
		public List<IPostProcess> PostProcesses { get; } = new List<IPostProcess>();
	}

	/// <summary>
	/// The draw statistics of a renderer, one counter a name, made at its first use.
	/// </summary>
	public class RenderProfiling
	{
		private readonly Dictionary<string, DrawStats> counters = new Dictionary<string, DrawStats>();

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DrawStats GetCounter(string name)
		{
			DrawStats counter;
			if (!counters.TryGetValue(name, out counter))
				counters[name] = counter = new DrawStats();
			return counter;
		}
	}

	public class DrawStats
	{
		/// <summary>
		/// The targets drawn under the counter's name, apart from the engine's own counts.
		/// </summary>
		public readonly CustomCounter customCounter = new CustomCounter();
	}

	/// <summary>
	/// Counts the draws into each target, in the context they were drawn in.
	/// </summary>
	public class CustomCounter
	{
		private readonly Dictionary<IntPtr, int> draws = new Dictionary<IntPtr, int>();

		public RenderContext Context { get; set; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Record(IntPtr target)
		{
			int count;
			draws.TryGetValue(target, out count);
			draws[target] = count + 1;
		}
	}

	/// <summary>
	/// Where a draw lands: ScreenSpace is a full-screen pass over the rendered image.
	/// </summary>
	public enum RenderContext
	{
		ScreenSpace
	}

	/// <summary>
	/// The switch of the managed draw statistics; off unless a profiling run turns it on.
	/// </summary>
	public static class PerformanceCounter
	{
		public static bool Enabled;
	}
}
