using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Logs;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
  [Component("Graphics/Geometry/Impostor", false)]
  [KeepInHeadlessMode(false)]
  public class ImpostorComponent : MeshComponent, IFastAccess
  {
    #region Constructors

    public ImpostorComponent()
    {
    }

    /// <summary>
    /// Wraps a native scene node that already exists instead of constructing a new one.
    /// </summary>
    public ImpostorComponent(IntPtr sceneNode)
    {
      base._nativeObjectPtr=sceneNode; //!< Create from existing object (do not create another object on the native side)
    }

    #endregion


    #region Properties


    /// <summary>
    /// Starts empty; the Meshes setter replaces the whole list rather than adding to it.
    /// </summary>
    List < MeshComponent > meshes = new List<MeshComponent> ();
    /// Meshes to combine into one
    [Category ("General")]
    public List < MeshComponent > Meshes { set
      {
        meshes = value;
        // Only assigning the property reaches the native side; changing the list in place, as
        // CreateMeshList does, is not seen until Meshes is assigned again.
        UpdateMeshList();
      }
    }

    /// Capture opacity
    [Category ("General")]
    public float Opacity { set
      {
        SetOpacity(value);
      }
    }

    /// <summary>
    /// The fade a FadeComponent gives the impostor: its capture opacity.
    /// </summary>
    [Browsable(false), Ixtarex.Templates.TemplateIgnore]
    public float FadeValue { set
      {
        SetOpacity(value);
      }
    }

    /// Enable captured texture supersampling
    [Category ("General")]
    public bool EnableSupersampling { set
      {
        SetEnableSupersampling(value);
      }
    }

    /// Captured texture size
    [Category ("General")]
    public int TextureSize { set
      {
        SetTextureSize(value);
      }
    }

    /// Captured orthographic camera offset
    [Category ("General")]
    public float CameraOffset { set
      {
        SetCameraOffset(value);
      }
    }
    #endregion

    #region Methods

    void UpdateMeshList()
    {
      // Clearing first makes the native list mirror the managed one, so repeated calls don't stack
      // duplicates.
      ClearMeshes_private ();

      // Null slots, such as those added by CreateMeshList, are skipped and never passed to native
      // code.
      var validMeshComponents = meshes.Where(meshComp=> meshComp != null).ToList();

      validMeshComponents.ForEach(meshComp => AddMesh_private (meshComp._nativeObjectPtr));
    }
    #endregion
    #region Verbs
    protected override void OnCreate (){
      // The pointer is set before base.OnCreate runs, so the base class already sees the native
      // object.
      _nativeObjectPtr = ImpostorComponent_Construct ();
      base.OnCreate();
    }

    [Verb()]
    public void CreateMeshList()
    {
      // Appends an empty slot to be filled in later; UpdateMeshList ignores it while it is still
      // null.
      meshes.Add(null);
    }

    public override void OnActivate()
    {
      base.OnActivate();
    }

    public override void OnDeactivate()
    {
      base.OnDeactivate();
    }

    public override void OnPostUpdate ()
    {
      base.OnPostUpdate ();
    }
    #endregion

    #region Native Calls



    protected override void ConstructNative()
    {
      _nativeObjectPtr = ImpostorComponent_Construct();
    }


    protected void AddMesh_private(IntPtr meshComponent)
    {
      ImpostorComponent_AddMesh_private( _nativeObjectPtr, meshComponent);
    }


    protected void ClearMeshes_private()
    {
      ImpostorComponent_ClearMeshes_private(_nativeObjectPtr);
    }


    /// <summary>
    /// U1 marshals the bool as a single byte, matching the native import's declaration.
    /// </summary>
    public void SetEnableSupersampling([MarshalAs(UnmanagedType.U1)] bool enableSupersampling)
    {
      ImpostorComponent_SetEnableSupersampling(_nativeObjectPtr, enableSupersampling);
    }


#pragma warning disable 108
    /// <summary>
    /// Hides a member of the same name inherited from a base class and passes the colour to native
    /// code by its struct pointer.
    /// </summary>
    public void SetColor(Color32 color)
#pragma warning restore 108
    {
      ImpostorComponent_SetColor(_nativeObjectPtr, color.NativeStructPtr);
    }

    /// <summary>
    /// The opacity is the alpha of the captured texture's colour.
    /// </summary>
    public void SetOpacity(float opacity)
    {
      Color32 color;
      // Reads the current native colour into a stack local by address, so the red, green and blue
      // channels are kept and only alpha changes.
      unsafe { ImpostorComponent_GetColor(((INativeReference)this).Self, (IntPtr)(&color)); }
      // Opacity is clamped to 0..1 and scaled to a byte, for example 0.5 gives 127.5, which
      // Math.Round takes to 128 (to even), and 1.2 is clamped to 1 and gives 255.
      color.A = (byte)System.Math.Round(System.Math.Clamp(opacity, 0f, 1f) * 255f);
      SetColor(color);
    }

    public void SetTextureSize(int size)
    {
      ImpostorComponent_SetTextureSize(_nativeObjectPtr, size);
    }

    public void SetCameraOffset(float offset)
    {
      ImpostorComponent_SetCameraOffset(_nativeObjectPtr, offset);
    }

    protected void Update_private()
    {
      ImpostorComponent_Update_private(_nativeObjectPtr);
    }


    /// <summary>
    /// "__Internal" resolves these entry points from the running program itself rather than from a
    /// separate library, using the cdecl calling convention.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "ImpostorComponent_Construct", CallingConvention = CallingConvention.Cdecl)]
    extern private static IntPtr ImpostorComponent_Construct();

    [DllImport("__Internal", EntryPoint = "ImpostorComponent_AddMesh_private", CallingConvention = CallingConvention.Cdecl)]
    extern private static void ImpostorComponent_AddMesh_private(IntPtr self,IntPtr meshComponent);

    [DllImport("__Internal", EntryPoint = "ImpostorComponent_ClearMeshes_private", CallingConvention = CallingConvention.Cdecl)]
    extern private static void ImpostorComponent_ClearMeshes_private(IntPtr self);

    [DllImport("__Internal", EntryPoint = "ImpostorComponent_GetEnableSupersampling", CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.U1)]
    extern private static bool ImpostorComponent_GetEnableSupersampling(IntPtr self);

    [DllImport("__Internal", EntryPoint = "ImpostorComponent_SetEnableSupersampling", CallingConvention = CallingConvention.Cdecl)]
    extern private static void ImpostorComponent_SetEnableSupersampling(IntPtr self,[MarshalAs(UnmanagedType.U1)] bool enableSupersampling);

    [DllImport("__Internal", EntryPoint = "ImpostorComponent_GetColor", CallingConvention = CallingConvention.Cdecl)]
    extern private static void ImpostorComponent_GetColor(IntPtr self,IntPtr ret);

    [DllImport("__Internal", EntryPoint = "ImpostorComponent_SetColor", CallingConvention = CallingConvention.Cdecl)]
    extern private static void ImpostorComponent_SetColor(IntPtr self, IntPtr color);

    [DllImport("__Internal", EntryPoint = "ImpostorComponent_GetTextureSize", CallingConvention = CallingConvention.Cdecl)]
    extern private static int ImpostorComponent_GetTextureSize(IntPtr self);

    [DllImport("__Internal", EntryPoint = "ImpostorComponent_SetTextureSize", CallingConvention = CallingConvention.Cdecl)]
    extern private static void ImpostorComponent_SetTextureSize(IntPtr self,int size);

    [DllImport("__Internal", EntryPoint = "ImpostorComponent_GetCameraOffset", CallingConvention = CallingConvention.Cdecl)]
    extern private static float ImpostorComponent_GetCameraOffset(IntPtr self);

    [DllImport("__Internal", EntryPoint = "ImpostorComponent_SetCameraOffset", CallingConvention = CallingConvention.Cdecl)]
    extern private static void ImpostorComponent_SetCameraOffset(IntPtr self,float offset);

    [DllImport("__Internal", EntryPoint = "ImpostorComponent_Update_private", CallingConvention = CallingConvention.Cdecl)]
    extern private static void ImpostorComponent_Update_private(IntPtr self);

    [DllImport("__Internal", EntryPoint = "ImpostorComponent_CreatePartMeshBuffer_private", CallingConvention = CallingConvention.Cdecl)]
    extern private static int ImpostorComponent_CreatePartMeshBuffer_private(IntPtr self);


    #endregion
    static Dictionary<FastTokenKey,int> __FastAccessMap=new Dictionary<FastTokenKey,int>();
    const int _SerializableLevel=3;
    void IFastAccess.SetFastValue(int token,int level,object value)
    {
      // Levels above 3 are only recorded in the static map with 0; levels 3 and below are handed
      // to MeshComponent's setter.
      if((level>_SerializableLevel))
      {
        __FastAccessMap[new FastTokenKey(token,level)]=0;return;
      }

        base.SetFastValue(token,level,value);return;

    }
  };
}
