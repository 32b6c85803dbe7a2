using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Aspects;

namespace Ixtarex.Engine {
	/// <summary>
	/// Managed side of a native scene node; the DebuggerDisplay string "{Path}" runs Path whenever
	/// the object is shown in the debugger, and the compiler does not check that the string names a
	/// real member.
	/// </summary>
	[ScriptableAttribute]
	[DebuggerDisplay("{Path}")]
	[FastAccess]
	public class GameObject : IRoutedEventNode, ITemplatable, IGameNode, IVolatileObject, IEngineFriendObject, IGameObjectCollectionObserver, IComponentCollectionObserver, ITraversable<GameObject>, IDisposable, INativeReference, IFastAccess {
		/// <summary>
		/// Progress marks for the phases named, in rising order: 0.7, then 0.8, then 0.9. A new
		/// phase placed between them needs a value that keeps the order.
		/// </summary>
		private const float progressAfterTemplate = 0.7f;
		private const float progressAfterCreate = 0.8f;
		private const float progressAfterStart = 0.9f;

		private EventHandler changedHandler;
		private RoutedEventNodeHandlers handlers;
		private EventHandler<ComponentListItemArgs> componentAddedHandler;
		private EventHandler<ComponentListItemArgs> componentRemovedHandler;
		private EventHandler<GameObjectListItemArgs> gameObjectAddedHandler;
		private EventHandler<GameObjectListItemArgs> gameObjectRemovedHandler;

		/// <summary>
		/// Static, so every GameObject shares one default template.
		/// </summary>
		private static TObject defaultTemplate;
		private TObject template;
		private string templateLayer;
		/// <summary>
		/// This is a set, so marking the same name twice leaves a single entry.
		/// </summary>
		private HashSet<TName>	overrides;
		private ITemplateConverter templateConverter;
		private const int MaxDepth = 128;
		private int cachedIndex;
		private World world;

		private StatusFlags statusFlags;
		private FlagsType flags;
		private string name;
		private ObservableComponentList components;
		private ObservableGameObjectList children;
		private GameObject parent;
		private SceneNodeUserData sceneNodeUserData;
		private string renderLayers;
		private ValueChangedEventHandler<object> referenceChanged;

		[TemplateIgnore]
		private IntPtr self;
		private Action disposingHandler;
		private bool autoDestroy;
		private bool disposed;

		/// <summary>
		/// Stored in a byte, so each flag must be a distinct power of two no larger than 128, and
		/// 128 is the only bit still free. Combined values add up: EditorOnly | Pickable is 1 + 32
		/// = 33.
		/// </summary>
		[Flags]
		public enum FlagsType : byte {
			EditorOnly = 1,
			CanSave = 2,
			KeepOnLoad = 4,
			Pooled = 8,
			IsSceneRoot = 16,
			Pickable = 32,
			Unordered = 64,
		}

		/// <summary>
		/// Stored in a short, so flags up to 16384 stay positive; after Rooted (256) there is room
		/// for six more bits, from 512 to 16384. For example, Enabled | Active is 1 + 4 = 5.
		/// </summary>
		[Flags]
		public enum StatusFlags : short {
			Enabled = 1,
			Locked = 2,
			Active = 4,
			Started = 8,
			PostStarted = 16,
			Created = 32,
			Destroyed = 64,
			SuspendCreate = 128,
			Rooted = 256,
		}

		/// <summary>
		/// Translate and Rotate default to World, so a caller who wants the object's own axes must
		/// pass Object.
		/// </summary>
		public enum Space {
			World,
			Object
		}

		public delegate void CreateChildFunction(
			IntPtr bindToSceneNode);

		public delegate bool ChildIsAlreadyCreatedFunction(
			IntPtr sceneNode);

		public delegate void CreateComponentFunction(
			String typeName,
			IntPtr bindToSceneNode);

		/// <summary>
		/// Every entry point resolves against "__Internal", meaning symbols linked into the running
		/// process rather than a separate library, and uses cdecl; each instance call passes the
		/// native object pointer as its first argument.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "GameObject_Destruct", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameObject_Destruct(IntPtr self);

