/*
 * Wraps a native collider that lives in the running process and is reached through the
 * "__Internal" entry points below. ColliderComponent makes the native object in OnCreate from its
 * game object's native pointer, gives it a shape through the virtual RecreateInternalShape, and
 * listens to the world's component events, so that adding or removing a rigid body on the same
 * object raises physics and visibility changes. Setter-only settings are written by SetFastValue,
 * via reflection, into lower-case fields of the same name. AutomaticColliderComponent adds fitting
 * a shape to the object's mesh components, either at once through Generate or on the next
 * OnCreate.
 */
namespace Ixtarex.Engine
{
	using Ixtarex.Aspects;
	using static Ixtarex.Engine.Math;
	using Ixtarex.OnlinePlatform;
	using Ixtarex.Templates;
	using Ixtarex.Util;
	using System;
	using System.ComponentModel;
	using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    public abstract partial class ColliderComponent : PhysicsObjectComponent, IDisposable, INativeReference
	{
        /// <summary>
        /// Frees the native collider; only Dispose2 calls it, and only when autoDestroy is set.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void ColliderComponent_Destruct(IntPtr self);

		/// <summary>
		/// Makes the native collider for a game object's native pointer and returns its pointer,
		/// which ConstructNative keeps in self.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern IntPtr ColliderComponent_Construct(IntPtr gameObject);

		/// <summary>
		/// Write-only: SetFastValue stores the value in animated below. VisibleIf names
		/// IsInternalRigidBodyValid, and VisibilityChanged announces changes to it.
		/// </summary>
		[VisibleIf(nameof(IsInternalRigidBodyValid))]
		public bool Animated { [MethodImpl(MethodImplOptions.NoInlining)] set => SetFastValue(nameof(Animated), value); }
		bool animated = false;

		/// <summary>
		/// Stores a setting in the field of the same name with a lower-case first letter (Animated
		/// in animated), on this class or a subclass. A string for a byte[] field is its Base64 text.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetFastValue(string memberName, object value)
		{
			// Only the first character is lower-cased, so "Animated" becomes 'a' + "nimated" =
			// "animated" and "SerializationData" becomes "serializationData"; an empty name throws
			// on memberName[0].
			string fieldName = char.ToLowerInvariant(memberName[0]) + memberName.Substring(1);
			// Each class from the runtime type upward is searched on its own with DeclaredOnly,
			// because a private field of a base class is not returned when a derived type is
			// queried. The most derived match wins, and if no class declares the field, the value
			// is dropped without an error.
			for (Type type = GetType(); type != null; type = type.BaseType)
			{
				System.Reflection.FieldInfo field = type.GetField(fieldName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
				if (field != null)
				{
					// A string bound for a byte[] field is Base64-decoded, so "AQID" stores {1, 2,
					// 3} and malformed text throws FormatException; null is not matched as a
					// string and is stored as is, and a value whose type doesn't fit the field
					// makes SetValue throw.
					field.SetValue(this, value is string text && field.FieldType == typeof(byte[]) ? System.Convert.FromBase64String(text) : value);
					return;
				}
			}
		}
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ColliderComponent() : base()
        {
		}

		/// <summary>
		/// Pointer to the native collider, set by ConstructNative or InitSelf and passed as the
		/// first argument to the native calls below.
		/// </summary>
		[TemplateIgnore(true)]
		IntPtr self;
		[TemplateIgnore(true)]
		IntPtr INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)] get => self; }
		/// <summary>
		/// The native collider, for the wrappers of this class and of the shapes built on it.
		/// </summary>
		protected IntPtr Self { [MethodImpl(MethodImplOptions.NoInlining)] get => self; }

		/// <summary>
		/// Handlers added through Disposing run from Dispose2 only when it is called with disposing
		/// true, and they run before the native collider is freed.
		/// </summary>
		Action onDisposing;
		protected event Action Disposing { [MethodImpl(MethodImplOptions.NoInlining)] add => onDisposing += value; [MethodImpl(MethodImplOptions.NoInlining)] remove => onDisposing -= value; }

		/// <summary>
		/// Set only by InitSelf; ConstructNative leaves it false, and then Dispose2 does not free
		/// the native collider.
		/// </summary>
		bool autoDestroy;
		/// <summary>
		/// Makes Dispose2 act once; later calls return at once.
		/// </summary>
		bool disposed;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
		{
            // Both events go to one handler, which keeps only rigid bodies on this object;
            // OnDestroy removes both subscriptions again.
            World.AnyComponentAdded += World_AnyComponentAddedOrRemoved;
            World.AnyComponentRemoved += World_AnyComponentAddedOrRemoved;
            // The native collider is made with the component, then given its shape.
            ConstructNative(((INativeReference)GameObject).Self);
            // Must follow ConstructNative: the virtual RecreateInternalShape hands the subclass's
            // shape settings to the native object in self.
            RecreateInternalShape();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnDestroy()
		{
			// An object leaving the world is destroyed after it has left.
			if (World != null)
			{
				// Checking World first avoids dereferencing a null World when unsubscribing.
				World.AnyComponentAdded -= World_AnyComponentAddedOrRemoved;
				World.AnyComponentRemoved -= World_AnyComponentAddedOrRemoved;
			}
			CloseHandle();
		}

		/// <summary>
		/// Empty hook: Update calls it, so a subclass override is what runs there.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnPhysicsUpdate()
		{
		}

		/// <summary>
		/// The collider's part of its rigid body's physics update.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Update()
		{
			OnPhysicsUpdate();
		}

		/// <summary>
		/// The collider's shape is made again from its settings, as its rigid body's shape changes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Refresh()
		{
			RecreateInternalShape();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void World_AnyComponentAddedOrRemoved(ComponentListItemArgs e)
		{
			// Events for other component types, or for rigid bodies on other objects, are ignored.
			if (e.item is RigidBodyComponent && e.item.GameObject == GameObject)
			{
				// Physics listeners are told first, then the listeners of
				// IsInternalRigidBodyValid.
				NotifyOfChanges_internal();
				VisibilityChanged();
			}
		}

		/// <summary>
		/// The collider's physics changed (a rigid body came or went on its object): what follows
		/// its physics is told.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void NotifyOfChanges_internal()
		{
			OnPhysicsChanged();
		}

		/// <summary>
		/// Tells the listeners of the collider's properties that the condition under which they are
		/// shown (IsInternalRigidBodyValid) changed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void VisibilityChanged()
		{
			OnPropertChanged(nameof(IsInternalRigidBodyValid));
		}

		internal bool IsOwnedByRigidBody
        {
			// Returns false for an invalid game object without querying its components; null
			// entries in the component list do not count as a rigid body.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => GameObject.IsValid && GameObject.GetComponents<RigidBodyComponent>().Any(r => r != null);
        }


		/// <summary>
		/// The disposed flag makes this run once. disposing decides only whether the Disposing
		/// handlers run; the native collider is freed whenever autoDestroy is set, whichever
		/// Dispose called in.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
			if (disposed)
				return;
			if (disposing)
			{
				// The handlers run before the native collider is freed below, so they can still
				// use Self.
				onDisposing?.Invoke();
			}
			if(autoDestroy)
				ColliderComponent_Destruct(self);
			disposed = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative(IntPtr gameObject) => self = ColliderComponent_Construct(gameObject);

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			self = _self;
			// autoDestroy defaults to true here, so a pointer given to InitSelf is freed by
			// Dispose2 unless the caller passes false.
			this.autoDestroy = autoDestroy;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void RecreateInternalRigidBody()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void DeserializeShape(byte[] data)
        {
		}

        /// <summary>
        /// Each entry point is resolved in the running process ("__Internal") with the cdecl
        /// convention and takes the native collider as its first argument.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void ColliderComponent_DestroyShape_private(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void ColliderComponent_CreateBoxShape_private(IntPtr self, IntPtr center, IntPtr size);

		/// <summary>
		/// U1 marshals the native result as a one-byte bool instead of the default four-byte BOOL.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool ColliderComponent_GetBoxShapeFromMeshes_private(IntPtr self, IntPtr meshes, int count, IntPtr o_center, IntPtr o_size);

		/// <summary>
		/// collisionFlags goes across as the enum's underlying int.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void ColliderComponent_CreateSphereShape_private(IntPtr self, IntPtr center, float radius, ShapeCollisionFlags collisionFlags);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool ColliderComponent_GetSphereShapeFromMeshes_private(IntPtr self, IntPtr meshes, int count, float containment, IntPtr o_center, IntPtr o_radius);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void ColliderComponent_CreateCylinderShape_private(IntPtr self, IntPtr start, IntPtr end, float radius);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool ColliderComponent_GetCylinderShapeFromMeshes_private(IntPtr self, IntPtr meshes, int count, float containment, IntPtr o_start, IntPtr o_end, IntPtr o_radius);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void ColliderComponent_CreateCapsuleShape_private(IntPtr self, IntPtr start, IntPtr end, float radius);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool ColliderComponent_GetCapsuleShapeFromMeshes_private(IntPtr self, IntPtr meshes, int count, float roundness, float containment, IntPtr o_start, IntPtr o_end, IntPtr o_radius);

		/// <summary>
		/// These mesh builders return false on failure; MeshColliderComponent falls back from the
		/// convex shape to the compressed shape when the convex build returns false.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool ColliderComponent_CreateConvexMeshShape_private(IntPtr self, IntPtr _meshes, int count);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool ColliderComponent_CreateCompressedMeshShape_private(IntPtr self, IntPtr meshes, int count);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool ColliderComponent_CreateStaticCompoundMeshShape_private(IntPtr self, IntPtr meshes, int count);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool ColliderComponent_CreateExtendedMeshShape_private(IntPtr self, IntPtr meshes, int count);

		/// <summary>
		/// The stream arguments of these save and load calls are native pointers passed through
		/// unchanged.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void ColliderComponent_SaveExtendedMesh_private(IntPtr self, IntPtr stream);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void ColliderComponent_LoadExtendedMesh_private(IntPtr self, IntPtr stream, [MarshalAs(UnmanagedType.U1)] bool loadMaterial);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void ColliderComponent_BuildMOPP_private(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void ColliderComponent_SaveMOPP_private(IntPtr self, IntPtr stream);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void ColliderComponent_LoadMOPP_private(IntPtr self, IntPtr stream);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool ColliderComponent_SaveShape_private(IntPtr self, IntPtr stream);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool ColliderComponent_LoadShape_private(IntPtr self, IntPtr stream);

		/// <summary>
		/// Returns a pointer to an ANSI string, which InternalShapeType reads.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern IntPtr ColliderComponent_GetInternalShapeType(IntPtr self);

        /// <summary>
        /// Both entry points end in Dispose2: this one, reached through the interface, passes
        /// disposing true; the public Dispose passes false, which skips the Disposing handlers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose() => Dispose2(true);

		[MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose() => Dispose2(false);

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle() { }

		[MethodImpl(MethodImplOptions.NoInlining)]
        protected void DestroyShape_private() => ColliderComponent_DestroyShape_private(Self);

		/// <summary>
		/// Each vector is passed by the address of its parameter copy on this call's stack, so the
		/// pointer is valid only while the native call runs.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        protected unsafe void CreateBoxShape_private(Vector3 center, Vector3 size) => ColliderComponent_CreateBoxShape_private(Self, (IntPtr)(&center), (IntPtr)(&size));

		[MethodImpl(MethodImplOptions.NoInlining)]
        protected unsafe void CreateSphereShape_private(Vector3 center, float radius, ShapeCollisionFlags collisionFlags) => ColliderComponent_CreateSphereShape_private(Self, (IntPtr)(&center), radius, collisionFlags);

		[MethodImpl(MethodImplOptions.NoInlining)]
        protected unsafe void CreateCylinderShape_private(Vector3 start, Vector3 end, float radius) => ColliderComponent_CreateCylinderShape_private(Self, (IntPtr)(&start), (IntPtr)(&end), radius);

		[MethodImpl(MethodImplOptions.NoInlining)]
        protected unsafe void CreateCapsuleShape_private(Vector3 start, Vector3 end, float radius) => ColliderComponent_CreateCapsuleShape_private(Self, (IntPtr)(&start), (IntPtr)(&end), radius);

		[MethodImpl(MethodImplOptions.NoInlining)]
        protected void SaveExtendedMesh_private(IntPtr stream) => ColliderComponent_SaveExtendedMesh_private(Self, stream);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void LoadExtendedMesh_private(IntPtr stream, [MarshalAs(UnmanagedType.U1)] bool loadMaterial) => ColliderComponent_LoadExtendedMesh_private(Self, stream, loadMaterial);

		[MethodImpl(MethodImplOptions.NoInlining)]
        protected void BuildMOPP_private() => ColliderComponent_BuildMOPP_private(Self);

		[MethodImpl(MethodImplOptions.NoInlining)]
        protected void SaveMOPP_private(IntPtr stream) => ColliderComponent_SaveMOPP_private(Self, stream);

		[MethodImpl(MethodImplOptions.NoInlining)]
        protected void LoadMOPP_private(IntPtr stream) => ColliderComponent_LoadMOPP_private(Self, stream);

		/// <summary>
		/// Builds an assembly-qualified type name from the native ANSI name. For example, a native
		/// name "Box" gives "Ixtarex.Engine.Box, Ixtarex.RigidBodyEngine".
		/// </summary>
		public string InternalShapeType { [MethodImpl(MethodImplOptions.NoInlining)] get => $"Ixtarex.Engine.{Marshal.PtrToStringAnsi(ColliderComponent_GetInternalShapeType(Self))}, Ixtarex.RigidBodyEngine"; }

		/// <summary>
		/// Fits a capsule to the native meshes; false when no fit is found.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static unsafe bool GetCapsuleShapeFromMeshes_private(IntPtr self, IntPtr[] meshes, int count, float roundness, float containment, out Vector3 start, out Vector3 end, out float radius)
		{
			// Locals are used because the address of a fixed stack variable can be taken, while
			// that of an out parameter can't be taken directly; the results are copied out
			// afterwards even when no fit is found.
			Vector3 s, e;
			float r;
			bool found;
			// fixed pins the array so the garbage collector cannot move it while the native side
			// reads count pointers from it; a null or empty array gives a null pointer.
			fixed (IntPtr* m = meshes)
				found = ColliderComponent_GetCapsuleShapeFromMeshes_private(self, (IntPtr)m, count, roundness, containment, (IntPtr)(&s), (IntPtr)(&e), (IntPtr)(&r));
			start = s;
			end = e;
			radius = r;
			return found;
		}

		/// <summary>
		/// Fits a cylinder to the native meshes; false when no fit is found.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static unsafe bool GetCylinderShapeFromMeshes_private(IntPtr self, IntPtr[] meshes, int count, float containment, out Vector3 start, out Vector3 end, out float radius)
		{
			Vector3 s, e;
			float r;
			bool found;
			// Same steps as the capsule fit, without roundness.
			fixed (IntPtr* m = meshes)
				found = ColliderComponent_GetCylinderShapeFromMeshes_private(self, (IntPtr)m, count, containment, (IntPtr)(&s), (IntPtr)(&e), (IntPtr)(&r));
			start = s;
			end = e;
			radius = r;
			return found;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static unsafe bool CreateConvexMeshShape_private(IntPtr self, IntPtr[] meshes, int count)
		{
			// Returning from inside fixed unpins the array once the native call has finished.
			fixed (IntPtr* m = meshes)
				return ColliderComponent_CreateConvexMeshShape_private(self, (IntPtr)m, count);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static unsafe bool CreateCompressedMeshShape_private(IntPtr self, IntPtr[] meshes, int count)
		{
			fixed (IntPtr* m = meshes)
				return ColliderComponent_CreateCompressedMeshShape_private(self, (IntPtr)m, count);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static unsafe bool CreateStaticCompoundMeshShape_private(IntPtr self, IntPtr[] meshes, int count)
		{
			fixed (IntPtr* m = meshes)
				return ColliderComponent_CreateStaticCompoundMeshShape_private(self, (IntPtr)m, count);
		}

		/// <summary>
		/// Passed unchanged to the native sphere builder.
		/// </summary>
		public enum ShapeCollisionFlags { None = 0, EnableInsideHits = 1 }
	}

	public abstract class AutomaticColliderComponent : ColliderComponent
	{
		/// <summary>
		/// Set by Generate when IsInternalRigidBodyValid is false, and read by the next OnCreate.
		/// </summary>
		protected bool setShapeFromMeshOnCreate = false;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected AutomaticColliderComponent() : base()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
		{
			// base.OnCreate comes first, so the native collider exists and has its built shape
			// before a fit replaces it.
			base.OnCreate();
			if (setShapeFromMeshOnCreate)
				SetShapeFromMeshes();
			// Cleared whether or not a fit ran, so one Generate call affects at most one OnCreate.
			setShapeFromMeshOnCreate = false;

		}

		/// <summary>
		/// The meshes of the collider's object, as native references.
		/// </summary>
		protected System.Collections.Generic.IEnumerable<INativeReference> GetOwnedMeshes()
		{
			// Lazy: each enumeration reads the object's current components.
			return GameObject.Components.OfType<MeshComponent>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void SetShapeFromMeshes() { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Category("Shape Generation"), Verb]
		public void Generate()
		{
			// With a valid rigid body the fit runs now; otherwise only the flag is set, and the
			// fit waits for OnCreate.
			if (IsInternalRigidBodyValid)
				SetShapeFromMeshes();
			else
				setShapeFromMeshOnCreate = true;
		}
	}
}
