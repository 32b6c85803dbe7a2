using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A model file loaded through the engine, kept by file name: loading it loads its materials,
	/// which compiles their shaders.
	/// </summary>
	public class ModelReference
	{
		private static readonly ConcurrentDictionary<string, ModelReference> loaded = new ConcurrentDictionary<string, ModelReference>(StringComparer.OrdinalIgnoreCase);

		private readonly Material material;

		private ModelReference(Material material)
		{
			this.material = material;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsLoaded(string file)
		{
			return loaded.ContainsKey(file);
		}

		/// <summary>
		/// Loads the file once (a second call gets the same model); progress hears whether the
		/// load succeeded, and the percent done.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ModelReference CreateFromFile(string file, Action<bool, float> progress)
		{
			ModelReference model = loaded.GetOrAdd(file, f => new ModelReference(Material.Load(f)));
			progress(model.material != null, 100f);
			return model;
		}
	}
}