		[DllImport("__Internal", EntryPoint = "GameObject_Construct", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern IntPtr GameObject_Construct();

		/// <summary>
		/// keepChildren is sent as one byte, under the same rule as the other bool entry points in
		/// this class.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "GameObject_BindToExistingSceneNode_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern void GameObject_BindToExistingSceneNode_private(IntPtr self, IntPtr sceneNode, [MarshalAs(UnmanagedType.U1)] bool keepChildren);

		[DllImport("__Internal", EntryPoint = "GameObject_BindToNewSceneNode_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern void GameObject_BindToNewSceneNode_private(IntPtr self, IntPtr world);

		[DllImport("__Internal", EntryPoint = "GameObject_OnParentChanged_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern void GameObject_OnParentChanged_private(IntPtr self, IntPtr newParent);

		[DllImport("__Internal", EntryPoint = "GameObject_OnNameChanged_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern void GameObject_OnNameChanged_private(IntPtr self, string name);

		[DllImport("__Internal", EntryPoint = "GameObject_GetSceneNodeUserData_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern IntPtr GameObject_GetSceneNodeUserData_private(IntPtr self);

		[DllImport("__Internal", EntryPoint = "GameObject_SetSceneNodeUserData", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern void GameObject_SetSceneNodeUserData(IntPtr self, IntPtr userData);

		/// <summary>
		/// count must match the number of entries behind goList; a larger count lets native code
		/// read past the memory the caller supplied.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "GameObject_SetTransforms", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameObject_SetTransforms(IntPtr goList, IntPtr worldTransform, int count);

		[DllImport("__Internal", EntryPoint = "GameObject_SetLocalPosition_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern void GameObject_SetLocalPosition_private(IntPtr self, IntPtr value);

		/// <summary>
		/// These getters return void and write their result through ret, so ret must point at
		/// writable memory big enough for the value read back; the setters take their input the
		/// same way, through value.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "GameObject_GetLocalPosition_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern void GameObject_GetLocalPosition_private(IntPtr self, IntPtr ret);

		[DllImport("__Internal", EntryPoint = "GameObject_SetLocalRotation_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern void GameObject_SetLocalRotation_private(IntPtr self, IntPtr value);

		[DllImport("__Internal", EntryPoint = "GameObject_GetLocalRotation_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern void GameObject_GetLocalRotation_private(IntPtr self, IntPtr ret);

		[DllImport("__Internal", EntryPoint = "GameObject_SetLocalScale_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern void GameObject_SetLocalScale_private(IntPtr self, IntPtr value);

		[DllImport("__Internal", EntryPoint = "GameObject_GetLocalScale_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern void GameObject_GetLocalScale_private(IntPtr self, IntPtr ret);

		/// <summary>
		/// U1 makes the bool cross as a single byte; the default marshalling for bool is four
		/// bytes, so removing the attribute would make the native side read the wrong width.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "GameObject_SetEnabled_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern void GameObject_SetEnabled_private(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);

		/// <summary>
		/// The return value crosses as one byte too; this attribute and the native bool must stay
		/// the same size.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "GameObject_IsEnabled_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		[return: MarshalAs(UnmanagedType.U1)] 
		private static extern bool GameObject_IsEnabled_private(IntPtr self);

		[DllImport("__Internal", EntryPoint = "GameObject_UpdateWorldTransform", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern void GameObject_UpdateWorldTransform(IntPtr self);

		[DllImport("__Internal", EntryPoint = "GameObject_SetWorldPosition_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern void GameObject_SetWorldPosition_private(IntPtr self, IntPtr value);

		[DllImport("__Internal", EntryPoint = "GameObject_GetWorldPosition_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern void GameObject_GetWorldPosition_private(IntPtr self, IntPtr ret);

		[DllImport("__Internal", EntryPoint = "GameObject_SetWorldScale_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern void GameObject_SetWorldScale_private(IntPtr self, IntPtr value);

		[DllImport("__Internal", EntryPoint = "GameObject_GetWorldScale_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern void GameObject_GetWorldScale_private(IntPtr self, IntPtr ret);

		[DllImport("__Internal", EntryPoint = "GameObject_SetWorldRotation_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern void GameObject_SetWorldRotation_private(IntPtr self, IntPtr value);

		[DllImport("__Internal", EntryPoint = "GameObject_GetWorldRotation_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern void GameObject_GetWorldRotation_private(IntPtr self, IntPtr ret);

		[DllImport("__Internal", EntryPoint = "GameObject_ObjectToWorld", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern void GameObject_ObjectToWorld(IntPtr self, IntPtr vector3, IntPtr ret);

		/// <summary>
		/// count must not exceed the number of vectors stored behind the vectors pointer; the same
		/// holds for the other batch calls that take a count.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "GameObject_ObjectToWorld_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern void GameObject_ObjectToWorld_private(IntPtr self, IntPtr vectors, int count);

		[DllImport("__Internal", EntryPoint = "GameObject_RotateObjectToWorld_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern void GameObject_RotateObjectToWorld_private(IntPtr self, IntPtr vectors, int count);

		[DllImport("__Internal", EntryPoint = "GameObject_WorldToObject", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern void GameObject_WorldToObject(IntPtr self, IntPtr vector3, IntPtr ret);

		[DllImport("__Internal", EntryPoint = "GameObject_RotateObjectToWorld", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern void GameObject_RotateObjectToWorld(IntPtr self, IntPtr vector3, IntPtr ret);

		[DllImport("__Internal", EntryPoint = "GameObject_RotateWorldToObject", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern void GameObject_RotateWorldToObject(IntPtr self, IntPtr vector3, IntPtr ret);

		[DllImport("__Internal", EntryPoint = "GameObject_WorldToObject_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern void GameObject_WorldToObject_private(IntPtr self, IntPtr vectors, int count);

		[DllImport("__Internal", EntryPoint = "GameObject_GetColladaMaterial_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern IntPtr GameObject_GetColladaMaterial_private(IntPtr self,string name);

		/// <summary>
		/// The result comes back as a one-byte bool, like the other bool returns in this class.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "GameObject_SetColladaMaterial_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		[return: MarshalAs(UnmanagedType.U1)] 
		private static extern bool GameObject_SetColladaMaterial_private(IntPtr self,string name, IntPtr material);

		[DllImport("__Internal", EntryPoint = "GameObject_GetNodeNameId", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern IntPtr GameObject_GetNodeNameId(IntPtr self);

		[DllImport("__Internal", EntryPoint = "GameObject_GetNodeId", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern IntPtr GameObject_GetNodeId(IntPtr self);

		[DllImport("__Internal", EntryPoint = "GameObject_SetNodeId", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern void GameObject_SetNodeId(IntPtr self, String uid);

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void InitGameObject(GameObject gameObject, GameObject parent, string name, Vector3? position, Quaternion? rotation, CreateOptions options, bool enable) {
		}

		public class GameObjectSceneOrderComparer : IComparer<GameObject> {
			private int indicesCount1;
			private int[] indices1;
			private int indicesCount2;
			private int[] indices2;

			/// <summary>
			/// Both buffers start with 128 entries, the same figure as MaxDepth, and both counts
			/// start at zero.
			/// </summary>
			public GameObjectSceneOrderComparer() {
				indicesCount1 = 0;
				indices1 = new int[128];
				indicesCount2 = 0;
				indices2 = new int[128];
			}
		}

		/// <summary>
		/// Each component comparer creates a scene-order comparer of its own, so no other comparer
		/// instance shares its buffers.
		/// </summary>
		public class ComponentSceneOrderComparer : IComparer<Component> {
			private GameObjectSceneOrderComparer gameObjectComparer;

			public ComponentSceneOrderComparer() {
				this.gameObjectComparer = new GameObjectSceneOrderComparer();
			}
		}

		public class GameObjectFlags {
			private GameObject gameObject;

			/// <summary>
			/// The constructor is private, so only code inside GameObjectFlags itself can create an
			/// instance.
			/// </summary>
			private GameObjectFlags(GameObject gameObject) {
				this.gameObject = gameObject;
			}

			/// <summary>
			/// The indexer can only be set. Writes go through SetFlag instead of touching the
			/// field, while Value reads the stored bits directly.
			/// </summary>
			public bool this[FlagsType flag] {
				set {
					this.gameObject.SetFlag(flag, value);
				}
			}

			public FlagsType Value {
				get {
					return this.gameObject.flags;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Destroy() {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GameObject_Disposing() {
		}

		// notification from ObservableGameObjectCollection
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IGameObjectCollectionObserver.OnItemAdded(ObservableGameObjectCollection sender, GameObject item, int index) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IGameObjectCollectionObserver.OnItemRemoved(ObservableGameObjectCollection sender, GameObject item, int index) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IGameObjectCollectionObserver.OnBeforeItemAdded(ObservableGameObjectCollection sender, GameObject item, int index) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IGameObjectCollectionObserver.OnBeforeItemRemoved(ObservableGameObjectCollection sender, GameObject item, int index) {
		}

		// notification from ObservableComponentCollection
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IComponentCollectionObserver.OnItemAdded(ObservableComponentCollection sender, Component item, int index) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IComponentCollectionObserver.OnItemRemoved(ObservableComponentCollection sender, Component item, int index) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IComponentCollectionObserver.OnBeforeItemAdded(ObservableComponentCollection sender, Component item, int index) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IComponentCollectionObserver.OnBeforeItemRemoved(ObservableComponentCollection sender, Component item, int index) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void local_OnAnyObjectAdded(GameObjectListItemArgs e) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void local_OnAnyObjectRemoved(GameObjectListItemArgs e) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RaiseAllChildrenEvents(ChildItemDelegate gameObjectHandler, ComponentItemDelegate componentHandler, bool reversed) {
		}

		// Changed
		public event EventHandler Changed {
			[MethodImpl(MethodImplOptions.NoInlining)]
			add {
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove {
			}
		}

		// Events
		IRoutedEventNode IRoutedEventNode.Parent {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddHandler<T>(RoutedEvent<T> routedEvent, RoutedEventHandler<T> handler) where T : RoutedEventArgs {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveHandler<T>(RoutedEvent<T> routedEvent, RoutedEventHandler<T> handler) where T : RoutedEventArgs {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RaiseEvent<T>(RoutedEvent<T> routedEvent, T args) where T : RoutedEventArgs {
		}

		// AnyChildComponentAdded
		private event EventHandler<ComponentListItemArgs> anyChildComponentAdded {
			[MethodImpl(MethodImplOptions.NoInlining)]
			add {
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove {
			}
		}

		public event EventHandler<ComponentListItemArgs> AnyChildComponentAdded {
			[MethodImpl(MethodImplOptions.NoInlining)]
			add {
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove {
			}
		}

		// AnyChildComponentRemoved
		private event EventHandler<ComponentListItemArgs> anyChildComponentRemoved {
			[MethodImpl(MethodImplOptions.NoInlining)]
			add {
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove {
			}
		}

		public event EventHandler<ComponentListItemArgs> AnyChildComponentRemoved {
			[MethodImpl(MethodImplOptions.NoInlining)]
			add {
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove {
			}
		}

		// AnyChildGameObjectAdded
		private event EventHandler<GameObjectListItemArgs> anyChildGameObjectAdded {
			[MethodImpl(MethodImplOptions.NoInlining)]
			add {
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove {
			}
		}

		public event EventHandler<GameObjectListItemArgs> AnyChildGameObjectAdded {
			[MethodImpl(MethodImplOptions.NoInlining)]
			add {
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove {
			}
		}

		// AnyChildGameObjectRemoved
		private event EventHandler<GameObjectListItemArgs> anyChildGameObjectRemoved {
			[MethodImpl(MethodImplOptions.NoInlining)]
			add {
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove {
			}
		}

		public event EventHandler<GameObjectListItemArgs> AnyChildGameObjectRemoved {
			[MethodImpl(MethodImplOptions.NoInlining)]
			add {
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove {
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnAnyChildComponentAdded(ComponentListItemArgs args) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnAnyChildComponentRemoved(ComponentListItemArgs args) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnAnyChildGameObjectAdded(GameObjectListItemArgs args) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnAnyChildGameObjectRemoved(GameObjectListItemArgs args) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal virtual void BindToSceneNode(IntPtr sceneNode) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void BindToExistingSceneNode(IntPtr sceneNode, bool keepChildren) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal virtual void RelinkNativeParent() {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void UpdateActive(bool forceRootUpdate = false) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnCreate(IProgress<float> progress = null) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnDestroy() {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void OnStart(IProgress<float> progress = null) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void OnPostStart(IProgress<float> progress = null) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void OnStop() {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void FinishCreate(IProgress<float> progress = null) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Uncreate() {
		}

		// Active
		[TemplateIgnore]
		public bool Active {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		[TemplateIgnore]
		public bool Destroyed {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		// Template
		[MethodImpl(MethodImplOptions.NoInlining)]
		void InitTemplate() {
		}

		[Browsable(false), TemplateIgnore]
		public bool IsSceneRoot {
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set {
			}
		}

		[Browsable(false), TemplateIgnore]
		public TObject DefaultTemplate {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		[Browsable(false)]
		public TObject Template {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		[Browsable(false), TemplateIgnore]
		TObject ITemplatable.Template {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnTemplateChanged(TNode oldTemplate, TNode newTemplate) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ReplaceObjectByTemplate(TObject overrideTemplate) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void template_BaseChanged(TNode oldReference, TNode newReference) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void template_ReferenceChanged(TNode oldReference, TNode newReference) {
		}

		[Browsable(false), TemplateIgnore]
		string ITemplatable.TemplateLayer {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetTemplateOverride(TName name, bool value) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ITemplatable.SetTemplateChild(string name, ITemplatable child) {
		}

		[Browsable(false), TemplateIgnore]
		ITemplateConverter ITemplatable.TemplateConverter {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		GameObject(World world) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		GameObject(World world, IntPtr sceneNode) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void InitNative(IntPtr sceneNode) {
		}

		public string Path {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		// components

		[Browsable(false)]
		public IEnumerable<Component> Components {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		[Browsable(false)]
		public int ComponentsCount {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveComponent(Component component) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveComponent<T>() where T : Component {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveComponents<T>() where T : Component {
		}

		// notification from IEngineFriendObject
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IEngineFriendObject.DetachComponent(Component component) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IEngineFriendObject.AttachComponent(Component component) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveAllComponents() {
		}

		[Browsable(false)]
		public IEnumerable<Component> AllComponents {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		[Browsable(false)]
		public IEnumerable<Component> AllActiveComponents {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CollectAllActiveComponents(ICollection<Component> collection, Func<Component, bool> predicate = null) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetComponentIndex(Component component, int index) {
		}

		// Children

		[Browsable(false), Scriptable]
		public IEnumerable<GameObject> Children {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		[Browsable(false)]
		public int ChildrenCount {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		[Browsable(false)]
		public IEnumerable<GameObject> AllChildren {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		// Utility
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DebugLog(int indent = 0) {
		}

		[AllowEmpty(false), TemplateIgnore, NodeName, Category("000.Game Object"), Description("Object's name.\nThe engine and some components might use the name to reference objects.")]
		public string Name {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetName(string newName, RenameMode mode = RenameMode.Default) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void MakeNameUnique(RenameMode mode = RenameMode.Default) {
		}

		public IEnumerable<IGameNode> Nodes {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		[Category("000.Game Object"), Description("Set if the object, its children and components are enabled.\nDisabled objects will not be visible and won't get updated.")]
		public bool Enabled {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetVisibleDebug(bool visible) {
		}

		GameObject IGameNode.ParentNode {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		[Category("000.Game Object"), Description("Locks the object and prevent it from being edited.")]
		public bool Locked {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		[Browsable(false), TemplateIgnore]
		public GameObject Parent {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		// ChildIndex
		[Browsable(false), TemplateIgnore]
		public int ChildIndex {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		[Browsable(false)]
		public IEnumerable<GameObject> Parents {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		// ParentsAndSelf
		public IEnumerable<GameObject> ParentsAndSelf {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		// Scene
		[Browsable(false), TemplateIgnore]
		public World World {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		// Transforms

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Translate(Vector3 translation, Space space = Space.World) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Rotate(Quaternion rotation, Space space = Space.World) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void BeginTransformUpdate() {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EndTransformUpdate() {
		}

		[Category("010.Transforms"), Description("Object local translation, relative to it's parent.")]
		public Vector3 LocalPosition {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		[Category("010.Transforms"), Description("Object local rotation quaternion, relative to it's parent.")]
		public Quaternion LocalRotation {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		[Browsable(false), TemplateIgnore]
		public Transform WorldTransform {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		[Category("010.Transforms"), Description("Object local scale, relative to it's parent.")]
		public Vector3 LocalScale {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		/// <summary>
		/// TemplatePropertyDependency names LocalPosition by a string literal, so renaming that
		/// property without changing the literal breaks the link and raises no compile error.
		/// </summary>
		[Category("010.Transforms"), Description("Object translation, relative to the world.")]
		[TemplateIgnore, TemplatePropertyDependency("LocalPosition")]
		public Vector3 WorldPosition {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		/// <summary>
		/// LocalRotation is also named by a string here, so it follows the same rename rule as
		/// WorldPosition.
		/// </summary>
		[Category("010.Transforms"), Description("Object rotation quaternion, relative to the world.")]
		[TemplateIgnore, TemplatePropertyDependency("LocalRotation")]
		public Quaternion WorldRotation {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ObjectToObject(GameObject targetSpace, Vector3[] vectors) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ObjectToWorld(Vector3[] vectors) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RotateObjectToWorld(Vector3[] vectors) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WorldToObject(Vector3[] vectors) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetFlag(FlagsType flag, bool value) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetStatus(StatusFlags flag, bool value) {
		}

		// Flags
		[TemplateIgnore, Browsable(false)]
		public bool KeepOnLoad {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		[TemplateIgnore, Browsable(false)]
		public bool EditorOnly {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		[TemplateIgnore, Browsable(false)]
		public bool Pickable {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		[TemplateIgnore, Browsable(false)]
		public bool CanSave {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		// OnFlagsChanged
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnFlagsChanged(FlagsType oldFlags, FlagsType newFlags) {
		}

		// OnChanged
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnChanged() {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnLockedChanged() {
		}

		[Browsable(false)]
		[TemplateIgnore(false)]
		public FlagsType Flags {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		// SceneNode
		public SceneNodeUserData SceneNodeUserData {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		// RenderLayers

		public string RenderLayers {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnRenderLayersChanged() {
		}

		// IVolatileObject implementation

		event ValueChangedEventHandler<object> IVolatileObject.ReferenceChanged {
			[MethodImpl(MethodImplOptions.NoInlining)]
			add {
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove {
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IVolatileObject.OnReferenceChanged(object newReference) {
		}

		// INativeReference implementation
		[TemplateIgnore]
		IntPtr INativeReference.Self {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		protected event Action Disposing {
			[MethodImpl(MethodImplOptions.NoInlining)]
			add {
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove {
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void CloseHandle() {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose() {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative() {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void BindToExistingSceneNode_private(IntPtr sceneNode, [MarshalAs(UnmanagedType.U1)] bool keepChildren) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void BindToNewSceneNode_private(IntPtr world) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnParentChanged_private(IntPtr newParent) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnNameChanged_private(string name) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetSceneNodeUserData(IntPtr userData) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetTransforms(IntPtr goList, IntPtr worldTransform, int count) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetEnabled_private([MarshalAs(UnmanagedType.U1)] bool value) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateWorldTransform() {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void ObjectToWorld_private(IntPtr vectors, int count) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void RotateObjectToWorld_private(IntPtr vectors, int count) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void WorldToObject_private(IntPtr vectors, int count) {
		}

		protected Vector3 LocalPosition_private {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		protected Vector3 WorldPosition_private {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		protected Vector3 LocalScale_private {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		protected Vector3 WorldScale_private {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		public string NodeId {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		protected IntPtr SceneNodeUserData_private {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		protected Quaternion WorldRotation_private {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		public string NodeNameId {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		protected Quaternion LocalRotation_private {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleComponent(Component component) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value) {
		}

	}
}
