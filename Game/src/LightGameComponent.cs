using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
	/// <summary>
	/// The number prefix in each category name, such as 001 or 999, sets the group order, since the
	/// property grid sorts categories by name.
	/// </summary>
	[Ixtarex.Engine.KeepInHeadlessModeAttribute(false)]
	public abstract class LightGameComponent : Ixtarex.Engine.Component, Ixtarex.Aspects.IFastAccess
	{        
		// set the value of IsBakable
		[System.ComponentModel.Category("001.Display")]
		public bool IsBakable
		{
            set
            {
            }
		}
		
		// set the value of ShowGizmo
		public bool ShowGizmo
		{
            set
            {
            }
		}		
		
		// parent gameObject with a LightRig attached
		private Ixtarex.Engine.GameObject parentLightRigGO;
		private LightRigGameComponent parentLightRig;
		private bool lightRigDirty=false;
		private bool recomputeShapeMeshOrder=false;		
		
		/// <summary>
		/// Hidden from the property grid; designers pick the rig through ParentLightRigPath
		/// instead.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public Ixtarex.Engine.GameObject ParentLightRig
		{
            set
            {
            }

		}
		
		// used by the editor to set the light rig with a Choice drop down
		[Ixtarex.Util.ChoiceAttribute("ParentLightRigNames")]
		[System.ComponentModel.Category("999.LightRig")]	
		[Ixtarex.Templates.TemplateIgnoreAttribute(true)]
		[Obsolete("Use by the editor to set the light rig with a Choice drop down. DO NOT USE in code as GameObject.Path is very slow.",true)]
		public string ParentLightRigPath
		{
            // Obsolete with error set to true, so any compiled reference to this property fails
            // the build; only the editor should reach it.
            set
            {
            }

		}
		// used for ParentLightRigPath
		private Dictionary<string, string> ParentLightRigNames
		{
			get
			{
				// Built anew on every read, walking every LightRigGameComponent; with no rigs the
				// drop-down list is empty.
				Dictionary<string, string> dic = new Dictionary<string, string>();
				World.Components.OfType<LightRigGameComponent>().ToList().ForEach(delegate(LightRigGameComponent l)
				{
					// The path is both key and shown text; Dictionary.Add throws ArgumentException
					// if two light rigs share a path.
					dic.Add(l.GameObject.Path, l.GameObject.Path); 
				});  
				return dic;
			}
		}
		
		// default constructor
		public LightGameComponent()
		{
		}
		
		protected override void OnCreate()
		{		
		}

		// when deactivating, remove from the list...
		public override void OnDeactivate()
		{
			LightManagerGameComponent manager = LightManager;
			if (manager != null && manager.m_sceneLights.Remove(this))
				manager.UnRegisterLight(this);
		}
		
		// when activating, add to the list...
		public override void OnActivate()
		{
			// As a light added to the scene: it joins the lists and the next update rebuilds them.
			LightManagerGameComponent manager = LightManager;
			if (manager == null || manager.m_sceneLights.Contains(this))
				return;
			manager.AddSceneLight(this);
		}

		/// <summary>
		/// The level's light manager, whose scene lights this light is one of.
		/// </summary>
		LightManagerGameComponent LightManager
		{
			get { return World?.Root?.GetComponent<LightManagerGameComponent>(true); }
		}
		
		// do editor updates - maintain lighrig links
		public override void OnEditorUpdate()
		{
		}
		
		// when loading level
		protected override void OnDestroy()
		{
		}
		
		// override and put your code for drawing the visual light gizmo in here...
		public virtual void DrawVisual() {}

        // does the components pre-work for adding to the Mesh Order...
        public virtual void PrepareParameters() { }

        // light components need to be involved in deciding the drawing order of meshes in the scene
        public virtual void UpdateMeshList(List<MeshComponent> mc) { }
        
        public bool isShapeDirty = false;
        public bool isPropertiesDirty = false;
        public List<MeshComponent> meshList; // list of set membership for meshes
        
        private long order;
        [System.ComponentModel.Browsable(false)]
        [Ixtarex.Templates.TemplateIgnoreAttribute(true)]
        public long Order
        {
            // The setter is private, so Order is only assigned inside this class.
            get { return order; }
            private set { order=value; }
        }
        
        private string orderStr;
        [System.ComponentModel.Browsable(false)]
        [Ixtarex.Templates.TemplateIgnoreAttribute(true)]
        public string OrderStr
        {
            get { return orderStr; }
            private set { orderStr=value; }
        }

        /// <summary>
        /// The light's kind, which list of the light manager it goes to (set by its template).
        /// </summary>
        [System.ComponentModel.Category("001.Display")]
        public LightType type { get; set; }

        /// <summary>
        /// The light manager sorts its world lights by it.
        /// </summary>
        [System.ComponentModel.Category("001.Display")]
        public int Priority { get; set; }

        /// <summary>
        /// Set on the light of a model (a preview, not the level): the light manager leaves it out.
        /// </summary>
        [System.ComponentModel.Category("001.Display")]
        public bool isAModel { get; set; }

        /// <summary>
        /// The light that replaces this rig light once the level is loaded; while set, the rig's
        /// copy is not one of the world lights.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public Ixtarex.Engine.GameObject replaceOnSceneLoad { get; set; }

        /// <summary>
        /// How far the light reaches from its object on each axis (set by its template).
        /// </summary>
        [System.ComponentModel.Category("001.Display")]
        public float InfluenceRadius { get; set; }

        /// <summary>
        /// The components of that type on the light's object and on each object above it.
        /// </summary>
        public IEnumerable<T> GetComponentsInParent<T>() where T : class
        {
            for (Ixtarex.Engine.GameObject go = GameObject; go != null; go = go.Parent)
                foreach (T component in go.Components.OfType<T>())
                    yield return component;
        }

        /// <summary>
        /// A light with no light rig above it.
        /// </summary>
        public bool isOrphan()
        {
            return !GetComponentsInParent<LightRigGameComponent>().Any();
        }

        /// <summary>
        /// The box the light reaches: its object's position, InfluenceRadius on each side.
        /// </summary>
        public virtual void getInfluenceBox(out AxisBox3 box)
        {
            Vector3 position = GameObject.WorldPosition;
            Vector3 extent = new Vector3(InfluenceRadius, InfluenceRadius, InfluenceRadius);
            box = new AxisBox3(position - extent, position + extent);
        }

        /// <summary>
        /// Whether the mesh's bounds meet the light's box; meshList keeps the meshes it reaches.
        /// </summary>
        public virtual bool affectsMesh(AxisBox3 box, MeshComponent mesh)
        {
            AxisBox3 bounds = mesh.WorldBoundingBox;
            bool affects = bounds.Min.X <= box.Max.X && bounds.Max.X >= box.Min.X
                && bounds.Min.Y <= box.Max.Y && bounds.Max.Y >= box.Min.Y
                && bounds.Min.Z <= box.Max.Z && bounds.Max.Z >= box.Min.Z;
            if (meshList == null)
                meshList = new List<MeshComponent>();
            if (affects && !meshList.Contains(mesh))
                meshList.Add(mesh);
            else if (!affects)
                meshList.Remove(mesh);
            return affects;
        }

        /// <summary>
        /// Whether the mesh of that scene node is one the light reaches (found by affectsMesh).
        /// </summary>
        public bool affectsMeshWithUID(IntPtr uid)
        {
            return meshList != null && meshList.Exists(m => m.SceneNode == uid);
        }

        public class LightGameComponentOrderComparer : IComparer<LightGameComponent>
        {
            public int Compare(LightGameComponent x, LightGameComponent y)
            {
                // Orders by OrderStr, not the numeric Order. x.orderStr must be non-null or this
                // throws; a null y.orderStr sorts before any string.
                return x.orderStr.CompareTo(y.orderStr);
            }
        }
        private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
	}
}
