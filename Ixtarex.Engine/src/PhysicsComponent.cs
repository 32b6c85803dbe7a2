/*
 * Wraps a native physics world in an engine component. OnCreate builds the native object and keeps
 * its handle, and OnStart starts it and sends the layer collision filter. Each update runs native
 * steps either on the caller's thread or on a pool task next to parallelWork. Two static
 * concurrent maps, shared by every instance, find physics components and physics objects by native
 * handle. The filter is rebuilt from gameLayers and collisionMatrix into one int bit mask per
 * layer whenever the matrix is set after start or a pair changes. Disposal waits for any pending
 * deferred step before destroying the native object, because that task still steps through the
 * handle.
 */
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Aspects;
using Ixtarex.Util;
using Ixtarex.Engine.Physics;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Ixtarex.Engine {
	[Component("Global Components/Physics", true)]
	[KeepInHeadlessMode(true)]
	[Scriptable]
	public unsafe partial class PhysicsComponent : Component, ICollisionHandler, IDisposable, INativeReference, IFastAccess {

		public List<string> GameLayers { set { gameLayers = value; } }
		/// <summary>
		/// Each name's position in the list is its bit index in ApplyCollisionMatrix.
		/// </summary>
		public IEnumerable<string> Layers {
			get {
				foreach (var layer in gameLayers)
					yield return layer;
			}
		}
		public int LayersCount => gameLayers.Count;

		/// <summary>
		/// Before start the matrix is only stored and OnStart sends it; after start it goes to the
		/// native filter at once.
		/// </summary>
		public CollisionMatrix CollisionMatrix {
			set {
				collisionMatrix = value;
				if (IsStarted)
					ApplyCollisionMatrix();
			}
		}

		private List<string> gameLayers;
		private CollisionMatrix collisionMatrix;

		/// <summary>
		/// Read only when OnCreate builds the native object, so a change affects components created
		/// later, not existing ones.
		/// </summary>
		private static bool physicsMultithreaded;
		/// <summary>
		/// Concurrent because it is static and shared by every component, so any thread can look a
		/// component up by its native handle.
		/// </summary>
		private static ConcurrentDictionary<IntPtr, PhysicsComponent> physicsComponentByHandles;

		public static bool PhysicsMultithreaded { set { physicsMultithreaded = value; } }

		private static bool defaultDeferred;
		/// <summary>
		/// When true, UpdateSimulation returns without waiting for its native steps, and
		/// DeferredTask holds that pending task until WaitDeferred joins it.
		/// </summary>
		private bool deferred;
		private Task DeferredTask;
		/// <summary>
		/// Keyed by material Id, so registering the same Id again replaces the entry.
		/// </summary>
		private Dictionary<int, PhysicsMaterialComponent> materialMap = new Dictionary<int, PhysicsMaterialComponent>();
		/// <summary>
		/// Holds the physics objects of every world; GetActiveRigidBodies filters them by World.
		/// </summary>
		private static ConcurrentDictionary<IntPtr, PhysicsObjectComponent> physicsObjectsByHandles;

		/// <summary>
		/// Native handle. IntPtr.Zero means no native object, and Dispose2 and CloseHandle check
		/// for it before destroying.
		/// </summary>
		[TemplateIgnore(true)]
		IntPtr self;
		/// <summary>
		/// Runs on the calling thread while UpdateSimulation's native steps run on the pool.
		/// </summary>
		private Action parallelWork;
		/// <summary>
		/// Tells CloseHandle whether to destroy the current native object before a new handle
		/// replaces it.
		/// </summary>
		bool autoDestroy;
		bool disposed;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		[DllImport("__Internal", EntryPoint="PhysicsComponent_Destruct", CallingConvention = CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static extern void PhysicsComponent_Destruct(IntPtr self);

		[DllImport("__Internal", EntryPoint="PhysicsComponent_Construct", CallingConvention = CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static extern IntPtr PhysicsComponent_Construct([MarshalAs(UnmanagedType.U1)] bool useMultithreading);

		[DllImport("__Internal", EntryPoint="PhysicsComponent_SystemQuit", CallingConvention = CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static extern void PhysicsComponent_SystemQuit();

		[DllImport("__Internal", EntryPoint="PhysicsComponent_ThreadInit", CallingConvention = CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static extern void PhysicsComponent_ThreadInit();

		[DllImport("__Internal", EntryPoint="PhysicsComponent_ThreadQuit", CallingConvention = CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static extern void PhysicsComponent_ThreadQuit();

		[DllImport("__Internal", EntryPoint="PhysicsComponent_GarbageCollect", CallingConvention = CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static extern void PhysicsComponent_GarbageCollect();

		[DllImport("__Internal", EntryPoint="PhysicsComponent_GetInternalMemoryUsage", CallingConvention = CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static extern int PhysicsComponent_GetInternalMemoryUsage();

		[DllImport("__Internal", EntryPoint="PhysicsComponent_OnStart_private", CallingConvention = CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static extern void PhysicsComponent_OnStart_private(IntPtr self);

		[DllImport("__Internal", EntryPoint="PhysicsComponent_UpdateStep_private", CallingConvention = CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static extern void PhysicsComponent_UpdateStep_private(IntPtr self, float dt);

		[DllImport("__Internal", EntryPoint="PhysicsComponent_UpdateVisualDebugger", CallingConvention = CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static extern void PhysicsComponent_UpdateVisualDebugger(IntPtr self);

		[DllImport("__Internal", EntryPoint="PhysicsComponent_RegisterMaterial_private", CallingConvention = CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static extern void PhysicsComponent_RegisterMaterial_private(IntPtr self, int materialTypeId, IntPtr colors);

		[DllImport("__Internal", EntryPoint="PhysicsComponent_UnregisterMaterial_private", CallingConvention = CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static extern void PhysicsComponent_UnregisterMaterial_private(IntPtr self, int materialTypeId);

		[DllImport("__Internal", EntryPoint="PhysicsComponent_GetWorld", CallingConvention = CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static extern IntPtr PhysicsComponent_GetWorld(IntPtr self);

		[DllImport("__Internal", EntryPoint="PhysicsComponent_GetHeapAllocator", CallingConvention = CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static extern IntPtr PhysicsComponent_GetHeapAllocator(IntPtr self);

		[DllImport("__Internal", EntryPoint="PhysicsComponent_SetCollisionFilter_private", CallingConvention = CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static extern void PhysicsComponent_SetCollisionFilter_private(IntPtr self, IntPtr layerBitsPerLayer, int layerCount);

		[DllImport("__Internal", EntryPoint="PhysicsComponent_GetNewSystemGroup", CallingConvention = CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static extern int PhysicsComponent_GetNewSystemGroup(IntPtr self);

		[DllImport("__Internal", EntryPoint="PhysicsComponent_CollideClosestWithLine_private", CallingConvention = CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		static extern bool PhysicsComponent_CollideClosestWithLine_private(IntPtr self, IntPtr line, int layerMask, IntPtr o_collisionPoint, IntPtr o_collisionNormal, IntPtr o_collisionMaterial, IntPtr o_collider);

		[DllImport("__Internal", EntryPoint="PhysicsComponent_CollideAnyWithLine_private", CallingConvention = CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		static extern bool PhysicsComponent_CollideAnyWithLine_private(IntPtr self, IntPtr line, int layerMask);

		[DllImport("__Internal", EntryPoint="PhysicsComponent_CollideAllWithLine_private", CallingConvention = CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static extern int PhysicsComponent_CollideAllWithLine_private(IntPtr self, IntPtr line, int layerMask, IntPtr o_collisionPoint, IntPtr o_collisionNormal, IntPtr o_collisionMaterial, IntPtr o_collider, int maxSize);

		[DllImport("__Internal", EntryPoint="PhysicsComponent_CollideWithCollider_private", CallingConvention = CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static extern int PhysicsComponent_CollideWithCollider_private(IntPtr self, IntPtr collider, IntPtr o_collider, int maxSize);

		[DllImport("__Internal", EntryPoint="PhysicsComponent_CollideWithSphere_private", CallingConvention = CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static extern int PhysicsComponent_CollideWithSphere_private(IntPtr self, IntPtr center, float radius, int layer, IntPtr o_collider, int maxSize);

		[DllImport("__Internal", EntryPoint="PhysicsComponent_CollideClosestWithCollider_private", CallingConvention = CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		static extern bool PhysicsComponent_CollideClosestWithCollider_private(IntPtr self, IntPtr collider, IntPtr displacement, IntPtr o_collisionPoint, IntPtr o_collisionNormal, IntPtr o_collider);

		internal static void Register(PhysicsComponent o)
		{
		}

		internal static void Unregister(PhysicsComponent o)
		{
		}

		protected override void OnCreate()
		{
			// Uses the static multithreading flag as it stands at this moment.
			InitSelf(PhysicsComponent_Construct(physicsMultithreaded));
		}

		protected override void OnDestroy () {
		}

		public override void OnStart()
		{
			base.OnStart();
			OnStart_private();
			// The filter reaches the native side only after the native start call.
			ApplyCollisionMatrix();
		}

		public static bool DefaultDeferred { set { defaultDeferred = value; } }

		/// <summary>
		/// Whether the stable bodies take the continuous (time of impact) quality by default; when
		/// it is off they take the simple one.
		/// </summary>
		public static bool UseContinuousPhysicsDefault { get; set; } = true;
		public bool Deferred {
			set {
				var oldValue = deferred;
				deferred = value;

				// Only a change from on to off waits: the pending deferred task is joined, so no
				// step is still running once deferred mode is off. Setting true, or false again,
				// does nothing more.
				if (oldValue && !value)
					WaitDeferred();
			}
		}

		public void WaitDeferred()
		{
			if (DeferredTask != null)
			{
				DeferredTask.Wait();
				// Cleared so that a second WaitDeferred returns at once.
				DeferredTask = null;
			}
		}

		private void UpdateSimulationSteps(int count, float dt)
		{
			// A count of zero or less runs no step; count 3 with dt 0.02 runs three native steps
			// of 0.02 s in turn on this thread.
			for (int i = 0; i < count; i++)
				UpdateStep_private(dt);
		}

		/// <summary>
		/// The native simulation advances stepCount steps of dt seconds; its bodies report their
		/// contacts to the canvas as it goes.
		/// </summary>
		public void Step(float dt, int stepCount)
		{
			// Synchronous on the caller's thread, unlike UpdateSimulation, which steps on a pool
			// task.
			UpdateSimulationSteps(stepCount, dt);
		}

		private PhysicsCanvas canvas;

		/// <summary>
		/// The canvas that the world steps this component through; null for any other world.
		/// </summary>
		public PhysicsCanvas GetCanvasForWorld(World world)
		{
			if (world != World)
				return null;
			// Created on the first call for this component's world and reused after that.
			return canvas ?? (canvas = new PhysicsCanvas(world, this));
		}

		/// <summary>
		/// A contact of the step just taken reaches the body that reported it.
		/// </summary>
		public void AddCollisionForThisStep(CollisionResult collision)
		{
			// Only the body, the other object, the separating velocity and the material id come
			// from the collision; both vector arguments get default (zero) vectors.
			RigidBodyComponent.OnPhysicsContactImpl(collision.RigidBody, collision.PhysicsObject, default(Vector3), collision.SeparatingVelocity, default(Vector3), collision.MaterialId);
		}

		/// <summary>
		/// Both branches start the native steps on a pool task and run parallelWork on this thread
		/// meanwhile. They differ only in whether this call waits for the steps.
		/// </summary>
		internal void UpdateSimulation(int count, float dt)
		{
			if (deferred)
			{
				// The task is kept in DeferredTask and the call returns while steps may still run.
				// WaitDeferred, the Deferred setter going from on to off, or Dispose2 joins it
				// later.
				DeferredTask = ThreadPool.CreateAndStart(() => {
					for (int i = 0; i < count; i++)
						PhysicsComponent_UpdateStep_private(self, dt);
				});

				parallelWork();
			}
			else
			{
				var task = ThreadPool.CreateAndStart(() => {
					for (int i = 0; i < count; i++)
						PhysicsComponent_UpdateStep_private(self, dt);
				});

				parallelWork();
				// Blocks until all count steps are done, so the world is fully stepped when this
				// returns.
				task.Wait();
			}
		}

		public void RegisterPhysicsMaterial(PhysicsMaterialComponent materialComp)
		{
			// The six colors go to the native side through ColorPool.Take as one pointer. The
			// native registration comes before the managed map entry.
			PhysicsComponent_RegisterMaterial_private(self, materialComp.Id, ColorPool.Take(materialComp.ColorSkidStart, materialComp.ColorSkidEnd, materialComp.ColorSandStart, materialComp.ColorSandEnd, materialComp.ColorMudStart, materialComp.ColorMudEnd));
			materialMap[materialComp.Id] = materialComp;
		}

		public void UnregisterPhysicsMaterial(PhysicsMaterialComponent materialComp)
		{
			PhysicsComponent_UnregisterMaterial_private(self, materialComp.Id);
			// Remove on an Id that is not in the map returns false without throwing.
			materialMap.Remove(materialComp.Id);
		}

		public void SetCollisionBetweenLayers(CollisionLayer firstLayer, CollisionLayer secondLayer, bool collisionEnabled)
		{
			collisionMatrix[firstLayer, secondLayer] = collisionEnabled;
			// The whole matrix is recomputed and sent again, even for a change to one pair.
			ApplyCollisionMatrix();
		}

		/// <summary>
		/// Returns early with no matrix. Otherwise it hands the matrix the current layer list,
		/// builds one mask per layer in which bit j is set when that layer pairs with layer j, and
		/// sends all masks in one native call.
		/// </summary>
		void ApplyCollisionMatrix() {
			if (collisionMatrix == null)
				return;
			collisionMatrix.Layers = gameLayers;

			var layerNameToIndex = new Dictionary<string, int>();

			// fill layer index dictionary
			int i = 0;
			// The index is the list position. With a duplicate name the later position wins, so
			// both copies share its bit.
			foreach (var layer in gameLayers)
				layerNameToIndex[layer] = i++;

			// compute collision mask for each layer
			var layerBits = new int[gameLayers.Count];
			foreach (var layer in gameLayers) {
				var bit = layerNameToIndex[layer];

				foreach (var layer2 in gameLayers) {
					var bit2 = layerNameToIndex[layer2];

					var testA = (Layer32)collisionMatrix.GetValue(layer, layer2);
					var testB = (Layer32)collisionMatrix.GetValue(layer2, layer);

					// A pair counts when either orientation's stored value is non-null and its
					// Check on the row layer returns true. Example with layers Default, Player,
					// Debris: Default enabled with Player sets row 0 to 1<<1 = 2, and adding
					// Debris makes it 2|4 = 6.
					if ((testA != null && testA.Check(layer)) || (testB != null && testB.Check(layer))) {
						// Each mask is one int, and C# keeps only the low five bits of the shift
						// count, so only 32 layers get distinct bits and index 32 shares bit 0.
						layerBits[bit] |= (1 << bit2);
					}
				}
			}

			// fixed pins the array so the garbage collector can't move it while native code reads
			// it. The pointer is valid only for this statement, and the length goes with it.
			fixed (int* layerBitsPtr = layerBits)
				PhysicsComponent_SetCollisionFilter_private(self, (IntPtr)layerBitsPtr, layerBits.Length);
		}

		[Scriptable]
		public void ApplyImpulseInRange(Vector3 center, float radius, float magnitude)
		{
		}

		internal static void Register(PhysicsObjectComponent o) {
			// Assigning through the indexer replaces any earlier object with the same handle.
			PhysicsComponent.physicsObjectsByHandles[((INativeReference)o).Self] = o;
		}

		internal static void Unregister(PhysicsObjectComponent o) {
			// With a missing handle TryRemove returns false; the parameter o is reused as the out
			// target and overwritten.
			PhysicsComponent.physicsObjectsByHandles.TryRemove(((INativeReference)o).Self, out o);
		}

		public static void SystemQuit() {
			PhysicsComponent_SystemQuit();
		}

		public static void ThreadInit() {
			PhysicsComponent_ThreadInit();
		}

		public static void ThreadQuit() {
			PhysicsComponent_ThreadQuit();
		}

		public static void GarbageCollect() {
			PhysicsComponent_GarbageCollect();
		}

		protected void OnStart_private() {
			PhysicsComponent_OnStart_private(self);
		}

		protected void UpdateStep_private(float dt) {
			PhysicsComponent_UpdateStep_private(self, dt);
		}

		/// <summary>
		/// The native physics world, for the systems that simulate in it (the animation middleware).
		/// </summary>
		public IntPtr GetWorld() {
			return PhysicsComponent_GetWorld(self);
		}

		/// <summary>
		/// The native physics allocator, for the same systems.
		/// </summary>
		public IntPtr GetHeapAllocator() {
			return PhysicsComponent_GetHeapAllocator(self);
		}

		public void UpdateVisualDebugger() {
			PhysicsComponent_UpdateVisualDebugger(self);
		}

		protected void RegisterMaterial_private(int materialTypeId, Ixtarex.Engine.Color colors) {
			PhysicsComponent_RegisterMaterial_private(self,materialTypeId,ColorPool.Take(colors));
		}

		protected void UnregisterMaterial_private(int materialTypeId) {
			PhysicsComponent_UnregisterMaterial_private(self,materialTypeId);
		}

		protected void SetCollisionFilter_private(IntPtr layerBitsPerLayer, int layerCount) {
			PhysicsComponent_SetCollisionFilter_private(self,layerBitsPerLayer,layerCount);
		}

		public int ActiveRigidBodiesCount {
			get {
				// Passing null only counts the bodies and collects nothing.
				return GetActiveRigidBodies(null);
			}
		}

		/// <summary>
		/// Counts the physics objects of this component's world that are active and have a rigid
		/// body, adding them to activeBodies when it is given.
		/// </summary>
		int GetActiveRigidBodies(ICollection<PhysicsObjectComponent> activeBodies) {
			int count = 0;
			foreach (var physicsObject in physicsObjectsByHandles.Values) {
				// The shared map holds objects of all worlds, so objects of other worlds, inactive
				// ones and ones without a valid internal rigid body are skipped. Example: four
				// entries, one in another world and one inactive, give 2.
				if (physicsObject.World != World || !physicsObject.Active || !physicsObject.IsInternalRigidBodyValid)
					continue;
				count++;
				activeBodies?.Add(physicsObject);
			}
			return count;
		}

		/// <summary>
		/// Native collision callbacks name the physics component by its handle.
		/// </summary>
		void InitSceneHandlers(IntPtr handle) {
			// A zero handle, where construction gave no object, is not registered.
			if (handle != IntPtr.Zero)
				physicsComponentByHandles[handle] = this;
		}

		[TemplateIgnore(true)]
		IntPtr INativeReference.Self { get { return self;} }

		protected event Action Disposing;

		/// <summary>
		/// CloseHandle runs with the previous autoDestroy, so an owned earlier native object is
		/// destroyed before it is replaced; the new flag applies to the next replacement.
		/// </summary>
		protected void InitSelf(IntPtr _self, bool autoDestroy = true) {
			CloseHandle();
			self = _self;
			InitSceneHandlers(self);
			this.autoDestroy = autoDestroy;
		}

		void CloseHandle() {
			if (autoDestroy && self != IntPtr.Zero) {
				Dispose2(false);
			}

			// Cleared even when nothing was destroyed, so a handle this component does not own is
			// dropped without Destruct.
			self = IntPtr.Zero;
		}

		void IDisposable.Dispose() {
			// The explicit interface member forwards to the public Dispose.
			Dispose();
			GC.SuppressFinalize(this);
		}

		public void Dispose() {
			Dispose2(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose2(bool disposing) {
			if (self != IntPtr.Zero) {
				// The wait comes first because a deferred task still steps through self. Zeroing
				// the handle afterwards makes later calls do nothing.
				WaitDeferred();
				PhysicsComponent_Destruct(self);
				self = IntPtr.Zero;
			}
		}

		protected virtual void ConstructNative([MarshalAs(UnmanagedType.U1)] bool useMultithreading) {
			// Same as OnCreate, but the multithreading flag comes from the caller instead of the
			// static setting.
			InitSelf(PhysicsComponent_Construct(useMultithreading));
		}

		/// <summary>
		/// The static constructor runs before any instance or static member is used, so Register,
		/// Unregister and InitSceneHandlers always find their maps in place.
		/// </summary>
		static PhysicsComponent() {
			physicsComponentByHandles = new ConcurrentDictionary<IntPtr, PhysicsComponent>();
			physicsObjectsByHandles = new ConcurrentDictionary<IntPtr, PhysicsObjectComponent>();
			__FastAccessMap = new Dictionary<FastTokenKey, int>();
		}

		void IFastAccess.SetFastValue(int token, int level, object value) {
		}
	}
}
