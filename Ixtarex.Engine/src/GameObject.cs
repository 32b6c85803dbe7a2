using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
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
	public class GameObject : IRoutedEventNode, ITemplatable, IGameNode, IVolatileObject, IEngineFriendObject, IGameObjectCollectionObserver, IComponentCollectionObserver, ITraversable<GameObject>, IDisposable, INativeReference, IFastAccess, IGroup, TComponent, TVObject {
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
		internal ObservableComponentList components;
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
		private Action<Component> componentAdded;
		private Action<Component> componentRemoved;
		private CancellationTokenSource cancellation;
		private int referenceChangeRegistrations;
		private static int lastId;
		private int id = Interlocked.Increment(ref lastId);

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
			/// <summary>
			/// The last free bit, set when the object's destroy starts; being destroyed and
			/// destroyed share it.
			/// </summary>
			Destroying = 128,
			Destroyed = Destroying,
			/// <summary>
			/// The world's root object (World.Root).
			/// </summary>
			Root = IsSceneRoot,
			Serializable = CanSave,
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

		[DllImport("__Internal", EntryPoint = "GameObject_SetPositionOffset_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern void GameObject_SetPositionOffset_private(IntPtr self, IntPtr value);

		[DllImport("__Internal", EntryPoint = "GameObject_GetPositionOffset_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern void GameObject_GetPositionOffset_private(IntPtr self, IntPtr ret);

		[DllImport("__Internal", EntryPoint = "GameObject_SetRotationOffset_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern void GameObject_SetRotationOffset_private(IntPtr self, IntPtr value);

		[DllImport("__Internal", EntryPoint = "GameObject_GetRotationOffset_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern void GameObject_GetRotationOffset_private(IntPtr self, IntPtr ret);

		[DllImport("__Internal", EntryPoint = "GameObject_SetScaleOffset_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern void GameObject_SetScaleOffset_private(IntPtr self, IntPtr value);

		[DllImport("__Internal", EntryPoint = "GameObject_GetScaleOffset_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] 
		private static extern void GameObject_GetScaleOffset_private(IntPtr self, IntPtr ret);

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

			/// <summary>
			/// Scene order: a parent before its children, siblings in list order, as a depth-first
			/// walk from the root meets them. Objects of separate trees keep a fixed but arbitrary
			/// order.
			/// </summary>
			public int Compare(GameObject x, GameObject y) {
				if (ReferenceEquals(x, y))
					return 0;
				indicesCount1 = Fill(x, indices1);
				indicesCount2 = Fill(y, indices2);
				for (int i = 0; i < indicesCount1 && i < indicesCount2; i++) {
					if (indices1[i] != indices2[i])
						return indices1[i].CompareTo(indices2[i]);
				}
				if (indicesCount1 != indicesCount2)
					return indicesCount1.CompareTo(indicesCount2);
				return RuntimeHelpers.GetHashCode(x).CompareTo(RuntimeHelpers.GetHashCode(y));
			}

			/// <summary>
			/// The child indices from the root down to the object, in the buffer; the count is
			/// returned.
			/// </summary>
			static int Fill(GameObject gameObject, int[] indices) {
				int depth = 0;
				for (var node = gameObject; node.parent != null && depth < MaxDepth; node = node.parent)
					depth++;
				int count = depth;
				for (var node = gameObject; node.parent != null && depth > 0; node = node.parent)
					indices[--depth] = node.parent.children.IndexOf(node);
				return count;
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

			/// <summary>
			/// Components follow the scene order of their objects, then their place in the
			/// object's list.
			/// </summary>
			public int Compare(Component x, Component y) {
				if (ReferenceEquals(x, y))
					return 0;
				if (x.GameObject != null && y.GameObject != null) {
					if (x.GameObject != y.GameObject)
						return gameObjectComparer.Compare(x.GameObject, y.GameObject);
					int order = x.GameObject.components.IndexOf(x).CompareTo(y.GameObject.components.IndexOf(y));
					if (order != 0)
						return order;
				}
				return RuntimeHelpers.GetHashCode(x).CompareTo(RuntimeHelpers.GetHashCode(y));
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
			// Stop, then destroy the subtree and the components, then leave the parent and
			// release the native object.
			if (Destroyed)
				return;
			OnStop();
			OnDestroy();
			if (parent != null)
				parent.children.Remove(this);
			((IDisposable)this).Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GameObject_Disposing() {
		}

		// notification from ObservableGameObjectCollection
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IGameObjectCollectionObserver.OnItemAdded(ObservableGameObjectCollection sender, GameObject item, int index) {
			var args = new GameObjectListItemArgs((ObservableGameObjectList)sender, this, item);
			OnAnyChildGameObjectAdded(args);
			if (world != null)
				world.OnAnyObjectAdded(args);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IGameObjectCollectionObserver.OnItemRemoved(ObservableGameObjectCollection sender, GameObject item, int index) {
			var args = new GameObjectListItemArgs((ObservableGameObjectList)sender, this, item);
			OnAnyChildGameObjectRemoved(args);
			if (world != null)
				world.OnAnyObjectRemoved(args);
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
			// The list has made this object the component's owner; the component joins the
			// world, then catches up with the object's lifecycle.
			item.World = world;
			if (world != null)
				((IEngineFriendComponent)item).Attach();
			if (Created && !item.Created)
				item.InvokeCreate();
			item.UpdateActive();
			if (Started && !item.Started)
				item.InvokeStart();
			if (PostStarted)
				item.InvokePostStart();
			var args = new ComponentListItemArgs((ObservableComponentList)sender, this, item);
			componentAdded?.Invoke(item);
			OnAnyChildComponentAdded(args);
			if (world != null)
				world.OnAnyComponentAdded(args);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IComponentCollectionObserver.OnItemRemoved(ObservableComponentCollection sender, Component item, int index) {
			if (item.World != null)
				((IEngineFriendComponent)item).Detach();
			item.World = null;
			var args = new ComponentListItemArgs((ObservableComponentList)sender, this, item);
			componentRemoved?.Invoke(item);
			OnAnyChildComponentRemoved(args);
			if (world != null)
				world.OnAnyComponentRemoved(args);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IComponentCollectionObserver.OnBeforeItemAdded(ObservableComponentCollection sender, Component item, int index) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IComponentCollectionObserver.OnBeforeItemRemoved(ObservableComponentCollection sender, Component item, int index) {
			if (world != null)
				world.OnBeforeAnyComponentRemoved(new ComponentListItemArgs((ObservableComponentList)sender, this, item));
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
		/// <summary>
		/// A routed event goes up the object's parents, then to its world, the top of the chain.
		/// </summary>
		IRoutedEventNode IRoutedEventNode.Parent {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (IRoutedEventNode)Parent ?? World; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddHandler<T>(RoutedEvent<T> routedEvent, RoutedEventHandler<T> handler) where T : RoutedEventArgs {
			((IRoutedEventNode)this).GetRoutedEventNodeHandlers(true).AddHandler(routedEvent, handler);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveHandler<T>(RoutedEvent<T> routedEvent, RoutedEventHandler<T> handler) where T : RoutedEventArgs {
			handlers?.RemoveHandler(routedEvent, handler);
		}

		/// <summary>
		/// A profile under the object (or the object's own) loaded: ProfileComponent.ProfileLoaded
		/// as it bubbles through the object.
		/// </summary>
		public event RoutedEventHandler<ProfileComponent.ProfileEventArgs> ProfileLoaded {
			[MethodImpl(MethodImplOptions.NoInlining)]
			add { AddHandler(ProfileComponent.ProfileLoaded, value); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove { RemoveHandler(ProfileComponent.ProfileLoaded, value); }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RaiseEvent<T>(RoutedEvent<T> routedEvent, T args) where T : RoutedEventArgs {
			RoutedEvents.RaiseEvent(this, routedEvent, args);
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
				componentAddedHandler += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove {
				componentAddedHandler -= value;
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
				componentRemovedHandler += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove {
				componentRemovedHandler -= value;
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
				gameObjectAddedHandler += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove {
				gameObjectAddedHandler -= value;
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
				gameObjectRemovedHandler += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove {
				gameObjectRemovedHandler -= value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnAnyChildComponentAdded(ComponentListItemArgs args) {
			// Raised on the owner of the list, then on each of its parents.
			for (var node = this; node != null; node = node.parent)
				node.componentAddedHandler?.Invoke(node, args);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnAnyChildComponentRemoved(ComponentListItemArgs args) {
			// Raised on the owner of the list, then on each of its parents.
			for (var node = this; node != null; node = node.parent)
				node.componentRemovedHandler?.Invoke(node, args);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnAnyChildGameObjectAdded(GameObjectListItemArgs args) {
			// Raised on the owner of the list, then on each of its parents, with the object added
			// or removed as the sender.
			for (var node = this; node != null; node = node.parent)
				node.gameObjectAddedHandler?.Invoke(args.GameObject, args);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnAnyChildGameObjectRemoved(GameObjectListItemArgs args) {
			// Raised on the owner of the list, then on each of its parents, with the object added
			// or removed as the sender.
			for (var node = this; node != null; node = node.parent)
				node.gameObjectRemovedHandler?.Invoke(args.GameObject, args);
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
			// Active: enabled, created, and either a scene root of a world or under an active
			// parent. Components and children follow a change.
			bool value = statusFlags.HasFlag(StatusFlags.Enabled) && statusFlags.HasFlag(StatusFlags.Created)
				&& (IsSceneRoot ? world != null : parent != null && parent.Active);
			if (value == Active && !forceRootUpdate)
				return;
			SetStatus(StatusFlags.Active, value);
			foreach (var component in components.ToArray())
				component.UpdateActive();
			foreach (var child in children.ToArray())
				child.UpdateActive();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnCreate(IProgress<float> progress = null) {
			if (Created)
				return;
			world?.BeginCreate();
			SetStatus(StatusFlags.Created, true);
			// A component that another's creation removed from the object is not created.
			foreach (var component in components.ToArray())
				if (!component.Created && component.GameObject == this)
					component.InvokeCreate();
			foreach (var child in children.ToArray())
				child.OnCreate();
			UpdateActive();
			world?.EndCreate();
			progress?.Report(progressAfterCreate);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnDestroy() {
			if (Destroyed)
				return;
			SetFlag(FlagsType.Destroying, true);
			world?.BeginDestroy();
			foreach (var child in children.ToArray())
				child.Destroy();
			// A component that holds a native object of its own releases it with the object.
			foreach (var component in components.ToArray())
				component.FinalizeAndDispose();
			SetStatus(StatusFlags.Destroyed, true);
			cancellation?.Cancel();
			world?.EndDestroy();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void OnStart(IProgress<float> progress = null) {
			if (Started || !Created)
				return;
			world?.BeginStart();
			SetStatus(StatusFlags.Started, true);
			foreach (var component in components.ToArray())
				if (!component.Started)
					component.InvokeStart();
			foreach (var child in children.ToArray())
				child.OnStart();
			world?.EndStart();
			progress?.Report(progressAfterStart);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void OnPostStart(IProgress<float> progress = null) {
			if (PostStarted || !Started)
				return;
			world?.BeginPostStart();
			SetStatus(StatusFlags.PostStarted, true);
			foreach (var component in components.ToArray())
				if (component.Started)
					component.InvokePostStart();
			foreach (var child in children.ToArray())
				child.OnPostStart();
			world?.EndPostStart();
			progress?.Report(1f);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void OnStop() {
			if (!Started)
				return;
			world?.BeginStop();
			SetStatus(StatusFlags.Started, false);
			SetStatus(StatusFlags.PostStarted, false);
			foreach (var component in components.ToArray())
				component.InvokeStop();
			foreach (var child in children.ToArray())
				child.OnStop();
			world?.EndStop();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void FinishCreate(IProgress<float> progress = null) {
			// Created now; started as well when its parent already runs.
			progress?.Report(progressAfterTemplate);
			OnCreate(progress);
			if (parent != null && parent.Started) {
				OnStart(progress);
				OnPostStart(progress);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Uncreate() {
		}

		// Active
		[TemplateIgnore]
		public bool Active {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return statusFlags.HasFlag(StatusFlags.Active); }
		}

		[TemplateIgnore]
		public bool Destroyed {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return statusFlags.HasFlag(StatusFlags.Destroyed); }
		}

		/// <summary>
		/// The object is valid until it is destroyed.
		/// </summary>
		[TemplateIgnore]
		public bool IsValid {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return !Destroyed; }
		}

		internal bool Created {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return statusFlags.HasFlag(StatusFlags.Created); }
		}

		internal bool Started {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return statusFlags.HasFlag(StatusFlags.Started); }
		}

		internal bool PostStarted {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return statusFlags.HasFlag(StatusFlags.PostStarted); }
		}

		// Template
		[MethodImpl(MethodImplOptions.NoInlining)]
		void InitTemplate() {
		}

		/// <summary>
		/// Whether the object was made on this machine, not by the synchronization after another
		/// machine's object.
		/// </summary>
		[Browsable(false), TemplateIgnore]
		public bool isLocal {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return World?.Synchronization == null || !World.Synchronization.IsMadeBySynchronization(this); }
		}

		[Browsable(false), TemplateIgnore]
		public bool IsSceneRoot {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return flags.HasFlag(FlagsType.IsSceneRoot); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set {
				SetFlag(FlagsType.IsSceneRoot, value);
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
			get { return template; }
		}

		[Browsable(false), TemplateIgnore]
		TObject ITemplatable.Template {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return template; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				template = value;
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
			get { return templateLayer; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				templateLayer = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetTemplateOverride(TName name, bool value) {
			if (overrides == null)
				overrides = new HashSet<TName>();
			if (value)
				overrides.Add(name);
			else
				overrides.Remove(name);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ITemplatable.SetTemplateChild(string name, ITemplatable child) {
		}

		[Browsable(false), TemplateIgnore]
		ITemplateConverter ITemplatable.TemplateConverter {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return templateConverter; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				templateConverter = value;
			}
		}

		/// <summary>
		/// An object of no world yet: it joins one when it is added under an object of a world.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GameObject() : this((World)null) {
		}

		/// <summary>
		/// A named object holding the components, in their order.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GameObject(string name, params Component[] components) : this((World)null) {
			this.name = name;
			foreach (var component in components)
				AddComponent(component);
		}

		/// <summary>
		/// A world gives itself for its own objects (the root); others start with none.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal GameObject(World world) {
			statusFlags = StatusFlags.Enabled;
			components = new ObservableComponentList(this);
			children = new ObservableGameObjectList(this);
			ConstructNative();
			if (world != null)
				SetWorld(world);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		GameObject(World world, IntPtr sceneNode) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void InitNative(IntPtr sceneNode) {
		}

		/// <summary>
		/// A number of its own, given at construction, that no other object of the process has
		/// (but the display list's root, which takes 1 through ID).
		/// </summary>
		public int Id {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return id; }
		}

		/// <summary>
		/// The names from the top of the tree down to this object, joined with '/'.
		/// </summary>
		public string Path {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return parent != null ? parent.Path + "/" + name : name; }
		}

		// components

		[Browsable(false)]
		public ObservableComponentList Components {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return components; }
		}

		[Browsable(false)]
		public int ComponentsCount {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return components.Count; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveComponent(Component component) {
			// Removing a component ends it: stopped, destroyed, and off the list.
			if (component == null || component.GameObject != this)
				return;
			component.InvokeStop();
			component.InvokeDestroy();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveComponent<T>() where T : Component {
			RemoveComponent(components.OfType<T>().FirstOrDefault());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveComponents<T>() where T : Component {
			foreach (var component in components.OfType<T>().ToList())
				RemoveComponent(component);
		}

		// notification from IEngineFriendObject
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IEngineFriendObject.DetachComponent(Component component) {
			components.Remove(component);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IEngineFriendObject.AttachComponent(Component component) {
			if (component.GameObject != null)
				((IEngineFriendObject)component.GameObject).DetachComponent(component);
			components.Add(component);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveAllComponents() {
		}

		[Browsable(false)]
		public IEnumerable<Component> AllComponents {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return components.Concat(AllChildren.SelectMany(child => child.components)); }
		}

		/// <summary>
		/// The components of the object and of its subtree that are active.
		/// </summary>
		[Browsable(false)]
		public IEnumerable<Component> AllActiveComponents {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return AllComponents.Where(component => component.Active); }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CollectAllActiveComponents(ICollection<Component> collection, Func<Component, bool> predicate = null) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetComponentIndex(Component component, int index) {
		}

		// Children

		[Browsable(false), Scriptable]
		public ObservableGameObjectList Children {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return children; }
		}

		IEnumerable<GameObject> ITraversable<GameObject>.Children {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return children; }
		}

		IEnumerable<GameObject> TVObject.Children {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return children; }
		}

		[Browsable(false)]
		public int ChildrenCount {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return children.Count; }
		}

		/// <summary>
		/// The whole subtree under the object, depth first.
		/// </summary>
		[Browsable(false)]
		public IEnumerable<GameObject> AllChildren {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return children.SelectMany(child => new[] { child }.Concat(child.AllChildren)); }
		}

		// Utility
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DebugLog(int indent = 0) {
		}

		[AllowEmpty(false), TemplateIgnore, NodeName, Category("000.Game Object"), Description("Object's name.\nThe engine and some components might use the name to reference objects.")]
		public string Name {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return name; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				name = value;
				if (self != IntPtr.Zero)
					OnNameChanged_private(value);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetName(string newName, RenameMode mode = RenameMode.Default) {
			Name = newName;
			MakeNameUnique(mode);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void MakeNameUnique(RenameMode mode = RenameMode.Default) {
			// Under Unique, " (n)" is added with the lowest n no sibling has.
			if (mode != RenameMode.Unique || parent == null)
				return;
			string baseName = name;
			for (int index = 1; parent.children.Any(sibling => sibling != this && sibling.name == name); index++)
				Name = $"{baseName} ({index})";
		}

		public IEnumerable<IGameNode> Nodes {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		[Category("000.Game Object"), Description("Set if the object, its children and components are enabled.\nDisabled objects will not be visible and won't get updated.")]
		public bool Enabled {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return statusFlags.HasFlag(StatusFlags.Enabled); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				SetStatus(StatusFlags.Enabled, value);
				if (self != IntPtr.Zero)
					SetEnabled_private(value);
				UpdateActive();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetVisibleDebug(bool visible) {
		}

		GameObject IGameNode.ParentNode {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return parent; }
		}

		[Category("000.Game Object"), Description("Locks the object and prevent it from being edited.")]
		public bool Locked {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return statusFlags.HasFlag(StatusFlags.Locked); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				SetStatus(StatusFlags.Locked, value);
			}
		}

		/// <summary>
		/// A new empty object of that name, made a child of this one.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GameObject CreateChild(string name) {
			return new GameObject(name) { Parent = this };
		}

		/// <summary>
		/// The topmost ancestor below the world's or a scene's root: for a skill or an effect
		/// spawned under a character, the character's object. An object without a parent is its
		/// own root.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GameObject Root() {
			GameObject root = this;
			while (root.parent != null && root.parent.parent != null && !root.parent.IsSceneRoot)
				root = root.parent;
			return root;
		}

		[Browsable(false), TemplateIgnore]
		public GameObject Parent {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return parent; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				// Moving goes through the lists, which tell both parents and the object.
				if (value == parent)
					return;
				if (parent != null)
					parent.children.Remove(this);
				if (value != null)
					value.children.Add(this);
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
			get { return parent != null ? parent.ParentsAndSelf : Enumerable.Empty<GameObject>(); }
		}

		// ParentsAndSelf
		public IEnumerable<GameObject> ParentsAndSelf {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				for (var node = this; node != null; node = node.parent)
					yield return node;
			}
		}

		// Scene
		[Browsable(false), TemplateIgnore]
		public World World {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return world; }
		}

		// Transforms

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Translate(Vector3 translation, Space space = Space.World) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Rotate(Quaternion rotation, Space space = Space.World) {
		}

		/// <summary>
		/// Puts the object back where it was made: local position zero, no rotation, scale one.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Reset() {
			LocalPosition = Vector3.Zero;
			LocalRotation = Quaternion.Identity;
			LocalScale = Vector3.One;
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
			get { return LocalPosition_private; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				LocalPosition_private = value;
			}
		}

		[Category("010.Transforms"), Description("Object local rotation quaternion, relative to it's parent.")]
		public Quaternion LocalRotation {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return LocalRotation_private; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				LocalRotation_private = value;
			}
		}

		[Browsable(false), TemplateIgnore]
		public Transform WorldTransform {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return new Transform { Position = WorldPosition }; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

		[Category("010.Transforms"), Description("Object local scale, relative to it's parent.")]
		public Vector3 LocalScale {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return LocalScale_private; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				LocalScale_private = value;
			}
		}

		[Browsable(false), TemplateIgnore]
		[Description("Object translation offset, applied by the engine on top of its local transform.")]
		public unsafe Vector3 PositionOffset {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				Vector3 value;
				GameObject_GetPositionOffset_private(self, (IntPtr)(&value));
				return value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				GameObject_SetPositionOffset_private(self, (IntPtr)(&value));
			}
		}

		[Browsable(false), TemplateIgnore]
		[Description("Object rotation offset, applied by the engine on top of its local transform.")]
		public unsafe Quaternion RotationOffset {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				Quaternion value;
				GameObject_GetRotationOffset_private(self, (IntPtr)(&value));
				return value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				GameObject_SetRotationOffset_private(self, (IntPtr)(&value));
			}
		}

		[Browsable(false), TemplateIgnore]
		[Description("Object scale offset, applied by the engine on top of its local transform.")]
		public unsafe Vector3 ScaleOffset {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				Vector3 value;
				GameObject_GetScaleOffset_private(self, (IntPtr)(&value));
				return value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				GameObject_SetScaleOffset_private(self, (IntPtr)(&value));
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
			get { return WorldPosition_private; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				WorldPosition_private = value;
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
			get { return WorldRotation_private; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				WorldRotation_private = value;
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
			FlagsType old = flags;
			if (value)
				flags |= flag;
			else
				flags &= ~flag;
			if (old != flags)
				OnFlagsChanged(old, flags);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetStatus(StatusFlags flag, bool value) {
			if (value)
				statusFlags |= flag;
			else
				statusFlags &= ~flag;
		}

		private object3DFlag object3DFlags;

		/// <summary>
		/// Whether the object holds the flag.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool HasFlag(object3DFlag flag) {
			return (object3DFlags & flag) == flag;
		}

		/// <summary>
		/// Sets or clears the flag on the object; true when the object then holds it as asked.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool SetFlag(object3DFlag flag, bool value) {
			if (value)
				object3DFlags |= flag;
			else
				object3DFlags &= ~flag;
			return HasFlag(flag) == value;
		}

		/// <summary>
		/// Clears the flag on the object.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ResetFlag(object3DFlag flag) {
			SetFlag(flag, false);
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
			get { return flags; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				FlagsType old = flags;
				flags = value;
				if (old != flags)
					OnFlagsChanged(old, flags);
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
			get { return self; }
		}

		/// <summary>
		/// The object's native node, which the native calls take.
		/// </summary>
		[TemplateIgnore]
		public IntPtr Self {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return self; }
		}

		protected event Action Disposing {
			[MethodImpl(MethodImplOptions.NoInlining)]
			add {
				disposingHandler += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove {
				disposingHandler -= value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true) {
			// A zero handle is refused, and an earlier native object is released first.
			if (_self == IntPtr.Zero)
				throw new ArgumentException("self");
			if (self != IntPtr.Zero && this.autoDestroy)
				CloseHandle();
			self = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void CloseHandle() {
			GameObject_Destruct(self);
			self = IntPtr.Zero;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose() {
			Dispose2(true);
			GC.SuppressFinalize(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing) {
			if (disposed)
				return;
			disposed = true;
			disposingHandler?.Invoke();
			if (self != IntPtr.Zero && autoDestroy)
				CloseHandle();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative() {
			InitSelf(GameObject_Construct());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void BindToExistingSceneNode_private(IntPtr sceneNode, [MarshalAs(UnmanagedType.U1)] bool keepChildren) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void BindToNewSceneNode_private(IntPtr world) {
			GameObject_BindToNewSceneNode_private(self, world);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnParentChanged_private(IntPtr newParent) {
			GameObject_OnParentChanged_private(self, newParent);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnNameChanged_private(string name) {
			GameObject_OnNameChanged_private(self, name);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetSceneNodeUserData(IntPtr userData) {
		}

		/// <summary>
		/// The template of that name instantiated under the parent; null when the template is not found.
		/// </summary>
		public static GameObject Spawn(string template, GameObject parent) {
			string file = GameApplication.FindDataFile(template);
			if (file == null)
				return null;
			using (var stream = System.IO.File.OpenRead(file))
				return parent.World.Instantiate(World.ReadTemplate(stream, file), parent);
		}

		/// <summary>
		/// The template at that path instantiated under the parent and given the name; null when the
		/// template is not found.
		/// </summary>
		public static GameObject Create(string name, string path, GameObject parent) {
			GameObject created = Spawn(path, parent);
			if (created != null)
				created.Name = name;
			return created;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetTransforms(IntPtr goList, IntPtr worldTransform, int count) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetEnabled_private([MarshalAs(UnmanagedType.U1)] bool value) {
			GameObject_SetEnabled_private(self, value);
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
			get {
				Vector3 value;
				unsafe { GameObject_GetLocalPosition_private(self, (IntPtr)(&value)); }
				return value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				unsafe { GameObject_SetLocalPosition_private(self, (IntPtr)(&value)); }
			}
		}

		protected Vector3 WorldPosition_private {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				Vector3 value;
				unsafe { GameObject_GetWorldPosition_private(self, (IntPtr)(&value)); }
				return value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				unsafe { GameObject_SetWorldPosition_private(self, (IntPtr)(&value)); }
			}
		}

		protected Vector3 LocalScale_private {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				Vector3 value;
				unsafe { GameObject_GetLocalScale_private(self, (IntPtr)(&value)); }
				return value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				unsafe { GameObject_SetLocalScale_private(self, (IntPtr)(&value)); }
			}
		}

		protected Vector3 WorldScale_private {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				Vector3 value;
				unsafe { GameObject_GetWorldScale_private(self, (IntPtr)(&value)); }
				return value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				unsafe { GameObject_SetWorldScale_private(self, (IntPtr)(&value)); }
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
			get {
				Quaternion value;
				unsafe { GameObject_GetWorldRotation_private(self, (IntPtr)(&value)); }
				return value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				unsafe { GameObject_SetWorldRotation_private(self, (IntPtr)(&value)); }
			}
		}

		public string NodeNameId {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		protected Quaternion LocalRotation_private {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				Quaternion value;
				unsafe { GameObject_GetLocalRotation_private(self, (IntPtr)(&value)); }
				return value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				unsafe { GameObject_SetLocalRotation_private(self, (IntPtr)(&value)); }
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleComponent(Component component) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value) {
		}

		/// <summary>
		/// SetFastValue sets no member of a game object, so no token reads one back.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		object IFastAccess.GetFastValue(int token, int level) {
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		IRoutedEventNodeHandlers IRoutedEventNode.GetRoutedEventNodeHandlers(bool create) {
			if (create && handlers == null)
				handlers = new RoutedEventNodeHandlers();
			return handlers;
		}

		/// <summary>
		/// Told by the child list it joins or leaves: the owner is the game object of the list,
		/// null once the object is off it. The object and its subtree take the owner's world.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void OnNotifyParent(IGameObjectCollectionObserver owner) {
			parent = owner as GameObject;
			SetWorld(parent?.world);
			if (self != IntPtr.Zero)
				OnParentChanged_private(parent != null ? parent.self : IntPtr.Zero);
		}

		/// <summary>
		/// After the object joined a parent: it catches up with the parent's lifecycle. False
		/// when it did not end up in its parent's world.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal bool OnAdded() {
			if (parent == null)
				return false;
			if (parent.Created)
				OnCreate();
			UpdateActive();
			if (parent.Started) {
				OnStart();
				OnPostStart();
			}
			return world == parent.world;
		}

		/// <summary>
		/// After the object left its parent: it stops and turns inactive until added again.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void OnRemoved() {
			OnStop();
			UpdateActive();
		}

		/// <summary>
		/// Moves the object, its components and its subtree to a world (or out of any): the
		/// components leave the old world's groups and join the new one's.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void SetWorld(World newWorld) {
			if (world == newWorld)
				return;
			foreach (var component in components) {
				if (component.World != null)
					((IEngineFriendComponent)component).Detach();
				component.World = newWorld;
			}
			world = newWorld;
			if (newWorld != null && self != IntPtr.Zero)
				BindToNewSceneNode_private(((INativeReference)newWorld).Self);
			foreach (var component in components)
				if (newWorld != null)
					((IEngineFriendComponent)component).Attach();
			foreach (var child in children)
				child.SetWorld(newWorld);
		}

		/// <summary>
		/// Adds the component at the end of the list; it leaves the object it was on.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddComponent(Component component) {
			((IEngineFriendObject)this).AttachComponent(component);
		}

		/// <summary>
		/// The first component of the object that matches; null when none does.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Component FindComponent(Func<Component, bool> predicate) {
			return components.FirstOrDefault(predicate);
		}

		/// <summary>
		/// The components of the type on the object and its subtree, as an array of that type;
		/// components of inactive objects too when includeInactive is true.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Array GetComponentsInChildren(Type type, bool includeInactive) {
			var found = new[] { this }.Concat(AllChildren).Where(node => includeInactive || node.Active)
				.SelectMany(node => node.components).Where(type.IsInstanceOfType).ToArray();
			var array = Array.CreateInstance(type, found.Length);
			Array.Copy(found, array, found.Length);
			return array;
		}

		/// <summary>
		/// The components that are a T on the object and its subtree (GetComponentsInChildren).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class {
			return (T[])GetComponentsInChildren(typeof(T), includeInactive);
		}

		/// <summary>
		/// The components of the type on the object and on its parents, nearest first.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<T> GetWorldComponents<T>() where T : Component {
			return ParentsAndSelf.SelectMany(o => o.components.OfType<T>());
		}

		/// <summary>
		/// Calls the action with each component of the type on the object and its subtree; the
		/// picker All takes them whatever their state.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ForEachSubComponent<T>(Action<Component> action, ComponentPickerType picker) {
			foreach (Component component in AllComponents.Where(c => c is T).ToList())
				action(component);
		}

		/// <summary>
		/// Raised (bubbling to the world) when an object's subtree is in place and its users may
		/// start; the item is the order the caller gives.
		/// </summary>
		public static readonly RoutedEvent<ItemRoutedEventArgs<int>> ArchitectureInitializedEvent = new RoutedEvent<ItemRoutedEventArgs<int>>(RoutingStrategy.Bubble);

		/// <summary>
		/// Tells the object's handlers and those above it that its subtree is in place.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ArchitectureInitialized(int order) {
			RaiseEvent(ArchitectureInitializedEvent, new ItemRoutedEventArgs<int>(order));
		}

		/// <summary>
		/// The number of components of the object that are of the type or derive from it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetComponentCount(Type type) {
			return components.Count(component => type.IsInstanceOfType(component));
		}

		/// <summary>
		/// The lowest index n for which "name (n)" is free among the object's components of the
		/// type; 0 when the name itself is free (or is the current one).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal int FindAvailableComponentNameIndex(Type type, string newName, string currentName) {
			var names = new HashSet<string>(components.Where(component => type.IsInstanceOfType(component) && component.Name != currentName).Select(component => component.Name));
			if (!names.Contains(newName))
				return 0;
			int index = 1;
			while (names.Contains($"{newName} ({index})"))
				index++;
			return index;
		}

		/// <summary>
		/// Raised when a component joins the object's list.
		/// </summary>
		public event Action<Component> ComponentAdded {
			[MethodImpl(MethodImplOptions.NoInlining)]
			add { componentAdded += value; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove { componentAdded -= value; }
		}

		/// <summary>
		/// Raised when a component leaves the object's list.
		/// </summary>
		public event Action<Component> ComponentRemoved {
			[MethodImpl(MethodImplOptions.NoInlining)]
			add { componentRemoved += value; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove { componentRemoved -= value; }
		}

		/// <summary>
		/// The tokens cancelled when the component's object or one of its parents is destroyed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static CancellationToken[] GetTokenHierarchy(Component component) {
			if (component.GameObject == null)
				return new CancellationToken[0];
			return component.GameObject.ParentsAndSelf
				.Select(node => (node.cancellation ?? (node.cancellation = new CancellationTokenSource())).Token)
				.ToArray();
		}

		/// <summary>
		/// The template in the file (read by the reader of its name's extension) is made under this
		/// object. A file not found is an error only when the settings say so.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Load(NativeFile file, LoaderSettings settings) {
			if (!file.Found) {
				if (settings.ErrorOnPathNotFound)
					throw new System.IO.FileNotFoundException("Not found in the data paths: " + file.Name, file.Name);
				return;
			}
			World.Instantiate(World.ReadTemplate(file.Stream, file.Name), this);
		}

		/// <summary>
		/// The object at the path under this one: child names joined with '/'; null when a name
		/// is not found.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GameObject Find(string path) {
			GameObject node = this;
			foreach (var part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)) {
				node = node.children.FirstOrDefault(child => child.name == part);
				if (node == null)
					return null;
			}
			return node;
		}

		/// <summary>
		/// Hands the list the object to hold while the list changes; the object counts the lists
		/// that hold it so.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void RegisterUnlockedReferenceChange(out GameObject reference) {
			Interlocked.Increment(ref referenceChangeRegistrations);
			reference = this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void UnregisterUnlockedReferenceChange() {
			Interlocked.Decrement(ref referenceChangeRegistrations);
		}

		/// <summary>
		/// The holders outside the world (a view of the UI) that show the object; each takes one
		/// reference and gives it back when it lets the object go.
		/// </summary>
		private int references;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AcquireRef() {
			Interlocked.Increment(ref references);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ReleaseRef() {
			Interlocked.Decrement(ref references);
		}

		/// <summary>
		/// Write-only. The same scale on the three axes.
		/// </summary>
		public float UniformScale {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { LocalScale = new Vector3(value); }
		}

		/// <summary>
		/// Plays the animation that the object's embedded animators hold.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PlayAnimation() {
			foreach (var animator in components.OfType<EmbeddedAnimatorComponent>().ToList())
				animator.Play();
		}

		/// <summary>
		/// The first component of the object that is a T (of its subtree too when recursive); null
		/// when it has none.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public T GetComponent<T>(bool recursive = false) where T : class {
			return (recursive ? AllComponents : Components).OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// Hands the object, then each object of its subtree, depth first, to visit.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WalkGraph(Action<GameObject> visit) {
			visit(this);
			foreach (GameObject child in children.ToList())
				child.WalkGraph(visit);
		}

		/// <summary>
		/// Hands the object, then each object of its subtree, depth first, to visit, until visit
		/// returns false: the walk stops there. False when it was stopped.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Walk(Func<GameObject, bool> visit) {
			if (!visit(this))
				return false;
			foreach (GameObject child in children.ToList())
				if (!child.Walk(visit))
					return false;
			return true;
		}

		/// <summary>
		/// The components of the type on the object and its subtree.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<T> GetComponentsInDescendants<T>() {
			return AllComponents.OfType<T>();
		}

		/// <summary>
		/// The scene that the object stands in: its world's, null while it is in none.
		/// </summary>
		[Browsable(false), TemplateIgnore]
		public Scene Scene {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return World == null ? null : new Scene(World); }
		}

		private GameApplication.DataChangedHandOn dataChanged;

		/// <summary>
		/// Raised with the change when the application's data changes (a data file is edited), so
		/// that the object's users load again what they read from it.
		/// </summary>
		public event Action<GameApplication.DataChangedEventArgs> DataChanged {
			add { (dataChanged ??= new GameApplication.DataChangedHandOn()).Add(value); }
			remove { dataChanged?.Remove(value); }
		}

		/// <summary>
		/// An object's class as a stream names it: its Type when the program has it, else its
		/// assembly and class names.
		/// </summary>
		public class Unresolved {
			public Type Type { get; set; }
			public string AssemblyName { get; set; }
			public string ClassName { get; set; }
		}

		/// <summary>
		/// Where the object stands in the Flash movie that shows it (a world object of the
		/// display list): the 2D matrix of its place there.
		/// </summary>
		[Browsable(false), TemplateIgnore]
		public Ixtarex.Engine.UI.Flash.Geom.Matrix Matrix { get; set; }

		/// <summary>
		/// The first object of that name at or under this one, depth first; null when there is none.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GameObject FindByName(string name) {
			if (this.name == name)
				return this;
			foreach (var child in children) {
				GameObject found = child.FindByName(name);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>
		/// Turns the object off: it and its subtree leave active.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Deactivate() {
			Enabled = false;
		}

		/// <summary>
		/// Turns the object on again: it and its subtree are active once their parent is.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Activate() {
			Enabled = true;
		}

		/// <summary>
		/// One update of the object's own active components, as a frame of its world runs them.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Update() {
			foreach (var component in components.ToArray())
				if (component.Active)
					Component.Events.Update(component);
		}

		/// <summary>
		/// What the object's transform depends on in the frame's update; its parent's by default.
		/// </summary>
		[Browsable(false), TemplateIgnore]
		public LogicDependencyHint LogicDependencyHint { get; set; } = LogicDependencyHint.ParentTransform;

		private int currentChild;

		[MethodImpl(MethodImplOptions.NoInlining)]
		GameObject IGroup.UpdateCurrentChild() {
			if (currentChild >= children.Count) {
				currentChild = 0;
				return null;
			}
			GameObject child = children[currentChild++];
			child.Update();
			return child;
		}

		/// <summary>
		/// The object's first component that is a T; one is made and added when it has none.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public T GetOrCreateComponent<T>() where T : Component, new() {
			return GetComponent<T>() ?? AddComponent<T>();
		}

		/// <summary>
		/// How the object was made: PoolableCreationFlags.World for the objects the world makes
		/// for itself (its scene and level components).
		/// </summary>
		[Browsable(false), TemplateIgnore]
		public PoolableCreationFlags CreateFlags { get; set; }

		/// <summary>
		/// How many instances of the object its pool may hold; what a match needs more is added to it.
		/// </summary>
		public int PoolingLimit { get; set; }

		/// <summary>
		/// The object's named parameters, a stack: the last pushed of a name is its value (the
		/// balance sliders push the speed they give a character).
		/// </summary>
		[TemplateIgnore]
		public ParameterStack Parameters { get; } = new ParameterStack();

		/// <summary>
		/// Named values pushed and popped in order; a name's value is the last pushed of it.
		/// </summary>
		public class ParameterStack {
			readonly List<KeyValuePair<string, object>> entries = new List<KeyValuePair<string, object>>();

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Push(string name, object value) {
				entries.Add(new KeyValuePair<string, object>(name, value));
			}

			/// <summary>
			/// The last pushed entry goes (nothing when there is none).
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Pop() {
				if (entries.Count > 0)
					entries.RemoveAt(entries.Count - 1);
			}
		}

		/// <summary>
		/// Whether the object holds a T.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Is<T>() where T : class {
			return GetComponent<T>() != null;
		}

		/// <summary>
		/// Whether the game made the object while it plays (a preview, a spawn) rather than it being
		/// one of the level's own.
		/// </summary>
		public bool Dynamic { get; set; }

		/// <summary>
		/// The instance of the pool that made the object; null when no pool made it.
		/// </summary>
		[Browsable(false), TemplateIgnore]
		public PooledInstance MyPooledInstance { get; internal set; }

		/// <summary>
		/// Whether the object is in use or back in its pool's recycle bin (World.SetPoolableState).
		/// </summary>
		[Browsable(false), TemplateIgnore]
		public InternalBaseObject.PoolableActiveState PoolableState { get; set; }

		PoolablePath TComponent.Stack {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return new PoolablePath(Path); }
		}

		PoolablePath TComponent.Path {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return new PoolablePath(Path); }
		}

		IEnumerable<Component> TComponent.Components {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return components; }
		}

		IEnumerable<Component> TVObject.Components {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return components; }
		}

		/// <summary>
		/// Taken back out of its pool: each of its enabled components is told.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void TComponent.OnEnable() {
			foreach (Component component in components.ToArray())
				if (component.Enabled)
					component.OnEnable();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		INativeReference TVObject.ToNativeObject() {
			return this;
		}

		/// <summary>
		/// The child is switched on or off as its own (Enabled), not through its pool.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetEnabledFromComponent(GameObject child, bool enabled) {
			child.Enabled = enabled;
		}

		/// <summary>
		/// Set from a template's "DisableDefaultTransform" (1): the object takes no default
		/// transform.
		/// </summary>
		internal bool disableDefaultTransform;

		/// <summary>
		/// Set from a template's "Prefab" ("true"): the object was read as a prefab.
		/// </summary>
		internal bool isPrefab;

		/// <summary>
		/// The object's own class.
		/// </summary>
		[Browsable(false), TemplateIgnore]
		public Type Type {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return GetType(); }
		}

		/// <summary>
		/// The object's number (Id); the display list's root takes 1.
		/// </summary>
		[Browsable(false), TemplateIgnore]
		public int ID {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return id; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { id = value; }
		}

		/// <summary>
		/// Hides the object: it is disabled until Show.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Hide() {
			Enabled = false;
		}

		/// <summary>
		/// Shows the object again: it is enabled.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Show() {
			Enabled = true;
		}

		/// <summary>
		/// The components of the object that are a T, in their order.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public T[] GetComponents<T>() where T : class {
			return components.OfType<T>().ToArray();
		}

		/// <summary>
		/// The meshes of the object and of its subtree, in a list lent until it is disposed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MeshList GetAllMeshes() {
			Pool.TryGetItem(out MeshList meshes);
			meshes.AddRange(components.Concat(AllChildren.SelectMany(child => child.components)).OfType<MeshComponent>());
			return meshes;
		}

		/// <summary>
		/// The public properties of the object's components that can be set, component by
		/// component in their order, each in its declaration order.
		/// </summary>
		public List<PropertyReference> properties {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return components.SelectMany(component => component.GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)
					.Where(property => property.CanWrite && property.GetIndexParameters().Length == 0)
					.Select(property => new PropertyReference(component, property))).ToList();
			}
		}

		/// <summary>
		/// Meshes of GetAllMeshes: disposing the list empties it and keeps it for the next call.
		/// </summary>
		public sealed class MeshList : List<MeshComponent>, IDisposable {
			/// <summary>
			/// Hands each mesh, in order, to the action.
			/// </summary>
			public void Do(Action<MeshComponent> action) {
				ForEach(action);
			}

			public void Dispose() {
				Clear();
				Pool.Return(this);
			}
		}

		/// <summary>
		/// A new T is added at the end of the object's components, and given back.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			AddComponent(component);
			return component;
		}

		/// <summary>
		/// A new T, set up by initialize before it joins the object, is added at the end of the
		/// object's components, and given back.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public T AddComponent<T>(Action<T> initialize) where T : Component, new() {
			T component = new T();
			initialize(component);
			AddComponent(component);
			return component;
		}

		/// <summary>
		/// One update of the object, dt after the last (a world display's root takes its frame's
		/// milliseconds times 0.01): its own active components, as Update(); they read the frame's
		/// step from their world.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Update(float dt) {
			Update();
		}

		RenderableData renderableData;

		/// <summary>
		/// What the object draws with (its mesh components' materials and meshes) and the model they
		/// come from, made at the first read and kept.
		/// </summary>
		[Browsable(false), TemplateIgnore]
		public RenderableData RenderableData {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return renderableData ?? (renderableData = new RenderableData(this)); }
		}

		/// <summary>
		/// Shown or hidden (Show, Hide): the object is enabled while it is visible.
		/// </summary>
		[Browsable(false), TemplateIgnore]
		public bool Visible {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Enabled; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				if (value)
					Show();
				else
					Hide();
			}
		}

		/// <summary>
		/// The object is paused while its world is.
		/// </summary>
		[Browsable(false), TemplateIgnore]
		public bool OnPause {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return world != null && world.Paused; }
		}

		/// <summary>
		/// The object lives in its world: it is active and not destroyed.
		/// </summary>
		[Browsable(false), TemplateIgnore]
		public bool Alive {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Active && !Destroyed; }
		}

		/// <summary>
		/// Adds the component given or, when none is, a new one of the class mono; the one added is
		/// given back.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Component AddComponent(Type mono, Component component) {
			if (component == null)
				component = (Component)Activator.CreateInstance(mono);
			AddComponent(component);
			return component;
		}

		/// <summary>
		/// The first T of the object or, when it has none, of its nearest parent that has one; objects
		/// that are not active are passed over unless includeInactive. Null when none has one.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public T GetComponentInParent<T>(bool includeInactive) where T : class {
			foreach (GameObject node in ParentsAndSelf) {
				if (!includeInactive && !node.Active)
					continue;
				T component = node.components.OfType<T>().FirstOrDefault();
				if (component != null)
					return component;
			}
			return null;
		}

		/// <summary>
		/// An object stands as true in a condition where there is one (not null), and !object where
		/// there is none; only in a condition, as it converts to no bool.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator true(GameObject gameObject) {
			return (object)gameObject != null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator false(GameObject gameObject) {
			return (object)gameObject == null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator !(GameObject gameObject) {
			return (object)gameObject == null;
		}

	}

	/// <summary>
	/// How an object was made (GameObject.CreateFlags).
	/// </summary>
	[Flags]
	public enum PoolableCreationFlags {
		None = 0,
		World = 1,
	}
}
