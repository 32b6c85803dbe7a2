/*
 * Serves as the base for components backed by a native scene node object. Construction creates
 * that object through the virtual ConstructNative and stores its pointer with InitSelf, which
 * rejects a zero pointer or a second initialization. OnCreate later binds the object to the game
 * object's node, and both bind paths raise SceneNodeBound afterwards. Activation, deactivation and
 * properties such as bounding boxes, cull mode, rendering layer and user data pass the stored
 * pointer to native functions. Disposal closes the handle once. It raises Disposing, copies the
 * registered owned-to-managed values back while the native object still exists, and destroys that
 * object only when it was stored with autoDestroy.
 */
namespace Ixtarex.Engine
{
    using System;
    using System.Runtime.InteropServices;
    using Ixtarex.Aspects;

    /// <summary>
    /// Base component to be used for rendered components which will also be handled by graphics engine,
    /// it represents the root node for such components and holds what can be considered as visual context
    /// (world transform, bounding box, render pass, ...).
    ///
    /// Is responsible for making its component childs render (for ManagedMechanics: meshes, particles and decals),
    /// using the graphics engine rendering pipeline.
    ///
    /// Must never be subclassed by scripts.
    /// </summary>
    public abstract partial class SceneNodeComponent : Component, IColladaNodeComponent, IDisposable, INativeReference, IFastAccess
    {
        #region Constructor  /// <sigh>SceneNodeComponent.SceneNodeComponent</sigh>
        /// <summary>
        /// The native object is made at once, through ConstructNative, so subclasses that replace
        /// it get their own native object.
        /// </summary>
        public SceneNodeComponent()
        {
            // A virtual call from a constructor runs the most-derived override before derived
            // constructor bodies run. Overrides must therefore not depend on fields their own
            // constructors set.
            ConstructNative();
        }

        /// <summary>
        /// Binds the new native object to an existing scene node.
        /// </summary>
        public SceneNodeComponent(IntPtr sceneNode) : this()
        {
            // Runs after this(), so self already holds the native object that gets bound to
            // sceneNode.
            BindToExistingSceneNode_private(sceneNode);
        }
        #endregion

        #region Public properties  /// <sigh>SceneNodeComponent.Public properties</sigh>
        /// <summary>
        /// Component made "renderable" : render lua function will be called by graphics engine
        /// for all renderable components within 3D.Frustrum. Evaluated at every frame.
        /// </summary>
        public virtual bool IsRenderable
        {
            get
            {
                // Base components are not renderable; subclasses override to opt in.
                return false;
            }
        }
        #endregion

        #region Method overrides  /// <sigh>SceneNodeComponent.Method overrides</sigh>
        protected override void OnCreate()
        {
            // The cast that follows requires GameObject to implement INativeReference, or it
            // throws InvalidCastException.
            base.OnCreate();
            // The component's node is made for it on its game object.
            BindToNode(((INativeReference)GameObject).Self);
        }

        public override void OnActivate()
        {
            // The managed base handles activation first, then the native object is activated.
            base.OnActivate();
            Activate_private();
        }

        public override void OnDeactivate()
        {
            // Deactivation also runs the managed base before the native call.
            base.OnDeactivate();
            Deactivate_private();
        }

        #endregion

        #region Bind methods  /// <sigh>SceneNodeComponent.Bind methods</sigh>
        public virtual void BindToNode(IntPtr node)
        {
            // Virtual so subclasses can change how binding happens; the base raises SceneNodeBound
            // after the native bind.
            BindToNewSceneNode_private(node);
        }

        #endregion

        #region Public properties (2)  /// <sigh>SceneNodeComponent.Public properties</sigh>
        /// <summary>
        /// The user data of this scene node.
        /// </summary>
        public SceneNodeUserData UserData
        {
            get
            {
                // The wrapper is created once and reused, so every get returns the same object.
                if (userData == null)
                    userData = new SceneNodeUserData(UserData_private);
                // raw is refreshed from native on each get, so the cached wrapper tracks a changed
                // user data pointer. The first get reads the native pointer twice.
                userData.raw = UserData_private;

                return userData;
            }
        }

