/*
 * Keeps track of which meshes are outlined and with what settings. AddOutline and RemoveOutline
 * record or drop a mesh in OutlinedMeshes and switch the stencil-outline write bit on the mesh's
 * render layer. While the component is active it listens to World.AnyComponentRemoved, so a mesh
 * component taken out of the world also loses its outline entry. The render technique is a static
 * setting shared by every instance.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
  [Component ("Graphics/Outline", true)]
  [KeepInHeadlessMode(false)]
  public class OutlineManagerComponent : Component, IFastAccess
  {
    #region Render settings
    public enum OutlineRenderTech
    {
      /// View dependent outline technique. Better performance, but may not work well in all cases.
      ViewDependent,

      /// Stencil outline technique. Better quality, but more resource consuming.
      Stencil
    };

    /// Outline render technique.
    /// The method by which we render mesh outlines, choose progressively faster and faster techniques
    /// If you decide to switch technique, you need to restart the engine for the changes to
    /// take effect.
    static public OutlineRenderTech RenderTech { set{renderTech = value;}}
    /// <summary>
    /// Static, so setting it on one instance changes it for all of them.
    /// </summary>
    static OutlineRenderTech renderTech = OutlineRenderTech.ViewDependent;
    #endregion

    #region Outline information
    public class SOutlineInfo
    {
      /// <summary>
      /// The shared default uses depth testing and a width of 2.
      /// </summary>
      public static readonly SOutlineInfo Default=new SOutlineInfo(0xff0000ff, true, 2);

      /// <summary>
      /// The constructor goes through the property setters, so every new info starts with IsDirty
      /// set.
      /// </summary>
      public SOutlineInfo (Color color, bool depthTestEnabled = true, float width = 1.0f)

      {
        Color = color;
        DepthTestEnabled = depthTestEnabled;
        Width = width;
      }

      public Color Color { set
        {
          color = value;
          // Each setter below marks the info as dirty, so any change to colour, depth test or
          // width can be told apart from an untouched info.
          IsDirty = true;
        }
      }
      public bool DepthTestEnabled { set
        {
          depthTestEnabled = value;
          IsDirty = true;
        }
      }
      public float Width { set
        {
          width = value;
          IsDirty = true;
        }
      }

      public bool IsDirty { set
        {
          isDirty = value;
        }
      }

      Color color;
      bool depthTestEnabled;
      float width;
      bool isDirty;

    };
    #endregion

    #region Public methods
    public OutlineManagerComponent()
    {

    }

    protected override void OnDestroy()
    {
      // Unsubscribing here as well as in OnDeactivate is harmless: removing a delegate that isn't
      // subscribed leaves the event unchanged.
      World.AnyComponentRemoved-= World_AnyComponentRemoved;
      base.OnDestroy();

      OutlinedMeshes.Clear();
    }

    private void World_AnyComponentRemoved(ComponentListItemArgs e)
    {
      // Only mesh components matter; RemoveOutline itself ignores meshes that have no outline.
      var mesh = e.Component as MeshComponent;
      if (mesh != null)
      {
        RemoveOutline(mesh);
      }
    }

    void Update(bool enable)
    {
    }

    public override void OnActivate()
    {
      Update(true);
      base.OnActivate();

      // Subscribed after base activation and removed again in OnDeactivate, so removals are only
      // tracked while the component is active.
      World.AnyComponentRemoved += World_AnyComponentRemoved;
    }

    public override void OnDeactivate()
    {
      World.AnyComponentRemoved-= World_AnyComponentRemoved;
      Update(false);
      base.OnDeactivate();
    }
    #endregion

    #region Public properties
    public float ViewDependentOutlineScale
    {
      set
      {
        viewDependentOutlineScale = value;
      }
    }
    #endregion

    #region Public methods
    /// Outline the mesh with a given outline info
    public void AddOutline (MeshComponent mesh, SOutlineInfo info)
    {
      // A mesh that is already outlined is left as it is; the new info is ignored rather than
      // replacing the stored one.
      if (!OutlinedMeshes.ContainsKey(mesh))
      {
        SetupMaterials(mesh, info, true);
        OutlinedMeshes[mesh] = info;
      }
    }

    /// Remove the mesh outline effect
    public void RemoveOutline (MeshComponent mesh)
    {
        if (OutlinedMeshes.ContainsKey(mesh))
        {
            // The stored info is passed back so the same mesh is turned off with the settings it
            // was turned on with.
            SetupMaterials(mesh, OutlinedMeshes[mesh], false);
            OutlinedMeshes.Remove(mesh);
        }
    }
    public void RemoveAllOutlines()
    {
      // Every mesh is turned off first and the dictionary is cleared once afterwards, because
      // entries can't be removed while it is being enumerated.
      foreach(KeyValuePair<MeshComponent,SOutlineInfo> keyVal in OutlinedMeshes)
        SetupMaterials(keyVal.Key, keyVal.Value, false);
      OutlinedMeshes.Clear();
    }

    #endregion

    #region Private methods

    // Additional outline setup, including materials setup
    void SetupMaterials (MeshComponent mesh, SOutlineInfo info, bool enable)
    {
      SetupRenderLayers (mesh, enable);
    }

    // Setup mesh render layers
    static void SetupRenderLayers (MeshComponent mesh, bool enable)
    {
      // The layer is changed in a local and assigned back through the mesh's property, so the
      // change goes through the setter. The light-map compositing flag is turned off on both
      // enable and disable; only the write bit follows enable.
      RenderLayer renderLayer = mesh.RenderLayer;
      renderLayer.EnableStencilOutlineCompositingLightMap = false;
      renderLayer.EnableWriteStencilOutlineCompositingBit = enable;
      mesh.RenderLayer = renderLayer;
    }

    #endregion

    #region Rendering
    public override void OnBeforeRender(RenderInfo renderInfo)
    {

    }

    #endregion

    #region Internal members
    float viewDependentOutlineScale;

    const int OutlineStencilBitIndex = 0;

    //! Keeps track of outlined objects
    Dictionary<MeshComponent, SOutlineInfo> OutlinedMeshes = new Dictionary<MeshComponent, SOutlineInfo>();

    static Dictionary<FastTokenKey,int> __FastAccessMap=new Dictionary<FastTokenKey,int>();
    const int _SerializableLevel=1;
    void IFastAccess.SetFastValue(int token,int level,object value)
    {
      // Levels above 1 are only recorded in the static map with 0; lower levels are not applied to
      // anything here.
      if((level>_SerializableLevel))
      {
        __FastAccessMap[new FastTokenKey(token,level)]=0;return;
      }

    }
    #endregion
  };

}
