using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	/// <summary>
	/// What the particle systems share: the node a material override works on, and the listeners
	/// told of a particle system's new material list.
	/// </summary>
	public class ParticleAPI
	{
		public static readonly ParticleAPI instance = new ParticleAPI();

		/// <summary>
		/// Told with the material list a particle system draws with after an override.
		/// </summary>
		public Action<List<Material>> _OnMaterialsChanged;

		/// <summary>
		/// A material in a particle system's list: its buffer, its name, the material and the
		/// parameters it draws with.
		/// </summary>
		public class MaterialNode
		{
			public int Index;
			public string Name;
			public Material Value;
			public ParticleMaterialParameters Args;
		}

		/// <summary>
		/// The node of the buffer an override replaces: the first one, holding the material
		/// listed there (none when the list is empty).
		/// </summary>
		public MaterialNode GetCurrentNode(List<Material> materials)
		{
			Material current = materials != null && materials.Count > 0 ? materials[0] : null;
			return new MaterialNode { Index = 0, Name = current?.Name, Value = current };
		}
	}

	/// <summary>
	/// The parameters a particle material override draws with: with a Source (the material listed
	/// under the override's name) the new material is cloned with the parameters set on it; with
	/// none (Default) it is made again from its file, with the file's own.
	/// </summary>
	public class ParticleMaterialParameters
	{
		public static ParticleMaterialParameters Default
		{
			get { return new ParticleMaterialParameters(); }
		}

		public Material Source;
	}
}