        /// <summary>
        /// The cull mode of the scene node used for visibility computation.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [Ixtarex.Templates.TemplateIgnore]
        public SceneNodeCullMode CullMode
        {
            set
            {
                // Write-only; the mode is applied to the native node at once.
                SceneNodeComponent_SetCullMode(self, value);
            }
        }

        /// <summary>
        /// Obtain the world bounding box
        /// </summary>
        public virtual AxisBox3 WorldBoundingBox
        {
            get
            {
                // Virtual so subclasses can supply their own box; the base reads it from native on
                // each get.
                return WorldBoundingBox_private;
            }
        }

        /// <summary>
        /// Obtain the native object.
        /// </summary>
        public IntPtr SceneNode
        {
            get
            {
                // Asked of native code on every get rather than cached, so it reflects rebinding.
                return SceneNodeComponent_GetSceneNode_private(self);
            }
        }


        /// <summary>
        /// Invoked when SceneNode has finished binding, you can grab the underlying SceneNode then
        /// </summary>
        public event EventHandler SceneNodeBound
        {
            add
            {
                _SceneNodeBound += value;
            }
            remove
            {
                _SceneNodeBound -= value;
            }
        }
        #endregion

        #region SelfHasNativeCloseHandle  /// <sigh>SceneNodeComponent.SelfHasNativeCloseHandle</sigh>

        [Ixtarex.Templates.TemplateIgnore]
        IntPtr INativeReference.Self
        {
            get
            {
                // The interface view and the public Self return the same pointer.
                return self;
            }
        }

        /// <summary>
        /// The component's native object, which the native calls take.
        /// </summary>
        [Ixtarex.Templates.TemplateIgnore]
        public IntPtr Self
        {
            get { return self; }
        }

        #region [Ixtarex.Template] SelfHasNativeCloseHandle.Private Members
        /// <summary>
        /// IntPtr.Zero means no native object is held, either before InitSelf or after CloseHandle.
        /// </summary>
        [Ixtarex.Templates.TemplateIgnore]
        private IntPtr self = IntPtr.Zero;

        /// <summary>
        /// The component's native object, as Self gives it; setting it takes that object as the
        /// component's own in place of the one it held (which is left as it is).
        /// </summary>
        [Ixtarex.Templates.TemplateIgnore]
        internal IntPtr _nativeObjectPtr
        {
            get { return self; }
            // Clears self so InitSelf does not reject the call, then stores the value with
            // autoDestroy true, so close will destroy it. A zero value makes InitSelf throw after
            // self is already cleared, leaving it zero.
            set { self = IntPtr.Zero; InitSelf(value); }
        }

        #endregion

        #region [Ixtarex.Template] SelfHasNativeCloseHandle.Custom Members  /// <sigh>SceneNodeComponent.SelfHasNativeCloseHandle.Custom Members</sigh>
        /// <summary>
        /// Raised by CloseHandle before properties are committed and before the native object is
        /// destroyed.
        /// </summary>
        protected event Action Disposing;

        /// <summary>
        /// autoDestroy decides whether CloseHandle destroys the object. Storing zero throws, as
        /// does storing while self is non-zero, so a second call without clearing self fails.
        /// </summary>
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            if (_self == IntPtr.Zero)
            {
                throw new Exception("'self' cannot be IntPtr.Zero");
            }

            if (self != IntPtr.Zero)
            {
                throw new Exception("'self' was already initialized");
            }

            self = _self;
            this.autoDestroy = autoDestroy;
        }
        #endregion

        #region [Ixtarex.Template] SelfHasNativeCloseHandle.Public Members
        private void CloseHandle()
        {
            // disposed is set by Dispose2 after the first close, so later Dispose calls stop here.
            if (disposed)
            {
                return;
            }

            // Handlers run while self is still valid, so they may still query the native object.
            if (Disposing != null)
            {
                Disposing();
            }

            // commit the properties
            for (int i = owned2managedProperties.Count - 1; i >= 0; --i)
            {
                // Entries are committed last-registered first: with A then B registered, B's
                // setter runs before A's. Each getter reads while the native object still exists.
                property_owned2managed prop = owned2managedProperties[i];
                prop.setter(prop.get_property());
            }
            
            if (self != IntPtr.Zero)
            {
                // Only objects stored with autoDestroy are destroyed; ConstructNative stores with
                // false.
                if (autoDestroy)
                {
                    SceneNodeComponent_Destruct(self);
                }

                // Cleared even when not destroyed, so the component no longer refers to the native
                // object.
                self = IntPtr.Zero;
            }
        }
        #endregion

