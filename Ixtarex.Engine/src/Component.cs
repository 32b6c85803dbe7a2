namespace Ixtarex.Engine
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.Contracts;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using Aspects;
    using Ixtarex.Utilities;
    using Ixtarex.Util;
    using Templates;
    // A prefab is an object of the tree (GameObjectConverter marks the ones made from a prefab).
    using Prefab = GameObject;
    // The engine is the running application (its Instance), whose graphics context draws the views.
    using Engine = Ixtarex.Engine.GameApplication;

    [DebuggerDisplay("{Path}"), FastAccess]
    public abstract partial class Component : Template, IGameNode, ITemplatable, IVolatileObject, IEngineFriendComponent, IRoutedEventNode, IFastAccess, IComparable<Component>, TComponent, TVObject
    {
        #region Class Members

        static ConcurrentDictionary<Type, string> defaultNames = 
            new ConcurrentDictionary<Type, string>();

        [Flags]
        public enum FlagsType : byte
        {
            EditorOnly     = (1 << 0),
            CanSave        = (1 << 1),
            UpdateOnLoad  = (1 << 2),
            UpdateOnPause = (1 << 3),
            Unordered      = (1 << 4)
        }

        [Flags]
        public enum StatusFlags : byte
        {
            Enabled    = (1 << 0),
            Active     = (1 << 1),
            Started    = (1 << 2),
            PostStarted = (1 << 3),
            Created    = (1 << 4),
            Destroyed  = (1 << 5)
        }

        public class StatusChangedArgs : EventArgs
        {
            public StatusFlags OldFlags { get; set; }
            public StatusFlags NewFlags { get; set; }

            public bool EnableChanged => (NewFlags & StatusFlags.Enabled) != (OldFlags & StatusFlags.Enabled);
            public bool WasEnabled => (OldFlags & StatusFlags.Enabled) == StatusFlags.Enabled;
            public bool IsEnabled => (NewFlags & StatusFlags.Enabled) == StatusFlags.Enabled;

            public bool ActiveChanged => (NewFlags & StatusFlags.Active) != (OldFlags & StatusFlags.Active);
            public bool WasActive => (OldFlags & StatusFlags.Active) == StatusFlags.Active;
            public bool IsActive => (NewFlags & StatusFlags.Active) == StatusFlags.Active;
        }

        public static class Events
        {
            private static Action<Component, ComponentEventType> debugBeforeEvent;

            [DebuggerHidden]
            private static void TryBreakBeforeEvent(Component component, ComponentEventType eventType)
            {
                if (debugBeforeEvent != null)
                {
                    var list = FastDelegateExtensions.GetList(debugBeforeEvent);
                    foreach (var item in list)
                        ((Action<Component, ComponentEventType>)item.Target)(component, eventType);
                }
            }

            public static event Action<Component, ComponentEventType> DebugBeforeEvent
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                add { debugBeforeEvent += value; }
                [MethodImpl(MethodImplOptions.NoInlining)]
                remove { debugBeforeEvent -= value; }
            }

            public static readonly Action<Component> Create = c =>
            {
#if ENABLE_LOGGER
                TryBreakBeforeEvent(c, ComponentEventType.Create);
#endif
                c.OnCreate();
            };

            public static readonly Action<Component> Start = c =>
            {
#if ENABLE_LOGGER
                TryBreakBeforeEvent(c, ComponentEventType.Start);
#endif
                c.OnStart();
            };

            public static readonly Action<Component> PostStart = c =>
            {
#if ENABLE_LOGGER
                TryBreakBeforeEvent(c, ComponentEventType.PostStart);
#endif
                c.OnPostStart();
            };

            public static readonly Action<Component> Activate = c =>
            {
#if ENABLE_LOGGER
                TryBreakBeforeEvent(c, ComponentEventType.Activate);
#endif
                c.OnActivate();
            };

            public static readonly Action<Component> Deactivate = c =>
            {
#if ENABLE_LOGGER
                TryBreakBeforeEvent(c, ComponentEventType.Deactivate);
#endif
                c.OnDeactivate();
            };

            public static readonly Action<Component> Update = c =>
            {
#if ENABLE_LOGGER
                TryBreakBeforeEvent(c, ComponentEventType.Update);
#endif
                c.OnUpdate();
            };

            public static readonly Action<Component> EditorUpdate = c =>
            {
#if ENABLE_LOGGER
                TryBreakBeforeEvent(c, ComponentEventType.EditorUpdate);
#endif
                c.OnEditorUpdate();
            };

            public static readonly Action<Component> ConstantUpdate = c =>
            {
#if ENABLE_LOGGER
                TryBreakBeforeEvent(c, ComponentEventType.ConstantUpdate);
#endif
                c.OnConstantUpdate();
            };

            public static readonly Action<Component> PhysicsUpdate = c =>
            {
#if ENABLE_LOGGER
                TryBreakBeforeEvent(c, ComponentEventType.PhysicsUpdate);
#endif
                c.OnPhysicsUpdate();
            };

            public static readonly Action<Component> PostUpdate = c =>
            {
#if ENABLE_LOGGER
                TryBreakBeforeEvent(c, ComponentEventType.PostUpdate);
#endif
                c.OnPostUpdate();
            };

            public static readonly Action<Component> BeforeRender = c =>
            {
#if ENABLE_LOGGER
                TryBreakBeforeEvent(c, ComponentEventType.BeforeRender);
#endif
                c.OnBeforeRender(Engine.Instance.GraphicsContext.RenderInfo);
            };

            public static readonly Action<Component> Render = c =>
            {
#if ENABLE_LOGGER
                TryBreakBeforeEvent(c, ComponentEventType.Render);
#endif
                c.OnRender(Engine.Instance.GraphicsContext.RenderInfo);
            };

            public static readonly Action<Component> Before3DRender = c =>
            {
#if ENABLE_LOGGER
                TryBreakBeforeEvent(c, ComponentEventType.Before3DRender);
#endif
                c.OnBefore3DRender(Engine.Instance.GraphicsContext.RenderInfo);
            };

            public static readonly Action<Component> After3DRender = c =>
            {
#if ENABLE_LOGGER
                TryBreakBeforeEvent(c, ComponentEventType.After3DRender);
#endif
                c.OnAfter3DRender(Engine.Instance.GraphicsContext.RenderInfo);
            };

            public static readonly Action<Component> Stop = c =>
            {
#if ENABLE_LOGGER
                TryBreakBeforeEvent(c, ComponentEventType.Stop);
#endif
                c.OnStop();
            };

            public static readonly Action<Component> Destroy = c =>
            {
#if ENABLE_LOGGER
                TryBreakBeforeEvent(c, ComponentEventType.Destroy);
#endif
                c.OnDestroy();
            };
        }

        #endregion

        #region Class Access
        internal static ThreadLocal<Stack<GameObject>> ConstructorOwnerStack = new ThreadLocal<Stack<GameObject>>(() => new Stack<GameObject>());
        #endregion

        #region Instance Members
        protected internal GameObject gameObject;
        Dictionary<string, object> extensions;
        static ConcurrentDictionary<string, PathQuery> queryCache = new ConcurrentDictionary<string, PathQuery>();
        EventHandler changed;
        internal int cachedIndex;
        ValueChangedEventHandler<object> referenceChanged;
        string name;
        FlagsType flags;
        StatusFlags status;
        PropertyChangedDelegate propertyChanged;
        Action<Component> destroying;
        EventHandler<StatusChangedArgs> onStatusChanged;
        CancellationTokenSource source;
        RoutedEventNodeHandlers handlers;
        ComponentGroupTable groupTable;
        TObject template;
        ITemplateConverter templateConverter;
        string templateLayer;
        HashSet<TName> overrides = new HashSet<TName>();
        ComponentLog log;

        /// <summary>
        /// Where InvokeRemote sends a call: to the server, or to the other side of the connection.
        /// </summary>
        public enum Player
        {
            Server,
            Remote,
        }

        /// <summary>
        /// Calls that [Remote] method of this component (named as declared, on its own class or a
        /// base class) on the server (Server) or on the other side (Remote).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InvokeRemote(string methodName, Player player, params object[] args)
        {
            var type = GetType();
            while (type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) == null)
                type = type.BaseType;
            // A world with no synchronization has no other side: the call runs here.
            if (Manager == null)
            {
                type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Invoke(this, args);
                return;
            }
            var context = new RemoteCallContext(this, false, type.Name + "." + methodName);
            if (player == Player.Server)
                context.InvokeFor(ServerChannel.Instance, args);
            else
                context.Invoke(args);
        }

        public partial class ComponentLog
        {
            private object dataRef;
            private WeakReference data;

            public ComponentLog(Component component)
            {
                this.dataRef = component;
                this.data = new WeakReference(this.dataRef);
            }

            [Conditional("ENABLE_LOGGER")]
            public void Assert(bool test, string text = null, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) => global::Ixtarex.Log.Assert(test, text, file, member, line);
            [Conditional("ENABLE_LOGGER")]
            public void Debug(string message, string category = null, Exception exception = null, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) => global::Ixtarex.Log.Debug(message, category, this.dataRef, exception, file, member, line);
            [Conditional("ENABLE_LOGGER")]
            public void Debug<T>(string message, string category = null, Exception exception = null, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) => global::Ixtarex.Log.Debug(message, category ?? typeof(T).Name, this.dataRef, exception, file, member, line);
            [Conditional("ENABLE_LOGGER")]
            public void Server(string message, string category = null, Exception exception = null, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) => global::Ixtarex.Log.Server(message, category, this.dataRef, exception, file, member, line);
            [Conditional("ENABLE_LOGGER")]
            public void Server<T>(string message, string category = null, Exception exception = null, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) => global::Ixtarex.Log.Server(message, category ?? typeof(T).Name, this.dataRef, exception, file, member, line);
            [Conditional("ENABLE_LOGGER")]
            public void Info(string message, string category = null, Exception exception = null, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) => global::Ixtarex.Log.Info(message, category, this.dataRef, exception, file, member, line);
            /// <summary>
            /// A plain line of the component's log, at the info level.
            /// </summary>
            [Conditional("ENABLE_LOGGER")]
            public void Write(string message, string category = null, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) => global::Ixtarex.Log.Info(message, category, this.dataRef, null, file, member, line);
            [Conditional("ENABLE_LOGGER")]
            public void Info<T>(string message, string category = null, Exception exception = null, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) => global::Ixtarex.Log.Info(message, category ?? typeof(T).Name, this.dataRef, exception, file, member, line);
            [Conditional("ENABLE_LOGGER")]
            public void Warning(string message, string category = null, Exception exception = null, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) => global::Ixtarex.Log.Warning(message, category, this.dataRef, exception, file, member, line);
            [Conditional("ENABLE_LOGGER")]
            public void Warning<T>(string message, string category = null, Exception exception = null, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) => global::Ixtarex.Log.Warning(message, category ?? typeof(T).Name, this.dataRef, exception, file, member, line);
            [Conditional("ENABLE_LOGGER")]
            public void Error(string message, string category = null, Exception exception = null, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) => global::Ixtarex.Log.Error(message, category, this.dataRef, exception, file, member, line);
            [Conditional("ENABLE_LOGGER")]
            public void Error<T>(string message, string category = null, Exception exception = null, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) => global::Ixtarex.Log.Error(message, category ?? typeof(T).Name, this.dataRef, exception, file, member, line);
        }

        /// <summary>
        /// This is the name of this component. 
        /// </summary>
        [Browsable(true), Category("000.Component"), TemplateIgnore(true), NodeName]
        public virtual string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.name; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Set this right here so that UpdateActive() doesn't hit an infinite loop
                // unless the name didn't actually change...
                bool isChanged = this.name != value;
                this.name = value;
                if (isChanged)
                {
                    this.UpdateActive();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetName(string newName, bool renameDuplicate = false)
        {
            Contract.Assert(newName != null);
            if (!renameDuplicate && newName.Equals(this.Name))
                return;

            lock (this)
            {
                var index = this.GameObject?.FindAvailableComponentNameIndex(this.GetType(), newName, this.Name);
                string name = index > 0 ? $"{newName} ({index})" : newName;
                this.Name = name;
            }
        }

        GameObject IGameNode.ParentNode => this.GameObject;

        List<GameObject> inputs;

        /// <summary>
        /// The objects that feed the component (a level names them by their paths); none unless set.
        /// </summary>
        public List<GameObject> Inputs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.inputs ?? (this.inputs = new List<GameObject>()); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.inputs = value; }
        }

        [Browsable(false)]
        public GameObject GameObject
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.gameObject; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                if(this.gameObject != null)
                    this.GameObject.ComponentRemoved -= this.OnComponentRemoved;

                this.gameObject = value;

                if(this.gameObject != null)
                    this.GameObject.ComponentRemoved += this.OnComponentRemoved;
            }
        }

        [PassCheckSum]
        public IEnumerable<GameObject> Parents
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                yield return this.GameObject;
                foreach(Prefab prefab in this.GameObject.Parents)
                    yield return prefab;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IEngineFriendComponent.Attach() { this.World.AttachComponent(this); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IEngineFriendComponent.Detach() { this.World.DetachComponent(this); }

        /// <summary>
        /// The object's lock changes what may be edited of the component: it is a change of the
        /// component, told to its Changed subscribers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IEngineFriendComponent.OnLockedChanged()
        {
            this.OnChanged();
            this.changed?.Invoke(this, EventArgs.Empty);
        }

        public World World { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] internal set; }

        [Category("000.Component")]
        public bool Enabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.status.HasFlag(StatusFlags.Enabled); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetStatus(StatusFlags.Enabled, value); }
        }

        /// <summary>
        /// The component is enabled (Enabled).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Enable() { Enabled = true; }

        /// <summary>
        /// The component is disabled (Enabled).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Disable() { Enabled = false; }

        [PassCheckSum]
        private string Path { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.GameObject != null ? this.GameObject.Path + ":" + this.Name : this.Name; } }

        /// <summary>
        /// Where the component stands in the tree at the call (Path); it changes when its object moves.
        /// </summary>
        [Browsable(false), TemplateIgnore]
        public PoolablePath Stack { [MethodImpl(MethodImplOptions.NoInlining)] get { return new PoolablePath(this.Path); } }

        PoolablePath TComponent.Path { [MethodImpl(MethodImplOptions.NoInlining)] get { return new PoolablePath(this.Path); } }

        /// <summary>
        /// A component holds no components and no children.
        /// </summary>
        IEnumerable<Component> TComponent.Components { [MethodImpl(MethodImplOptions.NoInlining)] get { return Enumerable.Empty<Component>(); } }

        IEnumerable<Component> TVObject.Components { [MethodImpl(MethodImplOptions.NoInlining)] get { return Enumerable.Empty<Component>(); } }

        IEnumerable<GameObject> TVObject.Children { [MethodImpl(MethodImplOptions.NoInlining)] get { return Enumerable.Empty<GameObject>(); } }

        /// <summary>
        /// The native object of the component: its own when it has one, else its object's node.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        INativeReference TVObject.ToNativeObject() { return this as INativeReference ?? this.GameObject; }

        /// <summary>
        /// The instance of the pool that made the component's object; null when no pool made it.
        /// </summary>
        PooledInstance TComponent.MyPooledInstance { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.GameObject?.MyPooledInstance; } }

        /// <summary>
        /// How the component's object was made.
        /// </summary>
        PoolableCreationFlags TComponent.CreateFlags { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.GameObject != null ? this.GameObject.CreateFlags : default(PoolableCreationFlags); } }

        /// <summary>
        /// Whether the component is in use or back in its pool's recycle bin (World.SetPoolableState).
        /// </summary>
        [Browsable(false), TemplateIgnore]
        public InternalBaseObject.PoolableActiveState PoolableState { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void OnLockedChanged() => (this as IEngineFriendComponent)?.OnLockedChanged();

        /// <summary>
        /// Is this component only for the current game.
        /// </summary>
        public bool IsGameSpecific { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetExtension(string key, object value) => (this.extensions ?? (this.extensions = new Dictionary<string, object>()))[key] = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnStart() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnPostStart() { }

        /// <summary>
        /// Called when the component, enabled, is taken back out of its pool (World.SetPoolableState).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnEnable() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnStop() { }

        /// <summary>
        /// Called when component instance is created, when component constructor called
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnCreate() { }

        /// <summary>
        /// Calls function on this component as a T; TInfos names the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Function<TInfos, T>(Action<T> function) where T : Component
        {
            function((T)this);
        }

        /// <summary>
        /// Called when the component instance is actually destroyed (not only removed from the list of components)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnDestroy() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnActivate() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnDeactivate() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnEditorUpdate() { }

        /// <summary>
        /// Called when the world pauses, and when it resumes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnPause() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnResume() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnUpdate() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnConstantUpdate() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnPhysicsUpdate() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnPostUpdate() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnBeforeRender(RenderInfo renderInfo) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnRender(RenderInfo renderInfo) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnBefore3DRender(RenderInfo renderInfo) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnAfter3DRender(RenderInfo renderInfo) { }

        private static readonly ConcurrentDictionary<Type, ExecutionOrder> orderTypes = new ConcurrentDictionary<Type, ExecutionOrder>();

        /// <summary>
        /// The first per-frame phase that the component's type overrides, in the order Update,
        /// PhysicsUpdate, ConstantUpdate, Render, Render3DOpaque, Render3DTransparent; None for
        /// none of them.
        /// </summary>
        internal ExecutionOrder OrderType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return orderTypes.GetOrAdd(GetType(), type =>
                {
                    var phases = new[]
                    {
                        Tuple.Create(nameof(OnUpdate), ExecutionOrder.Update),
                        Tuple.Create(nameof(OnPhysicsUpdate), ExecutionOrder.PhysicsUpdate),
                        Tuple.Create(nameof(OnConstantUpdate), ExecutionOrder.ConstantUpdate),
                        Tuple.Create(nameof(OnRender), ExecutionOrder.Render),
                        Tuple.Create(nameof(OnBefore3DRender), ExecutionOrder.Render3DOpaque),
                        Tuple.Create(nameof(OnAfter3DRender), ExecutionOrder.Render3DTransparent),
                    };
                    foreach (var phase in phases)
                    {
                        if (type.GetMethod(phase.Item1, BindingFlags.Instance | BindingFlags.Public).DeclaringType != typeof(Component))
                            return phase.Item2;
                    }
                    return ExecutionOrder.None;
                });
            }
        }

        /// <summary>
        /// The types the component is made as: its class, then each base class down to Component.
        /// </summary>
        internal IEnumerable<Template> Types
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                for (Type type = GetType(); type != typeof(Component).BaseType; type = type.BaseType)
                    yield return new Template(type);
            }
        }

        /// <summary>
        /// The world's synchronization, which carries the component's remote calls.
        /// </summary>
        internal SynchronizationComponent Manager
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return World?.Synchronization; }
        }

        /// <summary>
        /// The world's network: the channels the component's remote calls go over.
        /// </summary>
        internal SynchronizationComponent.CallNetwork Network
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Manager?.Network; }
        }

        /// <summary>
        /// Components sort in scene order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CompareTo(Component other)
        {
            return new GameObject.ComponentSceneOrderComparer().Compare(this, other);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnChanged()
        { }

        public event EventHandler Changed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { this.changed += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { this.changed -= value; }
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateEditors()
        {
            this.OnQueryCreateEditors();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnQueryCreateEditors()
        {
        }

        #region Interface IVolatileObject
        event ValueChangedEventHandler<object> IVolatileObject.ReferenceChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                if (this.referenceChanged != null)
                    throw new InvalidOperationException("NotSupported");

                this.referenceChanged += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                this.referenceChanged -= value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IVolatileObject.OnReferenceChanged(object newReference)
        {
            var target = this.referenceChanged?.Target;
            if (target != null)
            {
                this.referenceChanged.Invoke(target as IVolatileObject, new ValueChangedEventArgs<object>(this, newReference));
            }
        }
        #endregion

        #region Flags
        [Browsable(false), TemplateIgnore(false)]
        public FlagsType Flags
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Contract.Assert(value != this.flags);
                this.flags = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetFlag(FlagsType flag, bool value)
        {
            FlagsType flags = this.flags;
            if (value)
                flags |= flag;
            else
                flags &= ~flag;

            this.Flags = flags;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetStatus(StatusFlags flag, bool value)
        {
            StatusFlags oldValue = this.status;
            StatusFlags newValue = oldValue;
            if (value)
                newValue |= flag;
            else
                newValue &= ~flag;

            if(oldValue != newValue)
            {
                this.status = newValue;
                if (flag == StatusFlags.Enabled)
                {
                    this.Notify(newValue.HasFlag(StatusFlags.Enabled), $"{nameof(this.Enabled)}");
                }
                var args = new StatusChangedArgs
                {
                    OldFlags = oldValue,
                    NewFlags = newValue
                };
                this.onStatusChanged?.Invoke(this, args);
                this.UpdateActive();
            }
        }

        [TemplateIgnore, Browsable(false)]
        public bool CanSave
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetFlag(FlagsType.CanSave, value); }
        }

        [TemplateIgnore, Browsable(false)]
        public bool UpdateOnLoad
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetFlag(FlagsType.UpdateOnLoad, value); }
        }

        [TemplateIgnore, Browsable(false)]
        public bool UpdateOnPause
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.flags.HasFlag(FlagsType.UpdateOnPause); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetFlag(FlagsType.UpdateOnPause, value); }

        }
        #endregion

        #region Property Notifications
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnPropertChanged([CallerMemberName] string propertyName = null)
        {
            // The property's subscribers are told first, by its own name, as Notify tells them.
            this.propertyChanged?.Invoke(this, propertyName);
            this.OnPropertyChanged(propertyName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnPropertyChanged(string propertyName) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Notify<T>(T value, [CallerMemberName] string name = null)
        {
            string fullPath = this.Path + '.' + name;

            if (this.propertyChanged != null)
                this.propertyChanged(this, fullPath);

            this.OnPropertyChanged(fullPath);
        }

        public event PropertyChangedDelegate PropertyChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { this.propertyChanged += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { this.propertyChanged -= value; }
        }

        public delegate void PropertyChangedDelegate(Component sender, string propertyName);
        #endregion

        /// <summary>
        /// The components of type T on the component's object; none when it is on no object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<T> GetComponents<T>() where T : Component
            => this.GameObject?.Components.OfType<T>() ?? Enumerable.Empty<T>();

        /// <summary>
        /// The components of the type on the component's object and its subtree, as an array of that type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Array GetComponentsInChildren(Type type, bool includeInactive)
            => this.GameObject.GetComponentsInChildren(type, includeInactive);

        /// <summary>
        /// The type of the component's property of that name; null when it has none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Type GetPropertyType(string name)
            => new PropertyReference(this, name).PropertyType;

        /// <summary>
        /// Sets the property of that name when the value is of its type; false (nothing set) when
        /// it is not.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetProperty(string name, object value)
        {
            PropertyReference property = new PropertyReference(this, name);
            if (!property.PropertyType.IsInstanceOfType(value))
                return false;
            property.SetValue(this, value);
            return true;
        }

        #region Routed event implementation
        IRoutedEventNode IRoutedEventNode.Parent { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.GameObject; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddHandler<T>(RoutedEvent<T> routedEvent, RoutedEventHandler<T> handler)
            where T : RoutedEventArgs
        {
            (this.handlers ?? (this.handlers = new RoutedEventNodeHandlers())).AddHandler(routedEvent, handler);
            this.source = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveHandler<T>(RoutedEvent<T> routedEvent, RoutedEventHandler<T> handler)
            where T : RoutedEventArgs => this.handlers?.RemoveHandler(routedEvent, handler);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RaiseEvent<T>(RoutedEvent<T> routedEvent, T args)
            where T : RoutedEventArgs => (this.handlers ?? (this.handlers = new RoutedEventNodeHandlers())).RaiseEvent(this, routedEvent, args);

        [MethodImpl(MethodImplOptions.NoInlining)]
        IRoutedEventNodeHandlers IRoutedEventNode.GetRoutedEventNodeHandlers(bool create)
        {
            if (create && this.handlers == null)
                this.handlers = new RoutedEventNodeHandlers();
            return this.handlers;
        }

        public CancellationToken CancellationToken
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (this.source == null)
                    this.source = CancellationTokenSource.CreateLinkedTokenSource(GameObject.GetTokenHierarchy(this));
                return this.source.Token;
            }
        }

        public event Action<Component> Destroying
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { this.destroying += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { this.destroying -= value; }
        }

        public event EventHandler<StatusChangedArgs> OnStatusChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add => this.onStatusChanged += value;

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove => this.onStatusChanged -= value;
        }
        #endregion

        #region GroupTable
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeGroupTable()
        {
            // The table of this component's type in its world: the groups that take the type.
            GroupTable = this.World?.GetGroupTable(this.GetType());
        }

        public ComponentGroupTable GroupTable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { this.groupTable = value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.groupTable; }
        }
        #endregion

        #region Log
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LogGeneric([CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) => global::Ixtarex.Log.Error("Your are using Component.LogGeneric! Edit your LogConfig so it doesn't appear again", "Ixtarex.Unknown", this, null, file, member, line);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void LogGeneric(Exception ex, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) => global::Ixtarex.Log.Error($"Your are using Component.LogGeneric! Edit your LogConfig so it doesn't appear again", "Ixtarex.Unknown", this, ex, file, member, line);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void LogGeneric(string message = null, Exception ex = null, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) => global::Ixtarex.Log.Error($"Your are using Component.LogGeneric! Edit your LogConfig so it doesn't appear again", "Ixtarex.Unknown", this, ex, file, member, line);


        /// <summary>
        /// Contains methods that will add logs to Log
        /// </summary>
        [PassCheckSum]
        public ComponentLog Log { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.log ?? (this.log = new ComponentLog(this)); } }
        #endregion

        #region Internal functions
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void UpdateActive()
        {
            StatusFlags oldStatus = this.status;

            bool value = (this.status & (StatusFlags.Enabled | StatusFlags.Created))
                == (StatusFlags.Enabled | StatusFlags.Created);

            if (value && this.GameObject?.Active != true)
                value = false;

            this.SetStatus(StatusFlags.Active, value);
            if (value != this.Active)
                throw new Exception($"{nameof(StatusFlags.Active)} flag is wrong, {this.status} is set but it should be {(value ? '+' : '-')}{nameof(StatusFlags.Active)}");

            if (oldStatus != this.status)
                this.OnActiveChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnActiveChanged()
        {
            if (this.Active)
                Events.Activate.Invoke(this);
            else
                Events.Deactivate.Invoke(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InvokeCreate()
        {
            this.InitializeGroupTable();

            this.SetStatus(StatusFlags.Created, true);
            this.source = null;
            Events.Create(this);

            if (this.Name == null)
                this.Name = this.GetType().Name;

            if (this.GameObject != null && this.GameObject.FindComponent(c => this.GetType().IsAssignableFrom(c.GetType()) && c.Name == null && c != this) != null)
                this.Name = $"{this.Name} ({this.GameObject.GetComponentCount(this.GetType())-1})";
        }
        
        /// <summary>
        /// Takes the component off its object: it stops and is destroyed (GameObject.RemoveComponent).
        /// </summary>
        public void Destroy()
        {
            GameObject?.RemoveComponent(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InvokeDestroy()
        {
            if (this.Destroyed)
                return;
            this.destroying?.Invoke(this);
            this.destroying = null;
            GameObject owner = this.gameObject;
            World world = this.World;
            this.DetachFromObject();
            this.SetStatus(StatusFlags.Destroyed, true);
            // OnDestroy still reads the object the component was on, and its world.
            this.gameObject = owner;
            this.World = world;
            Events.Destroy(this);
            this.gameObject = null;
            this.World = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InvokeStart()
        {
            this.SetStatus(StatusFlags.Started, true);
            Events.Start(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InvokePostStart()
        {
            this.SetStatus(StatusFlags.PostStarted, true);
            Events.PostStart(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InvokeStop()
        {
            if (!this.Started)
                return;

            var prevStatus = this.status;
            this.SetStatus(StatusFlags.Started, false);
            
            if (prevStatus.HasFlag(StatusFlags.PostStarted))
                this.SetStatus(StatusFlags.PostStarted, false);
            
            Events.Stop(this);
        }
        #endregion

        #region Status flags accessors
        [TemplateIgnore]
        public bool Active { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.status.HasFlag(StatusFlags.Active); } }

        [TemplateIgnore]
        public bool Created { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.status.HasFlag(StatusFlags.Created); } }

        public bool Started { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.status.HasFlag(StatusFlags.Started); } }

        public bool Destroyed { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.status.HasFlag(StatusFlags.Destroyed); } }

        /// <summary>
        /// The engine holds the component natively: it is disposed, not pooled, when its world lets it go.
        /// </summary>
        [TemplateIgnore]
        public bool IsNative { [MethodImpl(MethodImplOptions.NoInlining)] get { return this is INativeReference && this is IDisposable; } }
        #endregion

        #region ITemplateObject implementation
        static ConcurrentDictionary<Type, TObject> defaultTemplates =
            new ConcurrentDictionary<Type, TObject>();

        [Browsable(false), TemplateIgnore]
        TObject ITemplatable.DefaultTemplate { [MethodImpl(MethodImplOptions.NoInlining)] get { return null; } }

        [Browsable(false)]
        public TObject Template { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.template; } }

        [Browsable(false), TemplateIgnore]
        TObject ITemplatable.Template
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.template; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.template = value;
                this.InitTemplate();
                this.OnQueryCreateEditors();
            }
        }

        [Browsable(false), TemplateIgnore]
        ITemplateConverter ITemplatable.TemplateConverter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.templateConverter; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.templateConverter = value; }
        }

        [Browsable(false), TemplateIgnore]
        string ITemplatable.TemplateLayer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.templateLayer; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.templateLayer = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetTemplateOverride(TName name, bool value)
        {
            if (value)
            {
                this.overrides.Add(name);
            }
            else
            {
                this.overrides.Remove(name);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ITemplatable.SetTemplateChild(string name, ITemplatable child)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InitTemplate()
        {
            if (this.Template == null)
            {
                TObject defaultTobj;
                var dt = this.GetType();
                if (!defaultTemplates.TryGetValue(dt, out defaultTobj))
                {
                    defaultTobj = new TObject
                    {
                        [nameof(Component.Name)] = TObject.From(typeof(Component).IsEquivalentTo(this.GetType()) ? null : this.GetType().Name)
                    };
                    defaultTemplates.AddOrUpdate(dt, defaultTobj, (k, v) => defaultTobj);
                }

                var extensions = this.extensions?.Where(kvp => this.overrides.Add(new TName(kvp.Key))).ToList();
                if (extensions != null && !extensions.Any())
                    extensions = null;

                if (defaultTobj.Count != 0 || extensions != null)
                {
                    if (this.Template == null)
                        this.template = new TObject();

                    foreach(var kvp in defaultTobj)
                    {
                        this.template[kvp.Name] = kvp;
                    }

                    if (extensions != null)
                    {
                        foreach (var kvp in extensions)
                        {
                            this.template[new TName(kvp.Key)] = TObject.From(kvp.Value);
                        }
                    }
                }
            }
        }
        #endregion

        static Component()
        {
        }

        /// <summary>
        /// A component starts enabled.
        /// </summary>
        protected Component()
        {
            this.status = StatusFlags.Enabled;
        }

        private void OnComponentRemoved(Component c)
        {
            c.Enabled = true;
        }

        private void NotifyEnabledChanged(object sender, StatusChangedArgs args)
        {
            this.Notify(args.NewFlags.HasFlag(StatusFlags.Enabled), $"{nameof(this.Enabled)}");
        }

        /// <summary>
        /// Through the interface, the component's SetFastValue (a subclass's override included).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            SetFastValue(token, level, value);
        }

        /// <summary>
        /// Public and virtual, so a subclass that lists IFastAccess again reaches it through base.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetFastValue(int token, int level, object value)
        {
            switch(token)
            {
                case 0x7445:
                {
                    switch(level)
                    {
                        case 0x2e5f65:
                            this.Name = (string)value;
                            break;
                    }
                    break;
                }
            }
        }
            /// <summary>
        /// The member that SetFastValue sets under the same token and level; null for any other.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual object GetFastValue(int token, int level)
        {
            if (token == 0x7445 && level == 0x2e5f65)
                return this.Name;
            return null;
        }

        /// <summary>
        /// The component's OnUpdate is no longer called by its world.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void UnregisterUpdate()
        {
            World?.UnregisterUpdate(this);
        }

        /// <summary>
        /// The first component of type T on this component's object or, going up, on one of its
        /// parents; null when none has one.
        /// </summary>
        public T GetEntityComponentInParents<T>() where T : Component
        {
            for (GameObject entity = GameObject; entity != null; entity = entity.Parent)
            {
                if (entity.FindComponent(component => component is T) is T found)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Takes the component off its game object's list, which detaches it from the world.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void DetachFromObject()
        {
            if (this.GameObject != null)
                ((IEngineFriendObject)this.GameObject).DetachComponent(this);
        }

        /// <summary>
        /// Told by the component list it joins or leaves: the owner is the game object of the
        /// list, null once the component is off it. A component leaving its object leaves active
        /// first, its OnDeactivate still reaching the object and its world.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void OnNotifyParent(IComponentCollectionObserver owner)
        {
            if (owner == null && this.Active)
            {
                StatusFlags oldStatus = this.status;
                this.status &= ~StatusFlags.Active;
                this.onStatusChanged?.Invoke(this, new StatusChangedArgs { OldFlags = oldStatus, NewFlags = this.status });
                this.OnActiveChanged();
            }
            this.GameObject = owner as GameObject;
            this.source = null;
        }

        /// <summary>
        /// The first component of the component's object that is a T (of the object's subtree too
        /// when recursive); null when it has none or the component is on no object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public T GetComponent<T>(bool recursive = false) where T : class
            => this.GameObject?.GetComponent<T>(recursive);

        /// <summary>
        /// The component's properties are locked while its object is (GameObject.Locked): a
        /// change to them is not acted on.
        /// </summary>
        protected bool LockProperties
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.GameObject != null && this.GameObject.Locked; }
        }

        /// <summary>
        /// A component's class as a stream names it: its Type when the program has it, else its
        /// assembly and class names.
        /// </summary>
        public class Unresolved
        {
            public Type Type { get; set; }
            public string AssemblyName { get; set; }
            public string ClassName { get; set; }
        }

        /// <summary>
        /// The world transform of the component's object.
        /// </summary>
        public Transform Transformation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new Transform { Position = this.GameObject.WorldPosition }; }
        }

        /// <summary>
        /// The object's world transform; with useLerp, as it is drawn between two fixed steps. The
        /// engine moves an object in place at each step, so both are the object's own transform.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Transform GetTransformation(bool useLerp = true)
        {
            return this.Transformation;
        }

        /// <summary>
        /// A new empty object of that name, made a child of the component's object at the position.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected GameObject CreateObject(string name, Vector3 position)
        {
            GameObject created = this.GameObject.CreateChild(name);
            created.LocalPosition = position;
            return created;
        }

        /// <summary>
        /// The id of the world the component is in; 0 while it is in none.
        /// </summary>
        public int InstanceId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.World != null ? this.World.Id : 0; }
        }

        /// <summary>
        /// The component drops its update policy, the group table of its type in its world
        /// (GroupTable): a component taken out of its world.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearPolicies()
        {
            GroupTable = null;
        }

        /// <summary>
        /// A component that holds a native object of its own (IsNative) ends, stopped and
        /// destroyed, and releases its native object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FinalizeAndDispose()
        {
            InvokeStop();
            InvokeDestroy();
            (this as IDisposable)?.Dispose();
        }

        /// <summary>
        /// The actor of the nearest object above the component's (its parent first); null when
        /// none of them holds one.
        /// </summary>
        public ActorComponent ActorComponent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.GameObject?.Parent?.GetWorldComponents<ActorComponent>().FirstOrDefault(); }
        }

        /// <summary>
        /// One update of the component, as a frame of its world runs it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Update()
        {
            Events.Update(this);
        }

        /// <summary>
        /// Whether several components of this type may stand on one object (the messaging
        /// components allow it).
        /// </summary>
        protected bool allowMultipleInstances;

        /// <summary>
        /// The first component that is a T on the nearest object above the component's (its
        /// parent first); null when none of them holds one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public T GetComponentInAncestors<T>() where T : class
        {
            for (GameObject ancestor = this.GameObject?.Parent; ancestor != null; ancestor = ancestor.Parent)
            {
                T component = ancestor.GetComponent<T>();
                if (component != null)
                    return component;
            }
            return null;
        }

        /// <summary>
        /// A component stands as true in a condition where there is one (not null); only in a
        /// condition, as it converts to no bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator true(Component component)
        {
            return (object)component != null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator false(Component component)
        {
            return (object)component == null;
        }
    }
}
