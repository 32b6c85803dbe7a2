/*
 * Wraps a texture object that lives in native engine code behind a managed, disposable class,
 * reaching it through Cdecl P/Invoke entry points in the "__Internal" library. Static factories
 * (Create, CreateCube, Load) call a native creator and hand the returned pointer to a constructor,
 * which routes it through InitHandle so that the resource handle yields the pointer stored in
 * self. Most instance properties and methods then pass Handle, which reads self, back to a native
 * getter or setter. Dispose runs once: it raises the Disposing handlers, then CloseHandle destroys
 * the native object only when autoDestroy is set and clears self in every case. Protected static
 * wrappers let derived classes call the native functions on any pointer, and the DataChanged event
 * collects its subscribers lazily.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using static Ixtarex.Engine.Math;

using Ixtarex.Logs;
using Ixtarex.Templates;

using Ixtarex.Engine.Graphics;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Texture.CreateOptions
    /// </summary>
    public partial class Texture
    {
        /// <summary>
        /// CreateOptions.
        /// </summary>
        public enum CreateOptions
        {
            /// <summary>
            /// None
            /// </summary>
            None = 0 << 0,
            /// <summary>
            /// CreateMipmaps
            /// </summary>
            CreateMipmaps = 1 << 0,
            /// <summary>
            /// SRGB
            /// </summary>
            SRGB = 1 << 1,
            /// <summary>
            /// DontBind
            /// </summary>
            DontBind = 1 << 2,
            /// <summary>
            /// Default
            /// </summary>
            Default = CreateMipmaps,
        };
    }

    /// <summary>
    /// Texture
    /// </summary>
    public partial class Texture : IDisposable, INativeReference
    {
        /// <summary>
        /// Turns the raw engine pointer into the value stored in self, receiving the autoRelease
        /// choice in InitHandle; what it does with that choice lies inside ResourceHandle.
        /// </summary>
        private ResourceHandle resourceHandle;

        /// <summary>
        /// The raw pointer exactly as the engine gave it, kept beside self, whose value comes from
        /// the resource handle and may differ from it.
        /// </summary>
        private System.IntPtr nativeTexture;

        /// <summary>
        /// The pointer that instance members pass to the engine, read through Handle and
        /// INativeReference.Self; CloseHandle resets it to IntPtr.Zero, so members called after
        /// Dispose pass zero to the engine.
        /// </summary>
        [TemplateIgnore(true)]
        private System.IntPtr self;

        /// <summary>
        /// Backing delegate of the Disposing event; handlers are combined and removed with += and
        /// -=, and CloseHandle drops the whole list just before it destroys the engine object.
        /// </summary>
        private System.Action disposingHandlers;

        /// <summary>
        /// Decides whether CloseHandle destroys the engine object with Texture_Destruct or only
        /// forgets the pointer. Only InitSelf sets it; wrappers built through InitHandle leave it
        /// false and hand their autoRelease choice to the resource handle instead.
        /// </summary>
        private bool autoDestroy;

        /// <summary>
        /// Set after the first Dispose completes, which turns later Dispose calls into no-ops;
        /// exposed through Disposed.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Texture_Destruct
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_Destruct")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void Texture_Destruct(System.IntPtr self);

        /// <summary>
        /// CreateGlitchTexture
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_CreateGlitchTexture_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.IntPtr Texture_CreateGlitchTexture_private(System.String name, System.Int32 width, System.Int32 height, glitch.video.E_PIXEL_FORMAT format, [MarshalAs(UnmanagedType.U1)] System.Boolean mipMaps, [MarshalAs(UnmanagedType.U1)] System.Boolean onlyClientLevel0);

        /// <summary>
        /// Texture_CreateGlitchTextureArray_private
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_CreateGlitchTextureArray_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.IntPtr Texture_CreateGlitchTextureArray_private(System.String name, System.Int32 width, System.Int32 height, System.Int32 sliceCount, glitch.video.E_PIXEL_FORMAT format, [MarshalAs(UnmanagedType.U1)] System.Boolean mipmaps);

        /// <summary>
        /// CreateGlitchTexture3D
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_CreateGlitchTexture3D_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.IntPtr Texture_CreateGlitchTexture3D_private(System.String name, System.Int32 width, System.Int32 height, System.Int32 depth, glitch.video.E_PIXEL_FORMAT format, [MarshalAs(UnmanagedType.U1)] System.Boolean mipMaps);

        /// <summary>
        /// CreateGlitchTextureCube
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_CreateGlitchTextureCube_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.IntPtr Texture_CreateGlitchTextureCube_private(System.String name, System.Int32 width, System.Int32 height, glitch.video.E_PIXEL_FORMAT format, [MarshalAs(UnmanagedType.U1)] System.Boolean mipMaps);

        /// <summary>
        /// LoadGlitchTexture
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_LoadGlitchTexture_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.IntPtr Texture_LoadGlitchTexture_private(System.String fileName, CreateOptions options);

        /// <summary>
        /// GetGlitchTexture
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_GetGlitchTexture_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.IntPtr Texture_GetGlitchTexture_private(System.String name);

        /// <summary>
        /// LoadGlitchSubTexture
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_LoadGlitchSubTexture_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void Texture_LoadGlitchSubTexture_private(System.IntPtr texture, System.IntPtr subTexture, System.Int32 slice);

        /// <summary>
        /// LoadGlitchSubTexture
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_LoadGlitchSubTexture_private0")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern System.Boolean Texture_LoadGlitchSubTexture_private0(System.IntPtr texture, System.String fileName, System.Int32 slice);

        /// <summary>
        /// GetDebugName
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_GetDebugName_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.IntPtr Texture_GetDebugName_private(System.IntPtr texture);

        /// <summary>
        /// SetDebugName
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_SetDebugName_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void Texture_SetDebugName_private(System.IntPtr texture, System.String value);

        /// <summary>
        /// GetName
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_GetName_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.IntPtr Texture_GetName_private(System.IntPtr texture);

        /// <summary>
        /// SetName
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_SetName_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void Texture_SetName_private(System.IntPtr texture, System.String name);

        /// <summary>
        /// GetWidth
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_GetWidth_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.Int32 Texture_GetWidth_private(System.IntPtr texture);

        /// <summary>
        /// GetSizeInBytes
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_GetSizeInBytes_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.Int32 Texture_GetSizeInBytes_private(System.IntPtr texture);

        /// <summary>
        /// GetHeight
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_GetHeight_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.Int32 Texture_GetHeight_private(System.IntPtr texture);

        /// <summary>
        /// GetDepth
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_GetDepth_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.Int32 Texture_GetDepth_private(System.IntPtr texture);

        /// <summary>
        /// GetPixelFormat
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_GetPixelFormat_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern glitch.video.E_PIXEL_FORMAT Texture_GetPixelFormat_private(System.IntPtr texture);

        /// <summary>
        /// GetTextureType
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_GetTextureType_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern glitch.video.E_TEXTURE_TYPE Texture_GetTextureType_private(System.IntPtr texture);

        /// <summary>
        /// GetLevelWidth
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_GetLevelWidth_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.Int32 Texture_GetLevelWidth_private(System.IntPtr texture, System.Int32 level);

        /// <summary>
        /// GetLevelHeight
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_GetLevelHeight_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.Int32 Texture_GetLevelHeight_private(System.IntPtr texture, System.Int32 level);

        /// <summary>
        /// GetLevelDepth
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_GetLevelDepth_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.Int32 Texture_GetLevelDepth_private(System.IntPtr texture, System.Int32 level);

        /// <summary>
        /// GetLevelCount
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_GetLevelCount_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.Int32 Texture_GetLevelCount_private(System.IntPtr texture);

        /// <summary>
        /// GetLevelPitch
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_GetLevelPitch_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.Int32 Texture_GetLevelPitch_private(System.IntPtr texture, System.Int32 level);

        /// <summary>
        /// GetLevelSlicePitch
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_GetLevelSlicePitch_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.Int32 Texture_GetLevelSlicePitch_private(System.IntPtr texture, System.Int32 level);

        /// <summary>
        /// GetLevelSizeInBytes
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_GetLevelSizeInBytes_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.Int32 Texture_GetLevelSizeInBytes_private(System.IntPtr texture, System.Int32 level);

        /// <summary>
        /// SetPixels
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_SetPixels_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void Texture_SetPixels_private(System.IntPtr texture, System.Int32 level, System.IntPtr data);

        /// <summary>
        /// Texture_SetCubePixels_private
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_SetCubePixels_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void Texture_SetCubePixels_private(System.IntPtr texture, System.Int32 level, glitch.video.E_TEXTURE_CUBE_MAP_FACE face, System.IntPtr data);

        /// <summary>
        /// GetPixels
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_GetPixels_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void Texture_GetPixels_private(System.IntPtr texture, System.Int32 level, System.IntPtr data);

        /// <summary>
        /// Texture_GetCubePixels_private
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_GetCubePixels_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void Texture_GetCubePixels_private(System.IntPtr texture, System.Int32 level, glitch.video.E_TEXTURE_CUBE_MAP_FACE face, System.IntPtr data);

        /// <summary>
        /// GenerateMipMaps
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_GenerateMipMaps_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void Texture_GenerateMipMaps_private(System.IntPtr texture);

        /// <summary>
        /// Release
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_Release_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void Texture_Release_private(System.IntPtr texture);

        /// <summary>
        /// SetMagFilter
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_SetMagFilter_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void Texture_SetMagFilter_private(System.IntPtr texture, glitch.video.E_TEXTURE_FILTER_TYPE filterType);

        /// <summary>
        /// GetMagFilter
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_GetMagFilter_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern glitch.video.E_TEXTURE_FILTER_TYPE Texture_GetMagFilter_private(System.IntPtr texture);

        /// <summary>
        /// SetMinFilter
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_SetMinFilter_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void Texture_SetMinFilter_private(System.IntPtr texture, glitch.video.E_TEXTURE_FILTER_TYPE filterType);

        /// <summary>
        /// GetMinFilter
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_GetMinFilter_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern glitch.video.E_TEXTURE_FILTER_TYPE Texture_GetMinFilter_private(System.IntPtr texture);

        /// <summary>
        /// SetAnisotropy
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_SetAnisotropy_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void Texture_SetAnisotropy_private(System.IntPtr texture, System.Single value);

        /// <summary>
        /// GetAnisotropy
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_GetAnisotropy_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern System.Single Texture_GetAnisotropy_private(System.IntPtr texture);

        /// <summary>
        /// SetTextureFilter
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_SetTextureFilter_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void Texture_SetTextureFilter_private(System.IntPtr texture, glitch.video.E_TEXTURE_FILTER_TYPE magFilterType, glitch.video.E_TEXTURE_FILTER_TYPE minFilterType, System.Single anisotropy);

        /// <summary>
        /// SetWrapMode
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_SetWrapMode_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void Texture_SetWrapMode_private(System.IntPtr texture, glitch.video.E_TEXTURE_CLAMP value);

        /// <summary>
        /// GetWrapMode
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_GetWrapMode_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern glitch.video.E_TEXTURE_CLAMP Texture_GetWrapMode_private(System.IntPtr texture);

        /// <summary>
        /// Save_private
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_Save_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void Texture_Save_private(System.IntPtr texture, System.String fileName);

        /// <summary>
        /// OnDataChanged
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_OnDataChanged")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void Texture_OnDataChanged(System.String fileName);

        /// <summary>
        /// Texture_HasAlpha_private
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_HasAlpha_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern System.Boolean Texture_HasAlpha_private(glitch.video.E_PIXEL_FORMAT pf);

        /// <summary>
        /// Texture_SetSRGB_private
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_SetSRGB_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void Texture_SetSRGB_private(System.IntPtr texture, [MarshalAs(UnmanagedType.U1)] bool sRGB);

        /// <summary>
        /// Texture_SetMipmap_private
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_SetMipmap_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void Texture_SetMipmap_private(System.IntPtr texture, [MarshalAs(UnmanagedType.U1)] bool mipmap);

        /// <summary>
        /// Texture_IsSRGB_private
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_IsSRGB_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern System.Boolean Texture_IsSRGB_private(glitch.video.E_PIXEL_FORMAT pf);

        /// <summary>
        /// Texture_GetHasMipmaps_private
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_GetHasMipmaps_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool Texture_GetHasMipmaps_private(IntPtr texture);

        /// <summary>
        /// Texture_GetIsBound_private
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_GetIsBound_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool Texture_GetIsBound_private(IntPtr texture);

        /// <summary>
        /// Texture_GetDefaultAnisotropy
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_GetDefaultAnisotropy")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern float Texture_GetDefaultAnisotropy();

        /// <summary>
        /// Texture_SetDefaultAnisotropy
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_SetDefaultAnisotropy")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void Texture_SetDefaultAnisotropy(float value);

        /// <summary>
        /// Texture_IsTexture2DArraySupported_private
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Texture_IsTexture2DArraySupported_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool Texture_IsTexture2DArraySupported_private();

        private static int noNameId;

        /// <summary>
        /// Creates an empty 2D texture in the engine, as render targets draw into.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Texture Create(string name, int width, int height, PixelFormat format, bool mipMaps)
        {
            // onlyClientLevel0 is always false on this path, and the PixelFormat value is cast
            // straight to the engine's pixel-format enum, so the two enums must share numeric
            // values. The new wrapper asks the resource handle for auto release (true).
            return new Texture(Texture_CreateGlitchTexture_private(name, width, height, (glitch.video.E_PIXEL_FORMAT)format, mipMaps, false), true);
        }

        /// <summary>
        /// Creates an empty cube map in the engine.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Texture CreateCube(string name, int width, int height, PixelFormat format, bool mipMaps)
        {
            // Same path as Create, through the engine's cube creator, which takes no client-level
            // flag; the wrapper again requests auto release.
            return new Texture(Texture_CreateGlitchTextureCube_private(name, width, height, (glitch.video.E_PIXEL_FORMAT)format, mipMaps), true);
        }

        /// <summary>
        /// Loads a texture file through the engine; null when the engine has no such file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Texture Load(string fileName, CreateOptions options = CreateOptions.Default)
        {
            // options travels to the engine as its flag bits: CreateOptions.Default equals
            // CreateMipmaps (1), CreateMipmaps | SRGB is 3, and adding DontBind gives 7.
            System.IntPtr glitchTexture = Texture_LoadGlitchTexture_private(fileName, options);
            // A zero pointer from the engine becomes null rather than a wrapper around nothing, so
            // callers must check the result before using it.
            return glitchTexture == System.IntPtr.Zero ? null : new Texture(glitchTexture, true);
        }

        /// <summary>
        /// Wraps a texture that the engine holds (a material's), which it keeps.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Texture(System.IntPtr glitchTexture) : this(glitchTexture, false)
        {
        }

        /// <summary>
        /// Constructor with a native glitch object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Texture(System.IntPtr glitchTexture, bool autoRelease)
        {
            // Every pointer-taking constructor ends here, so self and nativeTexture are both set
            // before any member of the new instance runs.
            InitHandle(glitchTexture, autoRelease);
        }

        /// <summary>
        /// InitHandle
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitHandle(System.IntPtr glitchTexture, bool autoRelease)
        {
            // self takes whatever the resource handle returns, not glitchTexture itself, while
            // nativeTexture keeps the raw pointer. Handle-based members, GenerateMipMaps
            // included, use the first.
            self = resourceHandle.InitGlitchResource(glitchTexture, autoRelease);
            nativeTexture = glitchTexture;
        }

        /// <summary>
        /// Texture_Disposing
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Texture_Disposing()
        {
            // Copies the delegate to a local before the null test, so a handler removed on another
            // thread between the test and the call cannot leave a null delegate to invoke.
            Action onDisposing = disposingHandlers;
            if (onDisposing != null)
            {
                // Handlers run in the order they were added; an exception from one skips the rest
                // and propagates out of Dispose before CloseHandle runs, leaving the handle open
                // and disposed false.
                onDisposing();
            }
        }

        /// <summary>
        /// TextureHandle
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ReleaseTextureHandle(IntPtr handle)
        {
            // A zero handle is skipped, so passing a cleared or never-set handle makes no native
            // call.
            if (handle != IntPtr.Zero)
            {
                // Unlike CloseHandle, this goes to the engine's Release entry point, not
                // Texture_Destruct.
                Texture_Release_private(handle);
            }
        }

        /// <summary>
        /// Texture
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Texture(PixelFormat pixelFormat = PixelFormat.Auto)
        {
            // Starts with no engine object: both pointers are zero until a derived class supplies
            // one, for example through InitSelf or the protected setter of Handle.
            nativeTexture = IntPtr.Zero;
            Handle = IntPtr.Zero;
            // InitHandle and InitSurfaces are virtual and called from the constructor, so a
            // derived override runs before the derived class's own constructor body and cannot
            // rely on fields that body sets.
            InitHandle();
            // Called after InitHandle, so a surface setup override can use whatever handle the
            // InitHandle override established.
            InitSurfaces();
        }

        /// <summary>
        /// InitHandle
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void InitHandle()
        {
        }

        /// <summary>
        /// InitSurfaces
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void InitSurfaces()
        {
        }

        /// <summary>
        /// Save
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Save(string fileName)
        {
            // Hands the engine the current handle and the target file name; after Dispose the
            // handle passed is zero.
            Texture_Save_private(Handle, fileName);
        }

        /// <summary>
        /// The name the engine gave the texture: the file it was loaded from.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string SourceFileNameImpl()
        {
            // The engine returns a pointer to a narrow string, decoded here as ANSI; a zero
            // pointer yields null.
            return Marshal.PtrToStringAnsi(Texture_GetName_private(Handle));
        }

        /// <summary>
        /// True once the texture is disposed.
        /// </summary>
        public bool Disposed
        {
            // Stays false if a Disposing handler throws, because the flag is written only after
            // Dispose2 returns.
            get => disposed;
        }

        /// <summary>
        /// SourceFileName
        /// </summary>
        public string SourceFileName
        {
            // Queries the engine on every read; the wrapper keeps no copy of the name.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => SourceFileNameImpl();
        }

        /// <summary>
        /// GenerateMipMaps
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GenerateMipMaps()
        {
            // This passes Handle, like the other instance members. It behaves the same as
            // GenerateMipMaps_private(Handle).
            Texture_GenerateMipMaps_private(Handle);
        }

        /// <summary>
        /// Whether materials sample the texture; a texture not sampled stays loaded.
        /// </summary>
        public bool SamplingEnabled { get; private set; } = true;

        /// <summary>
        /// Only records the choice in SamplingEnabled; no native call is made here, so whatever
        /// honours the flag has to read that property itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EnableSampling(bool enable)
        {
            SamplingEnabled = enable;
        }

        /// <summary>
        /// The mip levels sampled from the texture, as its user sizes them
        /// (ComputeMipmapLevelsCount); 0 until one does.
        /// </summary>
        public int mipmapLevelsCount;

        /// <summary>
        /// The levels of a full mip chain for a size: one more than log2 of the larger side,
        /// e.g. 9 for 256x256 and 1 for 1x1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ComputeMipmapLevelsCount(int width, int height)
        {
            // Takes the larger side, so 300x200 gives the same count as 300x300.
            int size = System.Math.Max(width, height);
            // Counts the base level itself, so even a 1x1 texture reports one level.
            int levels = 1;
            // Each right shift halves and rounds down: 300 goes 150, 75, 37, 18, 9, 4, 2, 1, eight
            // shifts, so levels ends at 9. A side of 1, 0 or a negative value never enters the
            // loop and yields 1.
            while (size > 1)
            {
                size >>= 1;
                levels++;
            }
            // The count is only returned; mipmapLevelsCount is not written by this method.
            return levels;
        }

        /// <summary>
        /// LevelCount
        /// </summary>
        public int LevelCount
        {
            // Read fresh from the engine through Handle on each access, so it reflects changes
            // made on the native side.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Texture_GetLevelCount_private(Handle);
        }

        /// <summary>
        /// Width
        /// </summary>
        public int Width
        {
            // Width of the texture as the engine reports it; the per-level widths have their own
            // entry point that takes a level index.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Texture_GetWidth_private(Handle);
        }

        /// <summary>
        /// Height
        /// </summary>
        public int Height
        {
            // Height as the engine reports it, fetched on each read like Width.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Texture_GetHeight_private(Handle);
        }

        /// <summary>
        /// Size
        /// </summary>
        public int Size
        {
            // Byte count from the engine's whole-texture size query, which takes no level
            // argument, unlike the per-level size entry point.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Texture_GetSizeInBytes_private(Handle);
        }

        /// <summary>
        /// Format
        /// </summary>
        public PixelFormat Format
        {
            // Cast back from the engine's pixel-format enum, relying on the same numeric mapping
            // that Create uses in the other direction.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => (PixelFormat)Texture_GetPixelFormat_private(Handle);
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            // Write-only: there is no getter; the value reaches the engine through the protected
            // SetName_private wrapper, and SourceFileName reads the engine's name back.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => SetName_private(Handle, value);
        }

        /// <summary>
        /// SRGB: the texture's colours are sRGB encoded, and the shaders read them as linear.
        /// </summary>
        public bool SRGB
        {
            // Write-only; the flag crosses to the engine as a one-byte boolean, as the import's U1
            // marshaling declares.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => Texture_SetSRGB_private(Handle, value);
        }

        /// <summary>
        /// Mipmap: whether the texture keeps and samples its mipmap levels; off, only the base
        /// level remains.
        /// </summary>
        public bool Mipmap
        {
            // Write-only as well; HasMipmaps is the separate read side, queried from the engine.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => Texture_SetMipmap_private(Handle, value);
        }

        /// <summary>
        /// HasMipmaps
        /// </summary>
        public bool HasMipmaps
        {
            // Queried from the engine on each read and returned as a one-byte boolean.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Texture_GetHasMipmaps_private(Handle);
        }

        /// <summary>
        /// IsBound
        /// </summary>
        public bool IsBound
        {
            // Asked of the engine each time; the wrapper holds no bound state of its own.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Texture_GetIsBound_private(Handle);
        }

        /// <summary>
        /// Handle
        /// </summary>
        public IntPtr Handle
        {
            // Returns the same field as INativeReference.Self, so both report zero once
            // CloseHandle has run.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => self;

            // Lets a derived class replace the pointer without touching autoDestroy, whereas
            // InitSelf sets both at once.
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                self = value;
            }
        }

        /// <summary>
        /// Filter
        /// </summary>
        public TextureFilter Filter
        {
            // One TextureFilter value supplies both the magnification and the minification filter
            // arguments, together with its anisotropy.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => Texture_SetTextureFilter_private(Handle, value.GLTextureFilter, value.GLTextureFilter, value.Anisotropy);
        }

        /// <summary>
        /// WrapMode
        /// </summary>
        public TextureWrap WrapMode
        {
            // Cast straight to the engine's clamp enum, so TextureWrap values must match it
            // numerically.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => Texture_SetWrapMode_private(Handle, (glitch.video.E_TEXTURE_CLAMP)value);
        }

        /// <summary>
        /// Explicit implementation: reachable only through an INativeReference reference.
        /// </summary>
        [TemplateIgnore(true)]
        System.IntPtr INativeReference.Self
        {
            // Returns self directly rather than going through Handle, with the same result.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => self;
        }

        /// <summary>
        /// Raised with the number of frames that textures still take to load; renderers that
        /// draw from loaded textures (the IBL blend) redo their work for those frames.
        /// </summary>
        public static event System.Action<int> OnFramesToLoad;

        /// <summary>
        /// Disposing
        /// </summary>
        protected event System.Action Disposing
        {
            // Protected, so only this class and derived classes can subscribe; handlers accumulate
            // in disposingHandlers and run once from Dispose2.
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                disposingHandlers += value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                // Removing a handler that was never added leaves the list unchanged.
                disposingHandlers -= value;
            }
        }

        /// <summary>
        /// InitSelf
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(System.IntPtr _self, bool autoDestroy = true)
        {
            // Sets the pointer directly, bypassing the resource handle that InitHandle uses;
            // nativeTexture keeps whatever it held.
            self = _self;
            // Defaults to true, so a derived class calling InitSelf with one argument makes
            // CloseHandle destroy the engine object.
            this.autoDestroy = autoDestroy;
        }

        #region Dispose
        /// <summary>
        /// CloseHandle
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            // A zero self means there is nothing to close, so a second call does nothing.
            if (self != System.IntPtr.Zero)
            {
                if (this.autoDestroy)
                {
                    // Handlers are dropped before the native destroy, so the delegate no longer
                    // references its subscribers once the object is gone.
                    disposingHandlers = null;
                    Texture_Destruct(self);
                }
                // Cleared whether or not the engine object was destroyed, so Handle reads zero
                // from here on.
                self = System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// IDisposable.Dispose
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void System.IDisposable.Dispose()
        {
            // The flag guard makes repeated Dispose calls, through either Dispose method, do
            // nothing.
            if (!disposed)
            {
                // Always passes true here; with false, Dispose2 skips the handlers and only closes
                // the handle.
                Dispose2(disposing: true);

                // Asks the runtime to skip finalization for this object now that cleanup has run.
                System.GC.SuppressFinalize(this);
                // Set last, so a throw inside Dispose2 leaves disposed false and a later Dispose
                // tries again.
                disposed = true;
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            (this as System.IDisposable).Dispose();
        }

        /// <summary>
        /// Dispose
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            // Handlers run only on the true path and before CloseHandle, so they still see a live
            // Handle.
            if (disposing)
            {
                Texture_Disposing();
            }
            // Runs in both modes; an override of Dispose2 that omits the base call also skips
            // closing the handle.
            CloseHandle();
        }
        #endregion

        /// <summary>
        /// LoadGlitchSubTexture
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void LoadGlitchSubTexture_private(System.IntPtr texture, System.IntPtr subTexture, System.Int32 slice)
        {
            // Passes two engine pointers and a slice index straight through; nothing is checked
            // here, so a derived class may pass pointers other than this instance's.
            Texture_LoadGlitchSubTexture_private(texture, subTexture, slice);
        }

        /// <summary>
        /// SetDebugName
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetDebugName_private(System.IntPtr texture, System.String value)
        {
            // Sets the engine-side debug name, a separate entry point from the one the Name setter
            // uses.
            Texture_SetDebugName_private(texture, value);
        }

        /// <summary>
        /// SetName
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetName_private(System.IntPtr texture, System.String name)
        {
            // The Name setter calls this with Handle; derived classes may call it on any pointer.
            Texture_SetName_private(texture, name);
        }

        /// <summary>
        /// SetPixels
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetPixels_private(System.IntPtr texture, System.Int32 level, System.IntPtr data)
        {
            // data is an unmanaged pointer that the caller must keep valid for the call; no length
            // travels with it, so the buffer must match what the engine expects for that level.
            Texture_SetPixels_private(texture, level, data);
        }

        /// <summary>
        /// Texture_SetCubePixels_private
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetCubePixels_private(System.IntPtr texture, System.Int32 level, glitch.video.E_TEXTURE_CUBE_MAP_FACE face, System.IntPtr data)
        {
            // Cube-map form of SetPixels_private, with the face chosen by the engine's face enum
            // and the same unsized buffer.
            Texture_SetCubePixels_private(texture, level, face, data);
        }

        /// <summary>
        /// GetPixels
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void GetPixels_private(System.IntPtr texture, System.Int32 level, System.IntPtr data)
        {
            // Same pointer rules as SetPixels_private: the buffer carries no length and must stay
            // valid during the call.
            Texture_GetPixels_private(texture, level, data);
        }

        /// <summary>
        /// Texture_GetCubePixels_private
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void GetCubePixels_private(System.IntPtr texture, System.Int32 level, glitch.video.E_TEXTURE_CUBE_MAP_FACE face, System.IntPtr data)
        {
            // Cube-face form of GetPixels_private.
            Texture_GetCubePixels_private(texture, level, face, data);
        }

        /// <summary>
        /// GenerateMipMaps
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void GenerateMipMaps_private(System.IntPtr texture)
        {
            // GenerateMipMaps makes the same native call with Handle; this static form lets
            // derived classes target other pointers.
            Texture_GenerateMipMaps_private(texture);
        }

        /// <summary>
        /// Release
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void Release_private(System.IntPtr texture)
        {
            // Same native entry as ReleaseTextureHandle but without its zero check.
            Texture_Release_private(texture);
        }

        /// <summary>
        /// SetMagFilter
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetMagFilter_private(System.IntPtr texture, glitch.video.E_TEXTURE_FILTER_TYPE filterType)
        {
            // Sets only the magnification filter; SetTextureFilter_private sets both filters and
            // anisotropy in one call.
            Texture_SetMagFilter_private(texture, filterType);
        }

        /// <summary>
        /// SetMinFilter
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetMinFilter_private(System.IntPtr texture, glitch.video.E_TEXTURE_FILTER_TYPE filterType)
        {
            // Minification counterpart of SetMagFilter_private.
            Texture_SetMinFilter_private(texture, filterType);
        }

        /// <summary>
        /// SetAnisotropy
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetAnisotropy_private(System.IntPtr texture, System.Single value)
        {
            // Anisotropy for one texture; DefaultAnisotropy sets the engine-wide default instead.
            Texture_SetAnisotropy_private(texture, value);
        }

        /// <summary>
        /// SetTextureFilter
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetTextureFilter_private(System.IntPtr texture, glitch.video.E_TEXTURE_FILTER_TYPE magFilterType, glitch.video.E_TEXTURE_FILTER_TYPE minFilterType, System.Single anisotropy)
        {
            // The mag and min filters may differ here, unlike the public Filter setter, which
            // sends one value for both.
            Texture_SetTextureFilter_private(texture, magFilterType, minFilterType, anisotropy);
        }

        /// <summary>
        /// SetWrapMode
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetWrapMode_private(System.IntPtr texture, glitch.video.E_TEXTURE_CLAMP value)
        {
            // Takes the engine enum directly, skipping the TextureWrap cast that WrapMode
            // performs.
            Texture_SetWrapMode_private(texture, value);
        }

        /// <summary>
        /// Save_private
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void Save_private(System.IntPtr texture, System.String fileName)
        {
            // Same native call as Save, but on any pointer.
            Texture_Save_private(texture, fileName);
        }

        /// <summary>
        /// OnDataChanged
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OnDataChanged(System.String fileName)
        {
            // Static: tells the engine about a changed file by name alone, with no texture pointer
            // involved.
            Texture_OnDataChanged(fileName);
        }

        /// <summary>
        /// DefaultAnisotropy
        /// </summary>
        public static float DefaultAnisotropy
        {
            // Write-only engine-wide setting, not tied to any instance.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => Texture_SetDefaultAnisotropy(value);
        }

        /// <summary>
        /// Created on the first DataChanged subscription and null until then, so textures with no
        /// subscribers allocate nothing.
        /// </summary>
        private GameApplication.DataChangedHandOn dataChanged;

        /// <summary>
        /// Raised with the change when the application's data changes (a data file is edited), so
        /// that the texture's users load it again.
        /// </summary>
        public event Action<GameApplication.DataChangedEventArgs> DataChanged
        {
            // ??= creates the hand-on object only on the first add, then adds each subscriber to
            // it.
            add { (dataChanged ??= new GameApplication.DataChangedHandOn()).Add(value); }
            // Null-conditional: removing before any add does nothing.
            remove { dataChanged?.Remove(value); }
        }
    }
}