        #region IDisposable Support

        void IDisposable.Dispose()
        {
            // The explicit interface call takes the same path as the public Dispose.
            Dispose();
        }

        public void Dispose()
        {
            Dispose2(true);
            // Called after the close, so a finalizer, if any subclass has one, will not run the
            // close again.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose2(bool disposing)
        {
            // disposing is not consulted; both paths do the same close.
            CloseHandle();

            disposed = true;
        }

        #endregion

#endregion

        #region PInvoke  /// <sigh>SceneNodeComponent.PInvoke</sigh>

        #region [Ixtarex.Template] SelfHasNativeCloseHandle.PInvoke

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SceneNodeComponent_Destruct(IntPtr self);

#endregion

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr SceneNodeComponent_Construct();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SceneNodeComponent_BindToExistingSceneNode_private(IntPtr self, IntPtr sceneNode);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SceneNodeComponent_BindToNewSceneNode_private(IntPtr self, IntPtr gameObject);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SceneNodeComponent_SetupRenderProxy_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SceneNodeComponent_Activate_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SceneNodeComponent_Deactivate_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr SceneNodeComponent_GetSceneNode_private(IntPtr self);

        /// <summary>
        /// The native side writes the box through the ret pointer into caller-owned memory.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SceneNodeComponent_GetLocalBoundingBox(IntPtr self, IntPtr ret);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SceneNodeComponent_GetWorldBoundingBox_private(IntPtr self, IntPtr ret);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SceneNodeComponent_SetCullMode(IntPtr self, SceneNodeCullMode value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SceneNodeComponent_SetRenderingLayer(IntPtr self, Int32 value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 SceneNodeComponent_GetRenderingLayer(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr SceneNodeComponent_GetUserData_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SceneNodeComponent_SetOwner_private(IntPtr self, IntPtr gameObjectOwner);

        /// <summary>
        /// absPos is passed as a pointer to a Vector3 the caller keeps alive for the call.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SceneNodeComponent_RegisterForRendering(IntPtr self, Int32 partIdx, IntPtr material, SceneNodeComponent.RenderPass renderPass, IntPtr absPos, Int32 layer);

#endregion

        #region Methods  /// <sigh>SceneNodeComponent.Methods</sigh>

        #region Native data container

        /// <summary>
        /// Cached by the UserData getter and kept for the component's life.
        /// </summary>
        protected SceneNodeUserData userData;

        #region IColladaNodeComponent
        private EventHandler _SceneNodeBound;

        #endregion IColladaNodeComponent

        #region SelfHasNativeCloseHandle
        /// <summary>
        /// Set by InitSelf; decides whether CloseHandle destroys the native object.
        /// </summary>
        private bool autoDestroy;
        /// <summary>
        /// Set after the first close; guards CloseHandle against running twice.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// A value the native object holds while it lives: when the component closes, get_property
        /// reads it and setter keeps it on the managed side.
        /// </summary>
        protected class property_owned2managed
        {
            public Func<object> get_property;
            public Action<object> setter;
        }

        /// <summary>
        /// Readonly reference, but subclasses add entries. CloseHandle walks it in reverse and
        /// never clears it.
        /// </summary>
        protected readonly System.Collections.Generic.List<property_owned2managed> owned2managedProperties = new System.Collections.Generic.List<property_owned2managed>();

        #endregion SelfHasNativeCloseHandle

        #endregion Native data container

        #region Called from native code

        #region IColladaNodeComponent
        #endregion IColladaNodeComponent

        #endregion Called from native code

        #region Methods

        #region IColladaNodeComponent
        #endregion IColladaNodeComponent

        #region SelfHasNativeCloseHandle
        #endregion SelfHasNativeCloseHandle

        protected virtual void ConstructNative()
        {
            // autoDestroy is false, so this object is not destroyed when the component closes. The
            // render proxy needs self, so it comes after InitSelf.
            InitSelf(SceneNodeComponent_Construct(), false);
            SetupRenderProxy_private();
        }
        protected void BindToExistingSceneNode_private(IntPtr sceneNode)
        {
            SceneNodeComponent_BindToExistingSceneNode_private(self, sceneNode);
            // Raised after the native bind, so handlers can read SceneNode and get the bound node.
            _SceneNodeBound?.Invoke(this, EventArgs.Empty);
        }

        protected void BindToNewSceneNode_private(IntPtr gameObject)
        {
            SceneNodeComponent_BindToNewSceneNode_private(self, gameObject);
            _SceneNodeBound?.Invoke(this, EventArgs.Empty);
        }

        protected void SetupRenderProxy_private()
        {
            SceneNodeComponent_SetupRenderProxy_private(self);
        }

        protected void Activate_private()
        {
            SceneNodeComponent_Activate_private(self);
        }

        protected void Deactivate_private()
        {
            SceneNodeComponent_Deactivate_private(self);
        }

        public void RegisterForRendering(System.Int32 partIdx, System.IntPtr material, SceneNodeComponent.RenderPass renderPass, Ixtarex.Engine.Vector3 absPos, System.Int32 layer)
        {
            unsafe
            {
                // A stack copy whose address goes to native code; the pointer is valid only during
                // the call.
                Ixtarex.Engine.Vector3 __native_tmp_absPos = absPos;

                SceneNodeComponent_RegisterForRendering(self, partIdx, material, renderPass, (IntPtr)(&__native_tmp_absPos), layer);
            }
        }

        #endregion Methods

        #region Properties

        public AxisBox3 LocalBoundingBox
        {
            get
            {
                unsafe
                {
                    AxisBox3 returnValue;
                    // In unsafe code taking the address of an unassigned local is allowed, and the
                    // native call fills it before it is returned.
                    SceneNodeComponent_GetLocalBoundingBox(self, (IntPtr)(&returnValue));
                    return returnValue;
                }
            }
        }

        /// <summary>
        /// The rendering layer of the scene node.
        /// </summary>
        public int RenderingLayer
        {
            set
            {
                SceneNodeComponent_SetRenderingLayer(self, value);
            }
        }

        #region Backing properties

        #region

        protected IntPtr Owner_private
        {
            set
            {
                // Settable from managed code only through this property; IFastAccess level 1 token
                // 0 calls it.
                SceneNodeComponent_SetOwner_private(self, value);
            }
        }

        #endregion

        #region

        protected IntPtr UserData_private
        {
            get
            {
                // Read fresh from native on every get; UserData relies on this to refresh its
                // wrapper.
                return SceneNodeComponent_GetUserData_private(self);
            }
        }

        #endregion

        #region

        protected AxisBox3 WorldBoundingBox_private
        {
            get
            {
                unsafe
                {
                    AxisBox3 returnValue;
                    SceneNodeComponent_GetWorldBoundingBox_private(self, (IntPtr)(&returnValue));
                    return returnValue;
                }
            }
        }

#endregion
#endregion

        #endregion Properties

        #endregion

        #region IFastAccess implementation
        private static System.Collections.Generic.Dictionary<FastTokenKey, Int32> __FastAccessMap;
        void IFastAccess.SetFastValue(Int32 token, Int32 level, System.Object value)
        {
            if (level == 0)
            {
            }
            else if (level == 1)
            {
                switch (token)
                {
                    // An unboxing cast: value must be a boxed IntPtr, or the cast throws
                    // (InvalidCastException, or NullReferenceException for null).
                    case 0: Owner_private = (IntPtr)value; break;
                }
            }
            else if (level == 2)
            {
            }
            else if (level == 3)
            {
            }
            else if (level == 4)
            {
            }
            else
            {
            }
        }
        #endregion IFastAccess implementation
        /// <summary>
        /// Values are numbered from 0, so Solid is 0, TransformFeedback 11, Count 12 and Unknown
        /// 13. Count equals the number of passes listed before it.
        /// </summary>
        public enum RenderPass
        {

            Solid,

            AlphaTest,

            Transparent,

            Camera,

            Light,

            SkyBox,

            Automatic,

            ShadowVolume,

            Shadow,

            ShadowCaster,

            PreRender,

            TransformFeedback,

            Count,

            Unknown
        }

    }
}
