/*
 * Wraps a native material, reached through the Handle pointer and the extern functions imported
 * from "__Internal", so managed code can read and set its shader parameters, render states,
 * techniques and technique modifiers. Parameters are looked up by name and cached as
 * IMaterialParameter objects bound to a native id; setting a value goes from that object to the
 * material's SetValue* methods, then to a protected static wrapper, then to the extern call.
 * Constructors either take a reference of their own on an existing native material (AddRef) or own
 * the reference of one just created, and must set Handle before InitModifiers runs. Dispose
 * releases that reference once, returns cached parameters to a shared pool for reuse by other
 * materials and runs the Disposing handlers. Presets such as BlendMode and Stencil expand into
 * several native state calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.IO;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Main class used to describe how a model or a mesh will be 
    /// rendered by the rendering pipeline, composed with textures, shader effects 
    /// /vertices, between others
    /// </summary>
    public partial class Material : System.IDisposable, INativeReference
    {
        /// <summary>
        /// Defines a shader constant parameter type
        /// </summary>
        public enum EShaderParameterType
        {
            /// <summary>
            /// Passed as its underlying int to Material_AddGlobalParameter_private, so the order of
            /// the members fixes the numbers the native side receives: Float is 0, Vector4 is 3,
            /// Color32 is 9. Inserting or reordering members changes those numbers.
            /// </summary>
            Float,
            Vector2,
            Vector3,
            Vector4,
            Matrix4,
            Texture2D,
            Texture3D,
            TextureCube,
            Color,
            Color32
        }

        /// <summary>
        /// What a float of a vertex holds, for the shader that reads it.
        /// </summary>
        public enum VertexFloatSemantic
        {
            Position,
            CustomData0,
            CustomData1
        }

        /// <summary>
        /// The data of the vertices drawn with the material, in the order it lies in a vertex.
        /// </summary>
        public VertexFloatSemantic[] VertexFloatSemantics { get; set; }

        /// <summary>
        /// Keyed by material file name and static, so it would be shared by every Material in the
        /// process.
        /// </summary>
        private static Dictionary<string, MetadataHandler> allMetadataPerFile = new Dictionary<string, MetadataHandler>();
        /// <summary>
        /// Builds a MetadataHandler from a file's metadata text; GetMetadata turns a null native
        /// string into "", which the handler treats as a file without metadata.
        /// </summary>
        private static Func<string, MetadataHandler> metadataHandlerGenerator = fileName =>
        {
            string metadata = GetMetadata(fileName);
            return new MetadataHandler(metadata);
        };
        private static bool cacheParameters = false;

        /// <summary>
        /// Null until Use is called. Use releases the handle it replaces before storing a new one,
        /// and disposing releases and clears it.
        /// </summary>
        private ResourceHandle? resourceHandle = null;
        /// <summary>
        /// Name-to-parameter cache filled on first read of Parameters and extended by GetParameter.
        /// Once a material that owned its reference, or had autoDestroy set, is disposed, this
        /// field is null.
        /// </summary>
        private Dictionary<string, IMaterialParameter> parameters = new Dictionary<string, IMaterialParameter>();

        /// <summary>
        /// The multicast delegate behind both events; null means nobody is subscribed, which is
        /// what DataChanged tests to decide when to hook or unhook the application event.
        /// </summary>
        private Action dataChangedHandlers = null;

        /// <summary>
        /// Plain add and remove on the backing delegate, with no hooking; DataChanged wraps it with
        /// the hook logic.
        /// </summary>
        private event Action dataChanged
        {
            add
            {
                dataChangedHandlers += value;
            }
            remove
            {
                dataChangedHandlers -= value;
            }
        }

		/// <summary>
		/// Fired if changes are done to the underlying material data, e.g. SetValue shader parameter
		/// </summary>
		public event Action DataChanged
        {
            // The first subscription hooks the application-wide DataChanged once, and removing the
            // last handler unhooks it, so every add must be paired with a remove.
            // Otherwise the application keeps this material reachable and keeps calling it.
            add
            {
                bool hook = dataChangedHandlers == null;
                dataChanged += value;
                // The field is tested again after the add because subscribing a null delegate
                // leaves it null; in that case the application event is not hooked.
                if (hook && dataChangedHandlers != null)
                    GameApplication.Instance.DataChanged += GameApplication_DataChanged;
            }
            remove
            {
                // Removing a handler that was never added leaves the field unchanged, so the
                // application event is unhooked only when the last real handler goes.
                bool hooked = dataChangedHandlers != null;
                dataChanged -= value;
                if (hooked && dataChangedHandlers == null)
                    GameApplication.Instance.DataChanged -= GameApplication_DataChanged;
            }
        }

        private static Dictionary<string, IMaterialParameter> globalParameters = new Dictionary<string, IMaterialParameter>();

        /// <summary>
        /// Removes a global material parameter. 
        /// Global parameters are registerd using the static method Material.AddGlobalParameter
        /// This works only for new created materials.
        /// </summary>
        /// <param name="name">The name of the global parameter</param>
        public static void RemoveGlobalParameter(string name)
        {
            // The native lookup answers -1 for a name it does not know; then nothing is removed
            // and no error is raised.
            int id = Material_GetGlobalParameterId_private(name);
            if (id != -1)
            {
                Material_RemoveGlobalParameter_private(id);
            }
        }

        /// <summary>
        /// The shader parameters of the material by name, as the engine lists them (a parameter's
        /// id is its place in that list).
        /// </summary>
        public IReadOnlyDictionary<string, IMaterialParameter> Parameters
        {
            get
            {
                // The list is read only while the cache is empty. A material with no parameters
                // therefore asks the native side for its count on every read. Ids run from 0 to
                // count-1; for a count of 3 the ids are 0, 1 and 2.
                if (parameters.Count == 0)
                {
                    int count = Material_GetParameterCount_private(Handle);
                    for (int id = 0; id < count; id++)
                        parameters[Marshal.PtrToStringAnsi(Material_GetParameterName_private(Handle, id))] = MaterialParameter.Create(this, id);
                }
                return parameters;
            }
        }

        /// <summary>
        /// The parameter of that name, as the engine knows it, or a parameter that ignores every
        /// value when the material has none of that name.
        /// </summary>
        public IMaterialParameter GetParameter(string name)
        {
            IMaterialParameter parameter;
            // Reading Parameters first fills the cache, so later lookups of listed names take no
            // native call.
            if (Parameters.TryGetValue(name, out parameter))
                return parameter;

            // Reached for a name the listing lacks. If the native lookup still knows the name, a
            // parameter is made and cached under that name.
            int id = Material_GetParameterId_private(Handle, name);
            if (id == -1)
                return MaterialParameter.NullParameter;
            return parameters[name] = MaterialParameter.Create(this, id);
        }

        /// <summary>
        /// True when the material takes the irradiance parameters that the irradiance manager
        /// sets.
        /// </summary>
        public bool UsesIrradianceManager
        {
            // Exact, case-sensitive key match against the cached listing; it triggers the listing
            // if it has not been read yet.
            get { return Parameters.ContainsKey("_IrradianceParameters"); }
        }

        /// <summary>
        /// The colour of the material's ChannelMask parameter; null when it has none.
        /// </summary>
        public Color? ChannelMask
        {
            get { return GetColorParameter("ChannelMask"); }
        }

        /// <summary>
        /// The colour of the material's RandomizedColor parameter; white when it has none.
        /// </summary>
        public Color RandomizedColor
        {
            get { return GetColorParameter("RandomizedColor") ?? Color.White; }
        }

        private Color? GetColorParameter(string name)
        {
            // Looks the id up natively and does not use the parameter cache, so it works before
            // Parameters has been read.
            int id = Material_GetParameterId_private(Handle, name);
            if (id == -1)
                return null;

            Color color = new Color();
            unsafe
            {
                // The native call writes through the pointer into the local. The local lives on
                // the stack, so taking its address needs no pinning.
                Material_GetValueColor_private(Handle, id, (IntPtr)(&color));
            }
            return color;
        }

        /// <summary>
        /// The number of uniforms the shaders of the current technique take.
        /// </summary>
        public int PixelShaderUniformCount
        {
            // Counts the parameters of the current technique as the native side reports it.
            // PassCount and HasCurrentTechniqueShaderCompiled use the effective technique instead.
            get { return Material_GetTechniqueParameterCount_private(Handle, Material_GetCurrentTechnique_private(Handle)); }
        }

        /// <summary>
        /// The technique a material is drawn with until another is chosen.
        /// </summary>
        public const string DefaultTechnique = "Default";

        /// <summary>
        /// The value of a parameter as the engine's material holds it, by the type the engine
        /// reports for it; null when the material has no such parameter.
        /// </summary>
        public object GetValue(string name)
        {
            // An unknown name returns null here, and so does a known parameter whose value type
            // has no case below, so a null result does not distinguish the two.
            int id = Material_GetParameterId_private(Handle, name);
            if (id == -1)
                return null;

            unsafe
            {
                switch (Material_GetValueType_private(Handle, id))
                {
                    case glitch.video.E_SHADER_PARAMETER_VALUE_TYPE.ESPVT_INT:
                        // Each case boxes the value. The struct cases let the native getter fill a
                        // stack local through its address before returning it.
                        return Material_GetValueInt_private(Handle, id);
                    case glitch.video.E_SHADER_PARAMETER_VALUE_TYPE.ESPVT_FLOAT:
                        return Material_GetValueFloat_private(Handle, id);
                    case glitch.video.E_SHADER_PARAMETER_VALUE_TYPE.ESPVT_VECTOR2:
                        Vector2 vector2;
                        Material_GetValueVector2_private(Handle, id, (IntPtr)(&vector2));
                        return vector2;
                    case glitch.video.E_SHADER_PARAMETER_VALUE_TYPE.ESPVT_VECTOR3:
                        Vector3 vector3;
                        Material_GetValueVector3_private(Handle, id, (IntPtr)(&vector3));
                        return vector3;
                    // A four-float value set through SetValueVector4 was written as a Matrix4 with
                    // the vector in M11 to M14 and zeros elsewhere, so for such a parameter this
                    // case yields that matrix.
                    case glitch.video.E_SHADER_PARAMETER_VALUE_TYPE.ESPVT_MATRIX4:
                        return Material_GetValueMatrix4_private(Handle, id);
                    case glitch.video.E_SHADER_PARAMETER_VALUE_TYPE.ESPVT_COLOR:
                        Color color;
                        Material_GetValueColor_private(Handle, id, (IntPtr)(&color));
                        return color;
                    case glitch.video.E_SHADER_PARAMETER_VALUE_TYPE.ESPVT_COLOR32:
                        Color32 color32;
                        Material_GetValueColor32_private(Handle, id, (IntPtr)(&color32));
                        return color32;
                    case glitch.video.E_SHADER_PARAMETER_VALUE_TYPE.ESPVT_TEXTURE:
                        // A new Texture wrapper is made on every call. A zero pointer means the
                        // slot holds no texture and gives null.
                        IntPtr texture = Material_GetValueTexture_private(Handle, id);
                        return texture == IntPtr.Zero ? null : new Texture(texture);
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Every SetParameter overload resolves the name through GetParameter on each call. An
        /// unknown name lands on the null parameter and is ignored, and nothing here checks that
        /// the value's kind matches the type the native side holds.
        /// </summary>
        public void SetParameter(string name, int value)
        {
            GetParameter(name).SetValue(value);
        }

        public void SetParameter(string name, float value)
        {
            GetParameter(name).SetValue(value);
        }

        public void SetParameter(string name, Vector2 value)
        {
            GetParameter(name).SetValue(value);
        }

        /// <summary>
        /// Goes through SetValueVector4, which sends the vector to the native side as the first row
        /// of a matrix-sized buffer.
        /// </summary>
        public void SetParameter(string name, Vector4 value)
        {
            GetParameter(name).SetValue(value);
        }

        public void SetParameter(string name, Matrix4 value)
        {
            GetParameter(name).SetValue(value);
        }

        public void SetParameter(string name, Vector3 value)
        {
            GetParameter(name).SetValue(value);
        }

        /// <summary>
        /// A null texture is sent as a zero pointer, which SetValueTexture passes on unchanged.
        /// </summary>
        public void SetParameter(string name, Texture value)
        {
            GetParameter(name).SetValue(value);
        }

        /// <summary>
        /// The array must not be null, since SetValueFloatArray reads its Length. It is pinned only
        /// for the duration of the native call.
        /// </summary>
        public void SetParameter(string name, float[] value)
        {
            GetParameter(name).SetValue(value);
        }

        /// <summary>
        /// Sets the texture parameter, sampled through the sampler of that name (null: the
        /// parameter's own) at the shader precision given ("lowp", "mediump", "highp"); the
        /// engine keeps both for the parameter.
        /// </summary>
        public void SetParameter(string name, Texture value, string sampler, string precision)
        {
            // The value is set first, then the name is looked up natively a second time to attach
            // the sampler and precision to that id.
            SetParameter(name, value);
            Material_SetParameterSampling_private(Handle, Material_GetParameterId_private(Handle, name), sampler, precision);
        }

        /// <summary>
        /// Sets element index of an array parameter; element 0 of a single value is the value
        /// itself. The elements before it keep their values.
        /// </summary>
        public void SetParameter(string name, float value, int index)
        {
            // Index 0 skips the array path. For index 2, WithElement reads the first three floats,
            // replaces the third and writes all three back as a float array.
            if (index == 0)
                SetParameter(name, value);
            else
                SetParameter(name, WithElement(name, new[] { value }, index));
        }

        public void SetParameter(string name, Vector3 value, int index)
        {
            // Each element takes three floats here. For index 2 the array holds (2+1)*3 = 9
            // floats, the current values are read into it and the vector goes into slots 6, 7 and
            // 8.
            if (index == 0)
                SetParameter(name, value);
            else
                SetParameter(name, WithElement(name, new[] { value.X, value.Y, value.Z }, index));
        }

        /// <summary>
        /// The parameter's floats up to element index, with that element replaced.
        /// </summary>
        private float[] WithElement(string name, float[] element, int index)
        {
            // Sized to end at the requested element, so elements after it are not part of the
            // written array. The buffer starts as zeros.
            float[] values = new float[(index + 1) * element.Length];
            int id = Material_GetParameterId_private(Handle, name);
            // If the name is unknown, the buffer stays zeros. The SetParameter that follows then
            // reaches the null parameter and writes nothing.
            if (id != -1)
                Material_GetValueFloatArray_private(Handle, id, values, values.Length);
            // Overwrites only the element's own slots, starting at index times the element length;
            // earlier slots keep what the native read put there.
            Array.Copy(element, 0, values, index * element.Length, element.Length);
            return values;
        }

        /// <summary>
        /// Sets a float-array parameter (SetParameter's float[] form).
        /// </summary>
        public void SetFloatArray(string name, float[] value)
        {
            SetParameter(name, value);
        }

        /// <summary>
        /// Sets a four-float parameter (SetParameter's Vector4 form).
        /// </summary>
        public void SetFloat4(string name, Vector4 value)
        {
            SetParameter(name, value);
        }

        /// <summary>
        /// Sets a three-float parameter (SetParameter's Vector3 form).
        /// </summary>
        public void SetFloat3(string name, Vector3 value)
        {
            SetParameter(name, value);
        }

        /// <summary>
        /// Sets a two-float parameter (SetParameter's Vector2 form).
        /// </summary>
        public void SetFloat2(string name, Vector2 value)
        {
            SetParameter(name, value);
        }

        /// <summary>
        /// Sets a 4x4 matrix parameter (SetParameter's Matrix4 form).
        /// </summary>
        public void SetMatrix4(string name, Matrix4 value)
        {
            SetParameter(name, value);
        }

        /// <summary>
        /// Sets a 2D texture parameter (SetParameter's Texture form).
        /// </summary>
        public void SetTexture2D(string name, Texture value)
        {
            SetParameter(name, value);
        }

        /// <summary>
        /// Sets a cube texture parameter (SetParameter's Texture form).
        /// </summary>
        public void SetTextureCube(string name, Texture value)
        {
            // Uses the same texture setter as SetTexture2D; nothing here checks that the texture
            // is a cube map.
            SetParameter(name, value);
        }

        /// <summary>
        /// Sets a float parameter (SetParameter's float form).
        /// </summary>
        public void SetFloat(string name, float value)
        {
            SetParameter(name, value);
        }

        /// <summary>
        /// Sets an int parameter (SetParameter's int form).
        /// </summary>
        public void SetInt(string name, int value)
        {
            SetParameter(name, value);
        }

        /// <summary>
        /// Name of the material.
        /// </summary>
        public string Name
        {
            // PtrToStringAnsi gives null for a zero pointer and otherwise copies the text. The
            // setter goes through SetName_private, which marshals the name as an ANSI string.
            get { return Marshal.PtrToStringAnsi(Material_GetName_private(Handle)); }
            set { SetName_private(Handle, value); }
            #region gaia-mono-properties

            #endregion gaia-mono-properties
        }

        /// <summary>
        /// [READ ONLY] File name from where the material was load, 
        /// must be a valid material xml definition file.
        /// </summary>
        public string FileName
        {
            // Null when the native side returns no file name; BaseMaterialFile turns that into "".
            get { return Marshal.PtrToStringAnsi(Material_GetFileName_private(Handle)); }
            #region gaia-mono-properties-file-names

            #endregion gaia-mono-properties-file-names
        }

        /// <summary>
        /// The irradiance of an image-based light as the material shades with it (its first
        /// spherical harmonics, scaled).
        /// </summary>
        public Vector4 ShVector
        {
            // These reflection and image-light setters are write-only. Each one resolves its
            // parameter by name on every set and does nothing when the material lacks that name.
            set { SetParameter("ShVector", value); }
        }

        public Texture ReflectionCubeMap
        {
            set { SetParameter("ReflectionCubeMap", value); }
        }

        public float ReflectionCubeMapMipmapCount
        {
            set { SetParameter("ReflectionCubeMapMipmapCount", value); }
        }

        /// <summary>
        /// Reflections are projected on a proxy box (WorldToProxyBox, ProxyBoxMin/Max) instead of
        /// coming from infinitely far.
        /// </summary>
        public bool EnableBoxProjection
        {
            // The shader receives the flag as an int parameter: true becomes 1, false becomes 0.
            set { SetParameter("EnableBoxProjection", value ? 1 : 0); }
        }

        public Matrix4 WorldToProxyBox
        {
            set { SetParameter("WorldToProxyBox", value); }
        }

        public Vector4 ProxyBoxMax
        {
            set { SetParameter("ProxyBoxMax", value); }
        }

        public Vector4 ProxyBoxMin
        {
            set { SetParameter("ProxyBoxMin", value); }
        }

        /// <summary>
        /// The material file this material was loaded from, as named to the loader ("file#material").
        /// </summary>
        public string BaseMaterialFile
        {
            get { return FileName ?? ""; }
        }

        /// <summary>
        /// The file part of the material's file name, without the material named in it after '#'.
        /// </summary>
        public string BaseFile
        {
            // For "a.mat#Stone" this yields "a.mat"; a name without '#' comes back whole, and a
            // null FileName yields "".
            get { return BaseMaterialFile.Split('#')[0]; }
        }

        /// <summary>
        /// Shader names per material file, with 100 passed to the cache. The factory returns null
        /// when the native side gives no list, and ShaderNames turns that null into an empty
        /// sequence.
        /// </summary>
        private static Ixtarex.Util.Cache<string, string[]> shaderNamesPerFile = new Ixtarex.Util.Cache<string, string[]>(100, file => 
        {
            IntPtr handle = Material_GetMaterialShaders_private(file);
            if (handle == IntPtr.Zero)
                return null;

            return Util.MarshalToCSharp.IntPtrToCSharpStringArray(handle);
        });
        /// <summary>
        /// Retrieves all shader names used by this material as defined in the library.
        /// Those can just be "generic" shader names. User has to resolve them using the active shader library
        /// </summary>
        public IEnumerable<string> ShaderNames
        {
            get
            {
                // Keyed by FileName, so materials loaded from the same file are served the same
                // cached array.
                string[] names = shaderNamesPerFile[FileName];
                if (names == null)
                    return Enumerable.Empty<string>();

                return names;
            }
        }

        /// <summary>
        /// Filled lazily by UserData and cleared at the end of disposal.
        /// </summary>
        protected MaterialUserData userData;

        private IntPtr userDataHandle;

        /// <summary>
        /// Enable/disable a technique modifier by name.
        /// Note that no modifier is enabled by default.
        /// </summary>
        /// <param name="name">The name of the modifier</param>
        /// <param name="enabled">Enabled or not</param>
        public void SetTechniqueModifierEnabled(string name, bool enabled)
        {
            // Looks the modifier id up by name on every call and passes whatever the lookup
            // returns straight to the setter.
            Material_SetTechniqueModifierEnabled_private(Handle, Material_GetTechniqueModifierId_private(Handle, name), enabled);
        }
        /// <summary>
        /// True while this wrapper owns a native reference that it must give back with
        /// Material_Release. It is cleared right after that release so the release happens once.
        /// </summary>
        private bool autoRelease = false;

        private string[] fileNames = null;

		/// <summary>
		/// Null until InitModifiers runs; while null, TechniqueModifiers serves the shared empty
		/// dictionary.
		/// </summary>
		private Dictionary<string, TechniqueModifier> techniqueModifiers = null;

        /// <summary>
        /// Needs Handle to be set already. The constructors and the ShaderFilename setter call it
        /// after assigning Handle.
        /// </summary>
        private void InitModifiers()
        {
            int count = Material_GetTechniqueModifierCount_private(Handle);

            // Replaces any previous dictionary outright. TechniqueModifier objects handed out
            // earlier stay bound to the handle they were made with.
            techniqueModifiers = new Dictionary<string, TechniqueModifier>(count);
            for (int i = 0; i < count; i++)
            {
				string modifierName = Marshal.PtrToStringAnsi(Material_GetTechniqueModifierName_private(Handle, i));
				
				// When two indices report the same name, only the first one gets a
				// TechniqueModifier.
				if (!techniqueModifiers.ContainsKey(modifierName))
				{
					techniqueModifiers.Add(modifierName, new TechniqueModifier(this, modifierName));
				}
            }

            // Runs with id -1 and false after the dictionary is built, on every initialisation,
            // including each reload through ShaderFilename.
            SetTechniqueModifierEnabled_private(Handle, -1, false);
        }

        /// <summary>
        /// One empty instance shared by every material that has no modifier dictionary.
        /// </summary>
        private static readonly Dictionary<string, TechniqueModifier> emptyModifiers = new Dictionary<string, TechniqueModifier>();

        /// <summary>
        /// Get all available technique modifiers from this material.
        /// </summary>
        public IReadOnlyDictionary<string, TechniqueModifier> TechniqueModifiers
        {
            get
            {
                if (techniqueModifiers == null)
                    return emptyModifiers;

                return techniqueModifiers;
            }
        }
        /// <summary>
        /// Captures the material's handle and the modifier's id when constructed. It keeps
        /// addressing that native material even if the Material later loads another one through
        /// ShaderFilename.
        /// </summary>
        public class TechniqueModifier
        {
            string name;

            IntPtr materialHandle;
            public string Name
            {
                get { return name; }
                private set { name = value; }
            }
            int modifierId;
            /// <summary>
            /// Write-only. Each set goes straight to the native material with the stored handle and
            /// id.
            /// </summary>
            public bool Enabled { set { Material_SetTechniqueModifierEnabled_private(materialHandle, modifierId, value); } }
            internal TechniqueModifier(Material material, string name)
            {
                this.materialHandle = material.Handle;
                this.Name = name;
                this.modifierId = Material_GetTechniqueModifierId_private(material.Handle, name);
            }

            /// <summary>
            /// Lets go of the material it modifies, before that material is released; it sets
            /// nothing afterwards.
            /// </summary>
            public void ReleaseAll()
            {
                materialHandle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// A native pointer kept apart from Handle. InitSelf sets it, INativeReference.Self exposes
        /// it, and CloseHandle destroys it when autoDestroy is set.
        /// </summary>
        [Templates.TemplateIgnore(true)]
        IntPtr self = IntPtr.Zero;

        /// <summary>
        /// Handlers invoked once during disposal, when disposal comes through Dispose; the field is
        /// cleared afterwards.
        /// </summary>
        private Action disposing = null;

        /// <summary>
        /// Called when this material is about to dispose.
        /// </summary>
        protected event Action Disposing
        {
            add
            {
                disposing += value;
            }
            remove
            {
                disposing -= value;
            }
        }

        /// <summary>
        /// Set only through InitSelf; it decides whether CloseHandle destroys self and whether
        /// disposal returns the cached parameters.
        /// </summary>
        private bool autoDestroy = false;

        /// <summary>
        /// Makes a second dispose do nothing.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// The runtime resolves "__Internal" within the running executable itself rather than a
        /// separate library. Every import here uses the Cdecl convention.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_Destruct(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr Material_GetName_private(IntPtr material);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetName_private(IntPtr material, [MarshalAs(UnmanagedType.LPStr)] string name);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr Material_GetFileName_private(IntPtr material);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint Material_GetRendererUniqueID_private(IntPtr material);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetValueInt_private(IntPtr material, int id, int value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetValueFloat_private(IntPtr material, int id, float value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetValueVector2_private(IntPtr material, int id, IntPtr value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetValueVector3_private(IntPtr material, int id, IntPtr value);

        /// <summary>
        /// Passes the matrix by value, unlike Material_SetValueMatrix4_private0 below, which takes
        /// a pointer to a matrix-sized buffer.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetValueMatrix4_private(IntPtr material, int id, Matrix4 value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetValueColor_private(IntPtr material, int id, IntPtr value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetValueColor32_private(IntPtr material, int id, IntPtr value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetValueFloatArray_private(IntPtr material, int id, IntPtr value, int count);

        /// <summary>
        /// Used both for real matrices given by pointer and by SetValueVector4_private, which packs
        /// a vector into the first row of a matrix buffer.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetValueMatrix4_private0(IntPtr material, int id, IntPtr value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetValueMatrix4Array_private(IntPtr material, int id, IntPtr value, int count);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Material_GetValueInt_private(IntPtr material, int id);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern float Material_GetValueFloat_private(IntPtr material, int id);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_GetValueVector2_private(IntPtr material, int id, IntPtr ret);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_GetValueVector3_private(IntPtr material, int id, IntPtr ret);

        /// <summary>
        /// A float array is blittable, so the marshaller pins it and the native side writes
        /// straight into the managed array. count is the number of floats the array can take.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_GetValueFloatArray_private(IntPtr material, int id, float[] ret, int count);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern Matrix4 Material_GetValueMatrix4_private(IntPtr material, int id);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_GetValueColor_private(IntPtr material, int id, IntPtr ret);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_GetValueColor32_private(IntPtr material, int id, IntPtr ret);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetValueTexture_private(IntPtr material, int id, IntPtr texture);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr Material_GetValueTexture_private(IntPtr material, int id);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_AddRef(IntPtr material);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_Release(IntPtr material);

        /// <summary>
        /// Returns the native value-type enum that GetValue and MaterialParameter.Create switch on.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern glitch.video.E_SHADER_PARAMETER_VALUE_TYPE Material_GetValueType_private(IntPtr material, int id);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Material_GetParameterCount_private(IntPtr material);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr Material_GetParameterName_private(IntPtr material, int id);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Material_GetTechniqueParameterCount_private(IntPtr material, int technique);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Material_GetTechniqueParameter_private(IntPtr material, int technique, int index);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Material_GetTechniqueCount_private(IntPtr material);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Material_GetTechniqueId_private(IntPtr material, [MarshalAs(UnmanagedType.LPStr)] string name);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr Material_GetTechniqueName_private(IntPtr material, int id);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr Material_GetEffectiveTechniqueName_private(IntPtr material, int id);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetCurrentTechnique_private(IntPtr material, int id);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Material_GetCurrentTechnique_private(IntPtr material);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Material_GetEffectiveTechnique_private(IntPtr material);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Material_GetTechniqueModifierCount_private(IntPtr material);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Material_GetTechniqueModifierId_private(IntPtr material, [MarshalAs(UnmanagedType.LPStr)] string name);

        /// <summary>
        /// bool is marshalled as a single byte, matching a one-byte native bool.
        /// Material_SetSRGB_private below uses U1, which has the same size.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetTechniqueModifierEnabled_private(IntPtr material, int id, [MarshalAs(UnmanagedType.I1)] bool enabled);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool Material_GetTechniqueModifierEnabled_private(IntPtr material, int id);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr Material_GetTechniqueModifierName_private(IntPtr material, int id);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool Material_HasTechniqueShaderCompiled_private(IntPtr material, int id);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Material_GetPassCount_private(IntPtr material, int id);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetSRGB_private(IntPtr material, [MarshalAs(UnmanagedType.U1)] bool sRGB);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Material_GetParameterId_private(IntPtr material, [MarshalAs(UnmanagedType.LPStr)] string name);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetParameterSampling_private(IntPtr material, int id, [MarshalAs(UnmanagedType.LPStr)] string sampler, [MarshalAs(UnmanagedType.LPStr)] string precision);

        /// <summary>
        /// With no MarshalAs and no CharSet, the name is marshalled with the default ANSI string
        /// marshalling.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Material_GetGlobalParameterId_private(string name);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_RemoveGlobalParameter_private(int id);

        /// <summary>
        /// The enum travels as its int value, so the numbering of EShaderParameterType matters
        /// here.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Material_AddGlobalParameter_private(string name, EShaderParameterType type);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr Material_CreateDefaultMaterial_private(glitch.video.E_MATERIAL_TYPE materialType);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr Material_CreateMaterialFromFile_private([MarshalAs(UnmanagedType.LPStr)] string fileName);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr Material_CreateMaterialClone_private(IntPtr material);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr Material_GetMaterialShaders_private([MarshalAs(UnmanagedType.LPStr)] string fileName);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr Material_GetMetadata_private([MarshalAs(UnmanagedType.LPStr)] string fileName);

        /// <summary>
        /// The metadata (JSON) of a material file, or an empty string when it has none.
        /// </summary>
        private static string GetMetadata(string fileName)
        {
            return Marshal.PtrToStringAnsi(Material_GetMetadata_private(fileName)) ?? "";
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool Material_GetBlendEnabled_private(IntPtr material);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetBlendEnabled_private(IntPtr material, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern Blend Material_GetSourceBlend_private(IntPtr material);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetSourceBlend_private(IntPtr material, Blend value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern Blend Material_GetDestBlend_private(IntPtr material);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetDestBlend_private(IntPtr material, Blend value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern BlendFunction Material_GetBlendFunction_private(IntPtr material);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetBlendFunction_private(IntPtr material, BlendFunction value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern CullMode Material_GetCullMode_private(IntPtr material);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetCullMode_private(IntPtr material, CullMode value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool Material_GetDepthTestEnabled_private(IntPtr material);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetDepthTestEnabled_private(IntPtr material, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool Material_GetDepthWriteEnabled_private(IntPtr material);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetDepthWriteEnabled_private(IntPtr material, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern CompareFunction Material_GetDepthFunction_private(IntPtr material);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetDepthFunction_private(IntPtr material, CompareFunction value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern PolygonMode Material_GetPolygonMode_private(IntPtr material);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetPolygonMode_private(IntPtr material, PolygonMode value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern float Material_GetDepthOffset_private(IntPtr material);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetDepthOffset_private(IntPtr material, float value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern float Material_GetPointSize_private(IntPtr material);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetPointSize_private(IntPtr material, float value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool Material_GetStencilTestEnabled_private(IntPtr material);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetStencilTestEnabled_private(IntPtr material, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetStencilFunc_private(IntPtr material, CompareFunction value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern CompareFunction Material_GetStencilFunc_private(IntPtr material);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetStencilFuncRef_private(IntPtr material, int value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Material_GetStencilFuncRef_private(IntPtr material);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetStencilFuncMask_private(IntPtr material, int value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Material_GetStencilFuncMask_private(IntPtr material);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetStencilOpFail_private(IntPtr material, StencilOperation value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern StencilOperation Material_GetStencilOpFail_private(IntPtr material);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetStencilOpZFail_private(IntPtr material, StencilOperation value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern StencilOperation Material_GetStencilOpZFail_private(IntPtr material);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetStencilOpZPass_private(IntPtr material, StencilOperation value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern StencilOperation Material_GetStencilOpZPass_private(IntPtr material);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_SetStencilMask_private(IntPtr material, int value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Material_GetStencilMask_private(IntPtr material);

        /// <summary>
        /// Copies native state from otherMaterial into material. Managed caches on either wrapper
        /// are not touched.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Material_CopyFrom_private(IntPtr material, IntPtr otherMaterial);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint Material_GetRendererHashCode(IntPtr material);

        /// <summary>
        /// Handed to MaterialUserData.GetWithInit as its comparison of two native materials.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Material_Compare(IntPtr left, IntPtr right);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr Material_GetUserData(IntPtr material);

        /// <summary>
        /// Shares the other wrapper's native material and adds a reference of its own, so each
        /// wrapper can release its reference independently. Caches are not shared: this wrapper
        /// builds its own. Because the native material is shared, the modifier call at the end of
        /// InitModifiers also acts on the material seen through the other wrapper.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Material(Material material)
        {
            Handle = material.Handle;
            autoRelease = true;
            Material_AddRef(material.Handle);
            InitModifiers();
        }

        /// <summary>
        /// Writes all nineteen states from the struct, including the private blend and stencil
        /// ones, each as a separate native call in the order listed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetMaterialStates_protected(MaterialStates states)
        {
            BlendEnabled = states.blendEnabled;
            SourceBlend = states.sourceBlend;
            DestBlend = states.destBlend;
            BlendFunction = states.blendFunction;
            CullMode = states.cullMode;
            DepthTestEnabled = states.depthTestEnabled;
            DepthWriteEnabled = states.depthWriteEnabled;
            DepthFunction = states.depthFunction;
            PolygonMode = states.polygonMode;
            DepthOffset = states.depthOffset;
            PointSize = states.pointSize;
            StencilTestEnabled = states.stencilEnabled;
            StencilFunc = states.stencilFunc;
            StencilFuncRef = states.stencilFuncRef;
            StencilFuncMask = states.stencilFuncMask;
            StencilOpFail = states.stencilOpFail;
            StencilOpZFail = states.stencilOpZFail;
            StencilOpZPass = states.stencilOpZPass;
            StencilMask = states.stencilMask;
        }

        // Blend

        private bool BlendEnabled
        {
            set { Material_SetBlendEnabled_private(Handle, value); }
        }

        private Blend SourceBlend
        {
            set { Material_SetSourceBlend_private(Handle, value); }
        }

        private Blend DestBlend
        {
            set { Material_SetDestBlend_private(Handle, value); }
        }

        private BlendFunction BlendFunction
        {
            set { Material_SetBlendFunction_private(Handle, value); }
        }

        /// <summary>
        /// Public write-only states; each set goes straight to the native material.
        /// </summary>
        public CullMode CullMode
        {
            set { Material_SetCullMode_private(Handle, value); }
        }

        public bool DepthTestEnabled
        {
            set { Material_SetDepthTestEnabled_private(Handle, value); }
        }

        public bool DepthWriteEnabled
        {
            set { Material_SetDepthWriteEnabled_private(Handle, value); }
        }

        public CompareFunction DepthFunction
        {
            set { Material_SetDepthFunction_private(Handle, value); }
        }

        public PolygonMode PolygonMode
        {
            set { Material_SetPolygonMode_private(Handle, value); }
        }

        public float DepthOffset
        {
            set { Material_SetDepthOffset_private(Handle, value); }
        }

        public float PointSize
        {
            set { Material_SetPointSize_private(Handle, value); }
        }

        private bool StencilTestEnabled
        {
            set { Material_SetStencilTestEnabled_private(Handle, value); }
        }

        private CompareFunction StencilFunc
        {
            set { Material_SetStencilFunc_private(Handle, value); }
        }

        private int StencilFuncRef
        {
            set { Material_SetStencilFuncRef_private(Handle, value); }
        }

        private int StencilFuncMask
        {
            set { Material_SetStencilFuncMask_private(Handle, value); }
        }

        private StencilOperation StencilOpFail
        {
            set { Material_SetStencilOpFail_private(Handle, value); }
        }

        private StencilOperation StencilOpZFail
        {
            set { Material_SetStencilOpZFail_private(Handle, value); }
        }

        private StencilOperation StencilOpZPass
        {
            set { Material_SetStencilOpZPass_private(Handle, value); }
        }

        private int StencilMask
        {
            set { Material_SetStencilMask_private(Handle, value); }
        }

        public BlendMode BlendMode
        {
            set
            {
                // A value with no case leaves every blend state as it was.
                switch (value)
                {
                    // Only turns blending off; the factors and function stay as they were, so
                    // switching back later relies on the case that is chosen resetting them.
                    case BlendMode.OPAQUE:
                        BlendEnabled = false;
                        break;
                    // Result = src + dst * (1 - srcAlpha). For example, with srcAlpha
                    // 0.25 a pixel ends up as src + 0.75 * dst.
                    case BlendMode.NORMAL:
                        BlendEnabled = true;
                        BlendFunction = BlendFunction.BF_ADD;
                        SourceBlend = Blend.One;
                        DestBlend = Blend.InverseSrcAlpha;
                        break;
                    // Result = src + dst, so a source of 0.3 over a destination of 0.5 gives 0.8
                    // per channel before the target clamps it.
                    case BlendMode.ADDITIVE:
                        BlendEnabled = true;
                        BlendFunction = BlendFunction.BF_ADD;
                        SourceBlend = Blend.One;
                        DestBlend = Blend.One;
                        break;
					// Result = src * srcAlpha + dst * (1 - srcAlpha): with srcAlpha 0.25, a pixel
					// ends up as 0.25 * src + 0.75 * dst.
					case BlendMode.NORMAL_NON_PRE_MULT_ALPHA:
						BlendEnabled = true;
						BlendFunction = BlendFunction.BF_ADD;
						SourceBlend = Blend.SrcAlpha;
						DestBlend = Blend.InverseSrcAlpha;
						break;
					// Result = src * srcAlpha + dst: with srcAlpha 0.5, a source of 0.4 adds 0.2
					// to the destination.
					case BlendMode.ADDITIVE_NON_PRE_MULT_ALPHA:
						BlendEnabled = true;
						BlendFunction = BlendFunction.BF_ADD;
						SourceBlend = Blend.SrcAlpha;
						DestBlend = Blend.One;
						break;
				}
            }
        }

        public StencilMode Stencil
        {
            set
            {
                // A value with no case leaves every stencil state unchanged.
                switch (value)
                {
                    // Turns the test off and puts every stencil state back to a fixed baseline:
                    // compare Always, reference 1, compare mask 255, write mask 1 and Keep for all
                    // three operations.
                    case StencilMode.DISABLED:
                        StencilTestEnabled = false;
                        StencilFunc = CompareFunction.Always;
                        StencilMask = 1;
                        StencilFuncMask = 255;
                        StencilFuncRef = 1;
                        StencilOpFail = StencilOperation.Keep;
                        StencilOpZPass = StencilOperation.Keep;
                        StencilOpZFail = StencilOperation.Keep;
                        break;
                    // Only turns the test off; unlike DISABLED it keeps whatever function, masks
                    // and operations were set before.
                    case StencilMode.NORMAL:
                        StencilTestEnabled = false;
                        break;
                    // The compare always passes, and wherever the depth test also passes the
                    // reference value 1 is written into all eight stencil bits.
                    case StencilMode.WRITE_ALWAYS:
                        StencilTestEnabled = true;
                        StencilFunc = CompareFunction.Always;
                        StencilMask = 255;
                        StencilFuncMask = 255;
                        StencilFuncRef = 1;
                        StencilOpFail = StencilOperation.Keep;
                        StencilOpZPass = StencilOperation.Replace;
                        StencilOpZFail = StencilOperation.Keep;
                        break;
                    // Same as WRITE_ALWAYS, except that 1 is written where the depth test fails
                    // and the stencil is kept where it passes.
                    case StencilMode.WRITE_FAIL_DEPTH:
                        StencilTestEnabled = true;
                        StencilFunc = CompareFunction.Always;
                        StencilMask = 255;
                        StencilFuncMask = 255;
                        StencilFuncRef = 1;
                        StencilOpFail = StencilOperation.Keep;
                        StencilOpZPass = StencilOperation.Keep;
                        StencilOpZFail = StencilOperation.Replace;
                        break;
                }
            }
        }

        /// <summary>
        /// Asked from the native side on every read; nothing is cached here.
        /// </summary>
        public uint RendererHashCode
        {
            #region gaia-mono-derived-properties

            #endregion gaia-mono-derived-properties
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Material_GetRendererHashCode(Handle); }
        }

        /// <summary>
        /// Wraps a material that the engine holds (a mesh's), taking a reference of its own.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Material(IntPtr glitchMaterial) : this(glitchMaterial, true)
        {
            // The constructor it chains to sets autoRelease, so this reference is the one Dispose
            // releases; the holder's own reference is left alone.
            Material_AddRef(glitchMaterial);
            InitModifiers();
        }

        /// <summary>
        /// True while the material has its native object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsCreated()
        {
            // Handle is zero after the parameterless constructor, or after a failed load through
            // the file constructor or the ShaderFilename setter. Dispose does not clear Handle, so
            // this stays true after disposal.
            return Handle != IntPtr.Zero;
        }

        /// <summary>
        /// A material of its own for one user: a clone that keeps the parameter values set on this
        /// one, or a new material from the same file with the file's values.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Material Instantiate(bool keepOriginalParameters)
        {
            // Unlike Load, a zero pointer from the create call is not turned into null here; the
            // result is then a Material whose Handle is zero.
            return FromNewNative(keepOriginalParameters ? Material_CreateMaterialClone_private(Handle) : Material_CreateMaterialFromFile_private(FileName));
        }

        /// <summary>
        /// A material of its own for one object drawn from the model, in place of the model's: a
        /// clone that keeps the parameter values set on this one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Material Clone(RenderableData model)
        {
            // Produces the same result as Instantiate(true).
            return Instantiate(true);
        }

        /// <summary>
        /// Loads a material file ("file#material") through the engine; null when the engine has
        /// no such material.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Material Load(string fileName)
        {
            IntPtr glitchMaterial = Material_CreateMaterialFromFile_private(fileName);
            if (glitchMaterial == IntPtr.Zero)
                return null;

            // The new native material's reference passes to the wrapper without another AddRef,
            // and Dispose gives it back.
            return FromNewNative(glitchMaterial);
        }

        /// <summary>
        /// Loads a material file through the engine to be drawn with the given techniques: the
        /// first of them becomes its current technique (a name the material lacks is ignored).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Material(string fileName, string[] techniques) : this(Material_CreateMaterialFromFile_private(fileName), true)
        {
            // Runs even when the load failed and Handle is zero. techniques must not be null, and
            // only its first entry is applied.
            InitModifiers();
            if (techniques.Length > 0)
                CurrentTechnique = techniques[0];
        }

        /// <summary>
        /// Whether the material has a technique of that name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasTech(string name)
        {
            // Case-sensitive ordinal comparison. Each step of the loop makes one native call for a
            // name, and the loop stops at the first match.
            foreach (string technique in Techniques)
                if (technique == name)
                    return true;
            return false;
        }

        /// <summary>
        /// An empty material: it has no native material until ShaderFilename loads one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Material()
        {
        }

        /// <summary>
        /// The effect file the material is drawn with. Set, the material is loaded from that file,
        /// in place of the one it held, whose reference is dropped.
        /// </summary>
        public string ShaderFilename
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return FileName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Gives back the previous native material only when this wrapper owned a reference
                // to it.
                if (autoRelease)
                    Material_Release(Handle);
                Handle = Material_CreateMaterialFromFile_private(value);
                // Ownership is taken only if the load produced a material, so a failed load leaves
                // nothing to release later.
                autoRelease = Handle != IntPtr.Zero;
                // The parameter cache is not cleared: parameters cached from the previous material
                // stay cached with their old ids, and their IsValid turns false because Handle has
                // changed.
                InitModifiers();
            }
        }

        /// <summary>
        /// The render states of the material, set one by one.
        /// </summary>
        public MaterialRenderStates RenderStates
        {
            // A fresh wrapper on every read; it holds only the material, so making one costs
            // little.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new MaterialRenderStates(this); }
        }

        /// <summary>
        /// The render states of a material, each written straight to it.
        /// </summary>
        public class MaterialRenderStates
        {
            readonly Material material;

            internal MaterialRenderStates(Material material)
            {
                this.material = material;
            }

            /// <summary>
            /// Whether the faces turned away are culled; false draws both sides.
            /// </summary>
            public bool CullFaceEnable
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set { material.CullMode = value ? CullMode.Back : CullMode.None; }
            }
        }

        /// <summary>
        /// The shadows the material takes part in (casting and receiving); None for neither.
        /// </summary>
        public ShadowTypeMask ShadowType { get; set; }

        /// <summary>
        /// What the material reflects; None for nothing.
        /// </summary>
        public ReflectionType ReflectionType { get; set; }

        /// <summary>
        /// Marks the material as in use by user: it is counted among the allocated resources
        /// (ResourceHandle.AllocatedHandles), described by its file and its user, until it is
        /// disposed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Use(object user)
        {
            // The handle being replaced is released first, so repeated calls leave one registered
            // resource per material.
            if (resourceHandle != null)
                resourceHandle.Value.Release();
            ResourceHandle handle = new ResourceHandle();
            // For file "a.mat#Stone" and a user whose ToString gives "Player", the description is
            // "a.mat#Stone (Player)". A null user gives "a.mat#Stone ()".
            handle.Description = FileName + " (" + user + ")";
            // The ownership flag passed is autoRelease as it stands at this call.
            handle.InitGlitchResource(Handle, autoRelease);
            resourceHandle = handle;
        }

        /// <summary>
        /// Wraps a material the engine has just made, owning its reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Material FromNewNative(IntPtr glitchMaterial)
        {
            // Uses the owning constructor without an AddRef, then builds the modifiers that
            // constructor leaves out.
            Material material = new Material(glitchMaterial, true);
            material.InitModifiers();
            return material;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Material(IntPtr glitchMaterial, bool autoRelease)
        {
            // Takes no reference and does not build modifiers, so a caller, including a derived
            // type, must call InitModifiers itself, as the other constructors and FromNewNative
            // do.
            Handle = glitchMaterial;
            this.autoRelease = autoRelease;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CopyFrom(Material otherMaterial)
        {
            Material_CopyFrom_private(Handle, otherMaterial.Handle);
        }

        public bool HasCurrentTechniqueShaderCompiled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Material_HasTechniqueShaderCompiled_private(Handle, Material_GetEffectiveTechnique_private(Handle)); }
        }

        /// <summary>
        /// The passes of the effective technique (none while its shader is not compiled).
        /// </summary>
        public int PassCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Material_GetPassCount_private(Handle, Material_GetEffectiveTechnique_private(Handle)); }
        }

        /// <summary>
        /// The material writes sRGB encoded colours into its target.
        /// </summary>
        public bool SRGB
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Material_SetSRGB_private(Handle, value); }
        }
        public IEnumerable<string> Techniques
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // An iterator: nothing runs until enumeration starts. The count is read at that
                // point, each name is fetched as the loop reaches it, and enumerating again asks
                // the native side again.
                int techCount = Material_GetTechniqueCount_private(Handle);

                for (int i = 0; i < techCount; i++)
                {
                    yield return Marshal.PtrToStringAnsi(Material_GetTechniqueName_private(Handle, i));
                }
            }
        }

        public string CurrentTechnique
        {
            set
            {
                // An unknown name gives -1 and is ignored without error. The property is
                // write-only; EffectiveTechnique reports the technique that PassCount and
                // HasCurrentTechniqueShaderCompiled use.
                int id = Material_GetTechniqueId_private(Handle, value);
                if (id != -1)
                    Material_SetCurrentTechnique_private(Handle, id);
            }
        }
        /// <summary>
        /// Two native calls: the effective technique's id first, then its name, copied into a
        /// managed string.
        /// </summary>
        public string EffectiveTechnique { get { return Marshal.PtrToStringAnsi(Material_GetEffectiveTechniqueName_private(Handle, Material_GetEffectiveTechnique_private(Handle))); } }
        #region gaia-mono-shader

        #endregion gaia-mono-shader
        /// <summary>
        /// Forwards the notification only when at least one handler is subscribed and the change
        /// leaves the data dirty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GameApplication_DataChanged(object sender, GameApplication.DataChangedEventArgs e)
        {
            if (dataChangedHandlers != null && e.Dirty)
            {
                dataChangedHandlers();
            }
        }

        #region gaia-mono-static-properties

        #endregion gaia-mono-static-properties

        #region gaia-mono-class-extensions

        #endregion gaia-mono-class-extensions

		#region gaia-mono-methods
		/// <summary>
		/// Built on first read. GetWithInit receives this material, a callback that stores the
		/// result in userData, a factory that wraps the native user data pointer with false as its
		/// second argument, and Material_Compare.
		/// </summary>
		public MaterialUserData UserData
		{
			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (userData == null)
					userData = MaterialUserData.GetWithInit(this, (item, data) =>
					{
						item.userData = data;
					},
					() => new MaterialUserData(Material_GetUserData(Handle), false),
					Material_Compare);

				return userData;
			}
		} 

		/// <summary>
		/// Set only by the constructors and the ShaderFilename setter; disposal leaves it as it
		/// was.
		/// </summary>
		public IntPtr Handle
		{
			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}
		#endregion gaia-mono-methods

		#region gaia-mono-memory-operators

		[Templates.TemplateIgnore(true)]
		IntPtr INativeReference.Self
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return self; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            this.self = _self;
            this.autoDestroy = autoDestroy;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
			// Does nothing unless this wrapper was told to destroy self and still holds it.
			if (!autoDestroy || this.self == IntPtr.Zero)
				return;

			IntPtr self = this.self;
			// The field is cleared before the destroy call, so a repeated or re-entrant call finds
			// zero and returns.
			this.self = IntPtr.Zero;

			Material_Destruct(self);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
        {
            // The interface call and the public one take the same path, so both honour the
            // disposed guard.
            Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Goes through the virtual Dispose2 so a derived type can add its own steps around
            // OnDispose.
            Dispose2(true);

            GC.SuppressFinalize(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDispose(bool disposing)
        {
            // The order is fixed: release the resource handle, return the parameters to the pool,
            // mark disposed, run the Disposing handlers, release the native reference, destroy
            // self, then drop the user data. The handlers run before the native release, so they
            // can still use Handle.
            if (!disposed)
            {
                if (disposing)
                {
                    if (disposing && resourceHandle != null)
                    {
                        resourceHandle.Value.Release();
                        resourceHandle = null;
                    }

                    // Free managed objects here.
                    if (autoRelease || autoDestroy)
                    {
                        // Parameters go back to the pool only when this wrapper owned its
                        // reference or had autoDestroy set; otherwise the cache is left as it is.
                        if (parameters != null)
                        {
                            foreach (var parameter in parameters)
                            {
                                // The cast holds because cached values come from
                                // MaterialParameter.Create, and the null parameter is never
                                // cached. A caller still holding one of these parameters will see
                                // it rebound once the pool hands it to another material.
                                if (!parameter.Value.IsGlobal)
                                    MaterialParameterPool.Release((MaterialParameter)parameter.Value);
                            }
                            parameters = null;
                        }
                    }
                }
                disposed = true;

				if (disposing)
				{
					// Runs only on the Dispose path. The field is cleared afterwards so the
					// handlers cannot run twice.
					this.disposing?.Invoke();
					this.disposing = null;
				}

                // Free any unmanaged objects here.
                if (autoRelease)
                {
                    // Done whether or not disposing is true. Clearing the flag afterwards keeps
                    // any later path from releasing the same reference again.
                    Material_Release(Handle);
                    autoRelease = false;
                }

                if (autoDestroy)
                    CloseHandle();

                // UserData will build a new wrapper if it is read again.
                userData = null;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            // Overrides should call the base so that OnDispose still runs.
            OnDispose(disposing);
        }
		#endregion gaia-mono-memory-operators
		static Material()
        {
        }
        #region gaia-mono-partial-methods

        #endregion gaia-mono-partial-methods

        #region glitch-mono-protected-methods

        #endregion glitch-mono-protected-methods

        /// <summary>
        /// These protected static wrappers take the native pointer explicitly, so a derived type
        /// can act on any material pointer, not only on its own Handle.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetName_private(IntPtr material, string name)
        {
            Material_SetName_private(material, name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetValueInt_private(IntPtr material, int id, int value)
        {
            Material_SetValueInt_private(material, id, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetValueFloat_private(IntPtr material, int id, float value)
        {
            Material_SetValueFloat_private(material, id, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetValueVector2_private(IntPtr material, int id, Ixtarex.Engine.Vector2 value)
        {
            // Marshal.StructureToPtr writes the value into the buffer that
            // Memory.System.InitStruct provides, and the native setter receives that buffer's
            // address.
            Material_SetValueVector2_private(material, id, Memory.System.InitStruct(value, (o, t) => Marshal.StructureToPtr(o, t, false)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetValueVector3_private(IntPtr material, int id, Ixtarex.Engine.Vector3 value)
        {
            Material_SetValueVector3_private(material, id, Memory.System.InitStruct(value, (o, t) => Marshal.StructureToPtr(o, t, false)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetValueVector4_private(IntPtr material, int id, Ixtarex.Engine.Vector4 value)
        {
            // The native matrix setter reads a whole matrix: the buffer is matrix-sized, with the
            // vector in its first row and the other rows zero.
            IntPtr valueP;
            valueP = Memory.System.Malloc((uint)Marshal.SizeOf(typeof(Matrix4)));
            // For (1, 2, 3, 4) the buffer holds M11 to M14 = 1, 2, 3, 4 and twelve zeros.
            Marshal.StructureToPtr(new Matrix4 { M11 = value.X, M12 = value.Y, M13 = value.Z, M14 = value.W }, valueP, false);
            Material_SetValueMatrix4_private0(material, id, valueP);
            // Freed only after the native call has returned, so the native side must have read the
            // values by then.
            Memory.System.Free(valueP);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetValueMatrix4_private(IntPtr material, int id, Matrix4 value)
        {
            // Matrix by value; the overload below with an IntPtr takes a pointer to a matrix
            // buffer instead.
            Material_SetValueMatrix4_private(material, id, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetValueColor_private(IntPtr material, int id, Ixtarex.Engine.Color value)
        {
            Material_SetValueColor_private(material, id, Memory.System.InitStruct(value, (o, t) => Marshal.StructureToPtr(o, t, false)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetValueColor32_private(IntPtr material, int id, Ixtarex.Engine.Color32 value)
        {
            Material_SetValueColor32_private(material, id, Memory.System.InitStruct(value, (o, t) => Marshal.StructureToPtr(o, t, false)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetValueFloatArray_private(IntPtr material, int id, IntPtr value, int count)
        {
            Material_SetValueFloatArray_private(material, id, value, count);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetValueMatrix4_private(IntPtr material, int id, IntPtr value)
        {
            Material_SetValueMatrix4_private0(material, id, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetValueMatrix4Array_private(IntPtr material, int id, IntPtr value, int count)
        {
            Material_SetValueMatrix4Array_private(material, id, value, count);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetValueTexture_private(IntPtr material, int id, IntPtr texture)
        {
            Material_SetValueTexture_private(material, id, texture);
        }

        /// <summary>
        /// The SetValue* members set the value of this material's parameter id (the id its
        /// parameters are made with).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetValueInt(int id, int value)
        {
            // The id is not checked here; it is expected to come from Parameters or GetParameter
            // for this same material.
            SetValueInt_private(Handle, id, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetValueFloat(int id, float value)
        {
            SetValueFloat_private(Handle, id, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetValueVector2(int id, Ixtarex.Engine.Vector2 value)
        {
            SetValueVector2_private(Handle, id, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetValueVector3(int id, Ixtarex.Engine.Vector3 value)
        {
            SetValueVector3_private(Handle, id, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetValueVector4(int id, Ixtarex.Engine.Vector4 value)
        {
            SetValueVector4_private(Handle, id, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetValueColor(int id, Ixtarex.Engine.Color value)
        {
            SetValueColor_private(Handle, id, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetValueColor32(int id, Ixtarex.Engine.Color32 value)
        {
            SetValueColor32_private(Handle, id, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetValueTexture(int id, Texture value)
        {
            // A null Texture becomes a zero pointer.
            SetValueTexture_private(Handle, id, value != null ? value.Handle : IntPtr.Zero);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetValueTexture(int id, IntPtr value)
        {
            SetValueTexture_private(Handle, id, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public unsafe void SetValueFloatArray(int id, float[] value)
        {
            // In C#, fixed on an empty array yields a null pointer, so an empty array is sent as a
            // null pointer with a count of 0.
            fixed (float* values = value)
                SetValueFloatArray_private(Handle, id, (IntPtr)values, value.Length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetValueMatrix4(int id, Matrix4 value)
        {
            SetValueMatrix4_private(Handle, id, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public unsafe void SetValueMatrix4Array(int id, Matrix4[] value)
        {
            // Pins the array for the duration of the call only. The count is the number of
            // matrices, not of floats.
            fixed (Matrix4* values = value)
                SetValueMatrix4Array_private(Handle, id, (IntPtr)values, value.Length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddRef(IntPtr material)
        {
            // Each AddRef should be matched by one Release(IntPtr) on the same pointer.
            Material_AddRef(material);
        }

        /// <summary>
        /// Lets go of the material: its native reference and what it holds (Dispose).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Release()
        {
            // Unlike the static Release(IntPtr), this goes through full disposal, including the
            // parameter pool, the Disposing handlers and the disposed guard.
            Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Release(IntPtr material)
        {
            // Only drops one native reference; no managed wrapper is touched or marked disposed.
            Material_Release(material);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetCurrentTechnique_private(IntPtr material, int id)
        {
            Material_SetCurrentTechnique_private(material, id);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetTechniqueModifierEnabled_private(IntPtr material, int id, [MarshalAs(UnmanagedType.I1)] bool enabled)
        {
            Material_SetTechniqueModifierEnabled_private(material, id, enabled);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void RemoveGlobalParameter_private(int id)
        {
            Material_RemoveGlobalParameter_private(id);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetBlendEnabled_private(IntPtr material, [MarshalAs(UnmanagedType.I1)] bool value)
        {
            Material_SetBlendEnabled_private(material, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetSourceBlend_private(IntPtr material, Blend value)
        {
            Material_SetSourceBlend_private(material, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetDestBlend_private(IntPtr material, Blend value)
        {
            Material_SetDestBlend_private(material, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetBlendFunction_private(IntPtr material, BlendFunction value)
        {
            Material_SetBlendFunction_private(material, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetCullMode_private(IntPtr material, CullMode value)
        {
            Material_SetCullMode_private(material, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetDepthTestEnabled_private(IntPtr material, [MarshalAs(UnmanagedType.I1)] bool value)
        {
            Material_SetDepthTestEnabled_private(material, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetDepthWriteEnabled_private(IntPtr material, [MarshalAs(UnmanagedType.I1)] bool value)
        {
            Material_SetDepthWriteEnabled_private(material, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetDepthFunction_private(IntPtr material, CompareFunction value)
        {
            Material_SetDepthFunction_private(material, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetPolygonMode_private(IntPtr material, PolygonMode value)
        {
            Material_SetPolygonMode_private(material, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetDepthOffset_private(IntPtr material, float value)
        {
            Material_SetDepthOffset_private(material, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetPointSize_private(IntPtr material, float value)
        {
            Material_SetPointSize_private(material, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetStencilTestEnabled_private(IntPtr material, [MarshalAs(UnmanagedType.I1)] bool value)
        {
            Material_SetStencilTestEnabled_private(material, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetStencilFunc_private(IntPtr material, CompareFunction value)
        {
            Material_SetStencilFunc_private(material, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetStencilFuncRef_private(IntPtr material, int value)
        {
            Material_SetStencilFuncRef_private(material, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetStencilFuncMask_private(IntPtr material, int value)
        {
            Material_SetStencilFuncMask_private(material, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetStencilOpFail_private(IntPtr material, StencilOperation value)
        {
            Material_SetStencilOpFail_private(material, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetStencilOpZFail_private(IntPtr material, StencilOperation value)
        {
            Material_SetStencilOpZFail_private(material, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetStencilOpZPass_private(IntPtr material, StencilOperation value)
        {
            Material_SetStencilOpZPass_private(material, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetStencilMask_private(IntPtr material, int value)
        {
            Material_SetStencilMask_private(material, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void CopyFrom_private(IntPtr material, IntPtr otherMaterial)
        {
            Material_CopyFrom_private(material, otherMaterial);
        }

		#region gaia-mono-interfaces

		#endregion gaia-mono-interfaces

		#region gaia-mono-nested-classes

		#endregion gaia-mono-nested-classes

		#region gaia-mono-delegates

		#endregion gaia-mono-delegates

		#region gaia-mono-events

		#endregion gaia-mono-events

		#region gaia-mono-static-methods

		#endregion gaia-mono-static-methods

		/// <summary>
		/// Reads the metadata text of a material file, as produced through GetMetadata.
		/// </summary>
		private class MetadataHandler
		{
			private Dictionary<string, string> MaterialMetadata;
            private Dictionary<string, Dictionary<string, string>> TechniqueMetadata;
            private Dictionary<string, Dictionary<string, string>> ParameterMetadata;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public MetadataHandler(string metadata)
            {
                // "" is what GetMetadata returns when the native side has no metadata; the
                // constructor stops there without parsing.
                if (metadata == "")
                {
                    return;
                }

                // JObject.Parse throws on text that is not valid JSON. GetValue gives null when
                // there is no "Material" key, and the cast throws when that key holds something
                // other than an object.
                JObject root = (JObject)JObject.Parse(metadata).GetValue("Material");
            }
        }

		/// <summary>
		/// The parameter that GetParameter returns for unknown names: IsValid is false and every
		/// setter is empty, so writes through it are dropped.
		/// </summary>
		internal class NullMaterialParameter : IMaterialParameter
		{
			public bool IsValid { [MethodImpl(MethodImplOptions.NoInlining)]  get { return false; } }
            public bool IsGlobal { [MethodImpl(MethodImplOptions.NoInlining)]  get { return false; } }
            public MaterialAnimationParameterHelper.ParameterValueType ParamType { get { return MaterialAnimationParameterHelper.ParameterValueType.Other; } }
            [MethodImpl(MethodImplOptions.NoInlining)]
			public void SetValue(int value)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(float value)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Ixtarex.Engine.Vector2 value)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Ixtarex.Engine.Vector3 value)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Ixtarex.Engine.Vector4 value)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Matrix4 value)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Ixtarex.Engine.Color value)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Ixtarex.Engine.Color32 value)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Texture value)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(float[] value)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Matrix4[] value)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValueTexture(IntPtr value)
            {
            }
        }

        /// <summary>
        /// The parameters let go with their materials (the global ones excepted), kept to stand
        /// for a parameter of another material (see MaterialParameter.Create) rather than made
        /// anew.
        /// </summary>
        internal static class MaterialParameterPool
        {
            /// <summary>
            /// One stack per exact runtime class, so ParameterVector3, ParameterVector4 and plain
            /// MaterialParameter objects are kept apart. A pooled parameter keeps its old material
            /// and handle until Bind replaces them.
            /// </summary>
            static readonly Dictionary<Type, Stack<MaterialParameter>> free = new Dictionary<Type, Stack<MaterialParameter>>();

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static void Release(MaterialParameter parameter)
            {
                // Locked because the pool is static and shared by every material.
                lock (free)
                {
                    Stack<MaterialParameter> stack;
                    if (!free.TryGetValue(parameter.GetType(), out stack))
                        free[parameter.GetType()] = stack = new Stack<MaterialParameter>();
                    stack.Push(parameter);
                }
            }

            /// <summary>
            /// A released parameter of that class, bound to the material's parameter of that id;
            /// null when none is kept.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static T Get<T>(Material material, int id) where T : MaterialParameter
            {
                lock (free)
                {
                    Stack<MaterialParameter> stack;
                    // Matched on typeof(T) exactly, which is the same key Release files the
                    // parameter under.
                    if (!free.TryGetValue(typeof(T), out stack) || stack.Count == 0)
                        return null;
                    T parameter = (T)stack.Pop();
                    parameter.Bind(material, id);
                    return parameter;
                }
            }
        }

        /// <summary>
        /// Holds the material, the id and a copy of the material's handle made at construction or
        /// at Bind.
        /// </summary>
        internal class MaterialParameter : IMaterialParameter
        {
            int id;
            Material material;
            IntPtr materialHandle;
            private static readonly NullMaterialParameter nullParameter = new NullMaterialParameter();

            public MaterialParameter(Material material, int id)
            {
                this.id = id;
                this.material = material;
                this.materialHandle = material.Handle;
            }

            /// <summary>
            /// The parameter stands for the parameter of that id of another material, as the pool
            /// hands it out again.
            /// </summary>
            internal void Bind(Material material, int id)
            {
                this.id = id;
                this.material = material;
                this.materialHandle = material.Handle;
            }

            /// <summary>
            /// Compares the stored copy with the material's current Handle: it turns false after
            /// ShaderFilename loads another native material. Since Dispose leaves Handle alone, it
            /// stays true after disposal.
            /// </summary>
            public bool IsValid { [MethodImpl(MethodImplOptions.NoInlining)]  get { return this.materialHandle == material.Handle; } }

            public bool IsGlobal { [MethodImpl(MethodImplOptions.NoInlining)]  get { return false; } }

            /// <summary>
            /// Other here; a parameter of a vector kind is made as a ParameterVector3 or
            /// ParameterVector4 (see Create).
            /// </summary>
            public virtual MaterialAnimationParameterHelper.ParameterValueType ParamType { get { return MaterialAnimationParameterHelper.ParameterValueType.Other; } }

            /// <summary>
            /// The parameter of that id, of the class of the value type the engine reports for it:
            /// a three-float value is a ParameterVector3; a four-float value, which the engine
            /// holds in a matrix-sized slot (see SetValueVector4_private), a ParameterVector4.
            /// </summary>
            internal static MaterialParameter Create(Material material, int id)
            {
                // A released parameter of the chosen class is reused when the pool has one;
                // otherwise a new one is made.
                switch (Material_GetValueType_private(material.Handle, id))
                {
                    case glitch.video.E_SHADER_PARAMETER_VALUE_TYPE.ESPVT_VECTOR3:
                        return MaterialParameterPool.Get<ParameterVector3>(material, id) ?? new ParameterVector3(material, id);
                    case glitch.video.E_SHADER_PARAMETER_VALUE_TYPE.ESPVT_MATRIX4:
                        return MaterialParameterPool.Get<ParameterVector4>(material, id) ?? new ParameterVector4(material, id);
                    default:
                        return MaterialParameterPool.Get<MaterialParameter>(material, id) ?? new MaterialParameter(material, id);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(int value)
            {
                // Every setter goes through the material's public SetValue* methods, which use the
                // material's Handle at the time of the call rather than the stored copy.
                material.SetValueInt(id, value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(float value)
            {
                material.SetValueFloat(id, value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Ixtarex.Engine.Vector2 value)
            {
                material.SetValueVector2(id, value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Ixtarex.Engine.Vector3 value)
            {
                material.SetValueVector3(id, value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Ixtarex.Engine.Vector4 value)
            {
                material.SetValueVector4(id, value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Ixtarex.Engine.Color value)
            {
                material.SetValueColor(id, value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Ixtarex.Engine.Color32 value)
            {
                material.SetValueColor32(id, value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Texture value)
            {
                material.SetValueTexture(id, value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(float[] value)
            {
                material.SetValueFloatArray(id, value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Matrix4 value)
            {
                material.SetValueMatrix4(id, value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Matrix4[] value)
            {
                material.SetValueMatrix4Array(id, value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValueTexture(IntPtr value)
            {
                material.SetValueTexture(id, value);
            }

            /// <summary>
            /// The single shared instance that GetParameter returns for every unknown name.
            /// </summary>
            public static NullMaterialParameter NullParameter { [MethodImpl(MethodImplOptions.NoInlining)]  get { return nullParameter; } }
        }
    }
}
