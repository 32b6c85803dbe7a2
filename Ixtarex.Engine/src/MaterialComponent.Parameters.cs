namespace Ixtarex.Engine
{
	using System;
	using System.ComponentModel;
	using System.Collections.Generic;
	using System.Linq;
	using Ixtarex.Sequences;
	using Ixtarex.Templates;
	using Ixtarex.Util;
	using Ixtarex.Logs;
	using MeshGeometryComponent = Ixtarex.Engine.MeshComponent;
	using Texture2D = Ixtarex.Engine.Texture;
	using TextureCube = Ixtarex.Engine.Texture;

	/// <summary>
	/// <para>Changes the material rendered by this GameObject.</para>
	/// </summary>
	[ComponentAttribute("Graphics/Material")]
	[KeepInHeadlessMode(false)]
	public partial class MaterialComponent : Component, IPropertyProvider, IColladaNodeComponent, IDisposable
	{
		/// <summary>
		/// For these flags, the first request only marks work as pending, and later requests act at
		/// once. ApplyMaterial consumes the pending state.
		/// </summary>
		private bool applyMaterialOnCreate = false;
		private bool applyTechniqueOnCreate = false;
		private bool applyParametersOnCreate = false;
		private Dictionary<int, List<IMaterialProvider>> meshByMaterials = null;

		public MaterialComponent()
		{
		}
		
		public MaterialComponent(IntPtr handle)
		{
			InitFromHandle(handle);
		}

		/// <summary>
		/// DataChanged is unhooked before the material is disposed.
		/// </summary>
		public void Dispose()
		{
			if (material != null)
			{
				material.DataChanged -= Material_DataChanged;
				material.Dispose();
			}
		}
		
		private void InitFromHandle(IntPtr handle)
		{
		}

		#region IColladaNodeComponent implementation

		void IColladaNodeComponent.BindToNode(IntPtr node)
		{
			LoadMaterial();
		}

		#endregion
		
		/// <summary>
		/// Sets the parameters of a glitch-field material: its master and alpha values and the
		/// bounds of each.
		/// </summary>
		public void SetValuesAsGliofield(float master, float alpha, float minValue, float maxValue, float minAlpha, float maxAlpha)
		{
			SetParameterValue("Master", master);
			SetParameterValue("Alpha", alpha);
			SetParameterValue("MinValue", minValue);
			SetParameterValue("MaxValue", maxValue);
			SetParameterValue("MinAlpha", minAlpha);
			SetParameterValue("MaxAlpha", maxAlpha);
		}

		/// <summary>
		/// The fade of a material of the fading techniques (0 hidden, 1 shown).
		/// </summary>
		public float FadeState { set { SetParameterValue("FadeState", value); } }

		/// <summary>
		/// The alpha of the tint of a material of the basic techniques.
		/// </summary>
		public float ColorTintAlpha { set { SetParameterValue("ColorTintAlpha", value); } }

		public Color ColorTint { set { SetParameterValue("ColorTint", value); } }

		/// <summary>
		/// Applies again to the loaded material the transparency values set here (fade state and
		/// tint), which the material's own animations may have changed since.
		/// </summary>
		public void NotifyTransparencyChanged()
		{
			if (parameters == null || material == null)
				return;

			foreach (string name in new[] { "FadeState", "ColorTintAlpha", "ColorTint" })
			{
				if (parameters.TryGetValue(name, out object value))
					ApplyParameter(material, name, value);
			}
		}

		#region IPropertyProvider implementation

		public void SetPropertyValue(string name, object value)
		{
			SetParameterValue(name, value);
		}

		/// <summary>
		/// The parameters set on this component, and the material's own once it is loaded.
		/// </summary>
		public IEnumerable<string> GetPropertyNames()
		{
			IEnumerable<string> names = parameters != null ? parameters.Keys : Enumerable.Empty<string>();
			return material != null ? names.Union(material.Parameters.Keys) : names;
		}

		/// <summary>
		/// Any name can be set: it is kept until a material with that parameter is loaded.
		/// </summary>
		public bool ProvidesAllUnknownProperties()
		{
			return true;
		}

		public bool HasProperty(string name)
		{
			return GetPropertyNames().Contains(name);
		}

		public Type GetPropertyType(string name)
		{
			return GetPropertyValue(name)?.GetType();
		}

		/// <summary>
		/// The value as the engine's material holds it once loaded; before that, the value set
		/// here.
		/// </summary>
		public object GetPropertyValue(string name)
		{
			object value = null;
			if (material != null && material.Parameters.ContainsKey(name))
				return material.GetValue(name);
			if (parameters != null)
				parameters.TryGetValue(name, out value);
			return value;
		}

		public IEnumerable<Attribute> GetPropertyAttributes(string name)
		{
			return Enumerable.Empty<Attribute>();
		}

		#endregion

		#region Private methods

		/// <summary>
		/// The first call only sets the pending flag; later calls apply the value to a loaded
		/// material. The value is always recorded so ApplyMaterial can replay it.
		/// </summary>
		private void SetParameterValue(string name, object value)
		{
			if (!applyParametersOnCreate)
			{
				applyParametersOnCreate = true;
			}
			else if (material != null)
			{
				ApplyParameter(material, name, value);
			}
			
			if (parameters == null)
			{
				parameters = new Dictionary<string, object>();
			}
			// A later value for the same name replaces the earlier one.
			parameters[name] = value;
		}
		
		/// <summary>
		/// A value of any other type, such as double or bool, is ignored without error.
		/// </summary>
		private void ApplyParameter(Material material, string name, object value)
		{
			if (value is Vector4) 
			{
				material.SetFloat4(name, (Vector4)value);
			} 
			else if (value is Vector3) 
			{
				material.SetFloat3(name, (Vector3)value);
			} 
			else if (value is Vector2) 
			{
				material.SetFloat2(name, (Vector2)value);
			} 
			else if (value is Matrix4) 
			{
				material.SetMatrix4(name, (Matrix4)value);
			} 
			else if (value is Texture2D) 
			{
				material.SetTexture2D(name, (Texture2D)value);
			} 
			else if (value is TextureCube) 
			{
				material.SetTextureCube(name, (TextureCube)value);
			} 
			else if (value is float) 
			{
				material.SetFloat(name, (float)value);
			} 
			else if (value is int) 
			{
				material.SetInt(name, (int)value);
			} 
		}
		
		private void ApplyParameters()
		{
			if (parameters == null || material == null)
				return;
			
			ApplyParameters(material);
		}
		
		private void ApplyParameters(Material material)
		{
			if (parameters == null)
				return;

            // The Keys and Values of one Dictionary enumerate in the same order, so index i pairs
            // each name with its value.
            string[] paramKeys = new string[parameters.Keys.Count];
            parameters.Keys.CopyTo(paramKeys, 0);
            object[] paramValues = new object[parameters.Keys.Count];
            parameters.Values.CopyTo(paramValues, 0);

            for (int i = 0; i < paramKeys.Length; i++)
			{
				ApplyParameter(material, paramKeys[i], paramValues[i]);
			}
		}
		
		/// <summary>
		/// A null, empty or default name only sets applyTechniqueOnCreate, and ApplyMaterial
		/// assigns technique only when that flag is set. Any other name is applied at once when a
		/// material is loaded.
		/// </summary>
		private void ApplyTechnique()
		{
			if (technique == null || technique == "" || technique == Material.DefaultTechnique)
			{
				if (!applyTechniqueOnCreate)
				{
					applyTechniqueOnCreate = true;
				}
			}
			else if (material != null)
			{
				material.CurrentTechnique = technique;
			}
		}
		
		/// <summary>
		/// Returns until a file name or material exists. The first qualifying call only sets
		/// applyMaterialOnCreate; ApplyMaterial runs from the second call on.
		/// </summary>
		private void LoadMaterial()
		{
			// wait for file or material to be set to do the actual behavior
			if ((fileName == null || fileName == "") && (material == null)) // file could be explicitly set to null later
				return;
			
			// do action
			if (!applyMaterialOnCreate)
			{
				applyMaterialOnCreate = true;
			}
			else 
			{
				ApplyMaterial();
			}
		}
		#endregion

		#region Inherited

		protected override void OnCreate()
		{
			base.OnCreate();
			LoadMaterial();
		}

		private void Material_DataChanged()
		{
		}
		
		/// <summary>
		/// Order is technique, then stored parameters, then rebinding. applyParametersOnCreate is
		/// cleared first, so the next SetParameterValue sets the pending flag again instead of
		/// applying.
		/// </summary>
		private void ApplyMaterial()
		{
			Create();
			if (material == null)
				return;
			if (applyTechniqueOnCreate)
			{
				material.CurrentTechnique = technique;
			}
			applyParametersOnCreate = false;
			ApplyParameters();

			// rebind to parent node when material is applied
			GameObject gameObject;
			// Relies on GameObject converting to bool; a false result skips rebinding entirely.
			if (gameObject = GameObject)
			{
				MeshGeometryComponent meshGeometryComponent;
				
				if ((meshGeometryComponent = gameObject.GetComponent<MeshGeometryComponent>()))
				{
					// Rebinds only when this component is the mesh's override.
					if (meshGeometryComponent.MaterialOverride == this)
					{
						applyMaterialOnCreate = false;
						meshGeometryComponent.MaterialOverride.BindToNode(meshGeometryComponent.Self);
						applyMaterialOnCreate = true;
					}
				}
				else
				{
					// Otherwise walks up to the nearest ancestor that has a mesh, and stops there
					// whether or not anything was bound.
					GameObject ancestor = gameObject.Parent<GameObject>();
					
					while (ancestor)
					{
						if (meshGeometryComponent = ancestor.GetComponent<MeshGeometryComponent>())
						{
							MaterialComponent materialComponent;
							
							if ((materialComponent = meshGeometryComponent.MaterialOverride as MaterialComponent))
							{
								IColladaNodeComponent[] mgcComps = ancestor.GetComponents<IColladaNodeComponent>();
								Material mat = materialComponent.Material;
								if (mat != null)
								{
									// Uses BaseMaterialFile when it does not end with BaseFile,
									// otherwise the material name. The result is compared with
									// each sibling's BaseFile.
									var materialName = (!mat.BaseMaterialFile.EndsWith(mat.BaseFile)) ? mat.BaseMaterialFile : mat.Name;
									foreach (var comp in mgcComps)
									{
										MaterialComponent targetMatComp = comp as MaterialComponent;
										// Components that have no material yet are bound as well.
										if (targetMatComp != null && 
											(targetMatComp.material == null || targetMatComp.material.BaseFile == materialName))
										{
											((IColladaNodeComponent)targetMatComp).BindToNode(meshGeometryComponent.Self);
										}
									}
								}
							}
							break;
						}
						ancestor = ancestor.Parent<GameObject>();
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Nearest GameObject, starting with this one, that has a MeshGeometryComponent, or null if
		/// there is none.
		/// </summary>
		private GameObject ColladaRoot
		{
			get
			{
				GameObject root = GameObject;
				while (root != null && root.GetComponent<MeshGeometryComponent>() == null)
				{
					root = root.Parent<GameObject>();
				}
				return root;
			}
		}

		/// <summary>
		/// Loads the material of FileName once, before its render states and parameters are set.
		/// </summary>
		private void Create()
		{
			if (material != null || string.IsNullOrEmpty(fileName))
				return;

			material = Material.Load(fileName);
			if (material != null)
				material.DataChanged += Material_DataChanged;
		}

		[FileName("Effect Library", "*.bdae")]
		public string FileName
		{
			get { return fileName; }
			set { fileName = value; }
		}

		[Choice("TechniqueNames")]
		public string Technique
		{
			get { return technique; }
			set { technique = value; ApplyTechnique(); }
		}

		[Category("Render States")]
		public CullMode CullMode
		{
			set { Create(); if (material != null) material.CullMode = value; }
		}

		[Category("Render States")]
		[TemplateIgnore(true)]
		public bool Advanced
		{
			set { advanced = value; }
		}

		[Category("Render States")]
		[VisibleIf("Advanced")]
		public bool DepthTestEnabled
		{
			set { Create(); if (material != null) material.DepthTestEnabled = value; }
		}

		[Category("Render States")]
		[VisibleIf("Advanced")]
		public bool DepthWriteEnabled
		{
			set { Create(); if (material != null) material.DepthWriteEnabled = value; }
		}

		[Category("Render States")]
		[VisibleIf("Advanced")]
		public StencilMode Stencil
		{
			set { Create(); if (material != null) material.Stencil = value; }
		}

		[Category("Transparent Batching Optimization")]
		public bool SortByMaterial
		{
			get { return material != null && material.UserData.SortByMaterial; }
			set { Create(); if (material != null) material.UserData.SortByMaterial = value; }
		}

		public Material Material
		{
			get { return material; }
		}

		/// <summary>
		/// Binds the texture of the named render target to the material's parameter, with that
		/// filter; nothing when no target has that name.
		/// </summary>
		public void SetParam(string name, string renderTargetName, TextureFilter filter)
		{
			RenderTarget target = RenderTarget.Named.Find(t => t.Name == renderTargetName);
			if (target == null || material == null)
				return;
			target.AttachedTexture.Filter = filter;
			material.SetParameter(name, target.AttachedTexture);
		}

		public event System.EventHandler PropertyProviderChanged
		{
			add { PropertyProviderChangedManaged += value; }
			remove { PropertyProviderChangedManaged -= value; }
		}

		/// <summary>
		/// Always offers the default technique. The current technique is added too, so it stays
		/// selectable; using a dictionary means a default value appears only once.
		/// </summary>
		private Dictionary<string, string> TechniqueNames
		{
			get
			{
				Dictionary<string, string> names = new Dictionary<string, string>();
				names[Material.DefaultTechnique] = Material.DefaultTechnique;
				if (!string.IsNullOrEmpty(technique))
				{
					names[technique] = technique;
				}
				return names;
			}
		}
	}

	/// <summary>
	/// The parent of an object as a T; null at a scene root, or when the parent is no T.
	/// </summary>
	internal static class GameObjectParentExtension
	{
		public static T Parent<T>(this GameObject gameObject) where T : GameObject
		{
			return gameObject.Parent as T;
		}
	}
}
