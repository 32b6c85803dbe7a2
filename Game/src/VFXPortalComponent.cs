/*
 * Components that set shader parameters on the first material of their object's mesh. The portal
 * component writes a plane built from its floor height on every update and editor update. The soft
 * component, on activation and only while a global switch is on, replaces a listed material with a
 * clone that carries a soft factor. The crowd component writes a random seed when its mesh is
 * bound to the scene, or when the Randomize verb is used.
 */
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Engine.IO;
using Ixtarex.Engine.Physics;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Component = Ixtarex.Engine.Component;

namespace Game
{
	[Component("VFX/VFXPortal", false)]
	public class VFXPortalComponent : Component, IFastAccess
	{
		private float portalFloor;
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		[Scriptable]
		public float PortalFloor
		{
			set { this.portalFloor = value; }
		}
		public override void OnEditorUpdate()
		{
			MeshComponent mesh = this.GameObject.GetComponent<MeshComponent>();
			this.SetPortalPlane(mesh);
		}
		public override void OnUpdate()
		{
			MeshComponent mesh = this.GameObject.GetComponent<MeshComponent>();
			this.SetPortalPlane(mesh);
		}
		/// <summary>
		/// Does nothing without a mesh or a first material. The vector is a normal plus an offset:
		/// a floor of 2 gives (0, 0, 1, -2), which in the form ax + by + cz + d = 0 is the plane z
		/// = 2.
		/// </summary>
		private void SetPortalPlane(MeshComponent mesh)
		{
			if (null != mesh && null != mesh.Materials.FirstOrDefault())
			{
				mesh.Materials.FirstOrDefault().SetParameter("_plane", new Vector4(0f, 0f, 1f, -this.portalFloor));
			}
		}
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (level)
			{
				case 0:
					switch (token)
					{
						case 1:
							this.PortalFloor = (float)value;
							break;
					}
					break;
			}
		}
	}
	[Component("VFX/ProjectedVFX", false)]
	internal class ProjectedVFXComponent : Component, IFastAccess
	{
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		public override void OnPostStart()
		{
			foreach (Component comp in this.GameObject.Components)
			{
				string name = comp.ToString();
				if (name.Contains("MaterialComponent") || name.Contains("MeshComponent"))
				{
					MeshComponent mesh = this.GameObject.GetComponent<MeshComponent>();
					Material material = mesh.Materials.FirstOrDefault();
				}
			}
		}
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
	[Component("VFX/SoftVFX", false)]
	public class SoftVFXComponent : Component, IFastAccess
	{
		/// <summary>
		/// Static, so one switch covers every instance. It is read only in OnActivate, so changing
		/// it later leaves objects that are already active unchanged.
		/// </summary>
		public static bool EnableSoftVFX;
		private float softDistance;
		/// <summary>
		/// Only materials whose names exactly match one of these entries get the soft clone.
		/// </summary>
		private List<string> VFXmatNameList = new List<string>
		{
			"VFXMaterials_light",
			"VFXMaterials_Shiny",
			"VFXMaterials_Soft",
			"VFXMaterials_Shadow",
			"VFXMaterials_Exclude",
			"VFXMaterials_Distort"
		};
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public float SoftDistance
		{
			set { this.softDistance = value; }
		}

		public override void OnActivate()
		{
			MeshComponent meshComponent = this.GameObject.GetComponent<MeshComponent>();
			if (null != meshComponent)
			{
				if (SoftVFXComponent.EnableSoftVFX)
				{
					this.SetSoftMaterial(meshComponent);
				}
			}
			else
			{
				Log.Error("CHECK THIS");
			}
		}
		private void SetSoftMaterial(MeshComponent mesh)
		{
			// A mesh without materials yields a null name, which matches nothing in the list.
			if (this.VFXmatNameList.Contains(mesh.Materials.FirstOrDefault()?.Name))
			{
				Material material = mesh.Materials.FirstOrDefault();
				Material materialInstance = material.Instantiate(true);
				if (null != materialInstance)
				{
					// The factor is set on the clone, so the original material is never changed.
					materialInstance.SetParameter("_SoftFactor", this.softDistance);
					// Released once the clone took its place.
					mesh.SetMaterial(0, materialInstance.Handle, false);
					mesh.ClearMaterialCache();
					material.Dispose();
				}
			}
		}
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (level)
			{
				case 0:
					switch (token)
					{
						case 1:
							this.SoftDistance = (float)value;
							break;
					}
					break;
			}
		}
	}
	[Component("VFX/Crowd", false)]
	public class CrowdComponent : Component, IFastAccess
	{
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		/// <summary>
		/// A new handler is attached on each activation, and the object must have a MeshComponent
		/// or this line throws.
		/// </summary>
		public override void OnActivate()
		{
			this.GameObject.GetComponent<MeshComponent>().SceneNodeBound += (sender, e) => this.OnMeshLoaded(sender);
		}

		[Verb("Randomize")]
		public void RandomizeShit()
		{
			MeshComponent cachedComponent = this.GameObject.GetComponent<MeshComponent>();
			if (cachedComponent != null && cachedComponent.Materials.FirstOrDefault() != null)
			{
				// Random.Shared.Next() returns a non-negative int below int.MaxValue. The cast to
				// float rounds large values, so seeds above 2^24 lose their low bits.
				cachedComponent.Materials.FirstOrDefault().SetParameter("_randomSeed", (float)Random.Shared.Next());
			}
		}
		private void OnMeshLoaded(object x)
		{
			this.RandomizeShit();
		}
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
