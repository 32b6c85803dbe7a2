/*
 * Drives a native static batching object through P/Invoke: it loads batch scene nodes from a baked
 * static geometry archive, wraps the native material of each batch, and switches visibility
 * between the GameObject's original meshes and the batches. Activation reapplies the stored
 * rendering layer. That call reloads the batches and then hides the original meshes, and
 * deactivation shows the meshes again. Native code calls back into two static methods that read
 * the static BatchSceneNodes and SegmentCompileMeshComponents lists, so those lists, like
 * Segments, are shared by every instance. Segment records link a mesh component to a batch scene
 * node index and its segment handles. They move from the per-instance unresolved table into
 * Segments once that node index is loaded, and material updates and editor updates then use them.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	[Component("Graphics/Batching/Static Batching", true)]

	[KeepInHeadlessMode(false)]
	public partial class StaticBatchingComponent : SceneNodeComponent,
		IBakeable, Aspects.IFastAccess
	{
		/// <summary>
		/// Places one mesh's segments in the batches: a batch scene node index plus two parallel
		/// handle arrays. The count constructor allocates both arrays at the same length. The array
		/// constructor keeps the caller's arrays as given, with no length check.
		/// </summary>
		public class SegmentInfos
		{
			public SegmentInfos( int batchSceneNodeIdx, int segmentCount )
			{
				BatchSceneNodeIdx = batchSceneNodeIdx;
				SegmentHandles = new int[segmentCount];
				BatchHandles = new int[segmentCount];
			}

			public SegmentInfos( int batchSceneNodeIdx, int[] segmentHandles, int[] batchHandles )
			{
				BatchSceneNodeIdx = batchSceneNodeIdx;
				SegmentHandles = segmentHandles;
				BatchHandles = batchHandles;
			}

			public int BatchSceneNodeIdx { get; private set; }
			public int[] SegmentHandles { get; private set; }
			public int[] BatchHandles { get; private set; }
		}

		/// <summary>
		/// Holds one loaded batch scene node: the render layers it was loaded for and one Material
		/// slot per batch. A slot stays null until CreateBatchMaterials fills it.
		/// </summary>
		public class BatchSceneNodeInfos : IDisposable
		{
			/// <summary>
			/// ReadBatchingFile passes one and the same array to every node it loads in a single
			/// call.
			/// </summary>
			public int[] RenderLayers;
			public Material[] Batches;

			public BatchSceneNodeInfos( int[] renderLayers, int batchCount )
			{
				RenderLayers = renderLayers;
				Batches = new Material[batchCount];
			}

			/// <summary>
			/// Disposes the materials but leaves them in their slots, so the entry must be dropped
			/// afterwards, as LoadBatches does.
			/// </summary>
			public void Dispose()
			{
				foreach( var batch in Batches )
					if( batch != null )
						batch.Dispose();
			}
		}

		/// <summary>
		/// Every entry point below takes the native object as self, except the callback
		/// registrations and the two multithread settings, which act globally.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr StaticBatchingComponent_Construct();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void StaticBatchingComponent_ClearBatchSceneNodes_private(
			IntPtr self );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void StaticBatchingComponent_BakeBatchSceneNode_private(
			IntPtr self, string archivePath, int batchSceneNodeIdx,
			IntPtr meshComponents, int count, IntPtr quantizationTypes,
			int batchSeparationConfig, [MarshalAs(UnmanagedType.U1)] bool isAnimated );

		/// <summary>
		/// A false result means no node exists at batchSceneNodeIdx, and ReadBatchingFile stops
		/// loading there.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool StaticBatchingComponent_LoadBatchSceneNode_private(
			IntPtr self, string archivePath, int batchSceneNodeIdx,
			IntPtr renderLayers, int renderLayerCount, [MarshalAs(UnmanagedType.U1)] bool optimizeBufferForSpace,
			[MarshalAs(UnmanagedType.U1)] bool isAnimated );
			
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void StaticBatchingComponent_SetSegmentVisibility(
			IntPtr self, int batchSceneNodeIdx, int segmentHandle, [MarshalAs(UnmanagedType.U1)] bool visible );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void StaticBatchingComponent_SetSegmentMaterial(
			IntPtr self, int batchSceneNodeIdx, int segmentHandle,
			IntPtr materialPtr, IntPtr attributeMapPtr );
				
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern int StaticBatchingComponent_GetSegmentVertexCount_private(
			IntPtr self, int batchSceneNodeIdx, int segmentHandle);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern int StaticBatchingComponent_GetSegmentBatch(
			IntPtr self, int batchSceneNodeIdx, int segment );

		/// <summary>
		/// material and attributeMap are out pointers. CreateBatchMaterials passes the address of a
		/// local IntPtr for material and zero for attributeMap.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void StaticBatchingComponent_GetBatchMaterial( IntPtr self, 
			int batchSceneNodeIdx, int segment, IntPtr material, IntPtr attributeMap );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern int StaticBatchingComponent_GetBatchCount( IntPtr self, 
			int batchSceneNodeIdx );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void StaticBatchingComponent_SetMeshSceneNodeVisibility_private(
			IntPtr self, IntPtr meshComponentPtr, [MarshalAs(UnmanagedType.U1)] bool visible );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void StaticBatchingComponent_SetMeshSceneNodesVisibility_private(
			IntPtr self, IntPtr meshComponents, int count, [MarshalAs(UnmanagedType.U1)] bool visible );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void StaticBatchingComponent_SetDriverBindings( IntPtr self,
			IntPtr meshComponentPtr, int batchSceneNodeIdx, IntPtr segmentHandles );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void StaticBatchingComponent_ResetDriverBindings( IntPtr self,
			IntPtr meshComponentPtrs, int count );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool StaticBatchingComponent_IsLoadingCompleted(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void StaticBatchingComponent_SetTintBatches( IntPtr self,
			[MarshalAs(UnmanagedType.U1)] bool tintBatches );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void StaticBatchingComponent_FreeMeshBuffers_private( IntPtr self,
			IntPtr meshComponentPtrs, int count );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void StaticBatchingComponent_FreeMeshes_private( IntPtr self,
			IntPtr meshComponentPtrs, int count );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr StaticBatchingComponent_GetBatchMesh_private( IntPtr self,
			int batchSceneNodeIdx );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void StaticBatchingComponent_UpdateSegmentsMaterial( IntPtr self,
			IntPtr meshComponentPtr, int batchSceneNodeIdx, IntPtr segmentHandles );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void StaticBatchingComponent_SetCastShadow_private( IntPtr self,
			[MarshalAs(UnmanagedType.U1)] bool castShadow );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void StaticBatchingComponent_SetTechniqueModifierEnable( IntPtr self,
			string techniqueModifier, [MarshalAs(UnmanagedType.U1)] bool enable );

		/// <summary>
		/// Native code keeps only a function pointer, so the delegate must stay referenced from
		/// managed code for as long as native may call it, or the garbage collector can reclaim it.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void StaticBatchingComponent_SetSegmentCompileCallback(
			SegmentCompileCallback segmentCompile );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void StaticBatchingComponent_SetBatchMaterialCallback(
			BatchMaterialCallback getMaterial );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool StaticBatchingComponent_GetUseRunTimeTransformSceneNode( IntPtr self );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void StaticBatchingComponent_SetUseRunTimeTransformSceneNode( IntPtr self,
			[MarshalAs(UnmanagedType.U1)] bool useRunTimeTransformSceneNode );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool StaticBatchingComponent_GetUseAnimatedMeshSeparation( IntPtr self );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void StaticBatchingComponent_SetUseAnimatedMeshSeparation( IntPtr self,
			[MarshalAs(UnmanagedType.U1)] bool useAnimatedMeshSeparation );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool StaticBatchingComponent_GetIsRunTimeSoftwareTransformSceneNodeMultiThread();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void StaticBatchingComponent_SetIsRunTimeSoftwareTransformSceneNodeMultiThread(
			[MarshalAs(UnmanagedType.U1)] bool isRunTimeSoftwareTransformSceneNodeMultiThread );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern int StaticBatchingComponent_GetRunTimeSoftwareTransformSceneNodeMultiThreadMultiBufferCount();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void StaticBatchingComponent_SetRunTimeSoftwareTransformSceneNodeMultiThreadMultiBufferCount(
			int count );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool StaticBatchingComponent_GetBatchInactiveMesh( IntPtr self );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void StaticBatchingComponent_SetBatchInactiveMesh( IntPtr self,
			[MarshalAs(UnmanagedType.U1)] bool batchInactiveMesh );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern int StaticBatchingComponent_GetVertexColorsCount_private(
			IntPtr self, int batchSceneNodeIdx);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void StaticBatchingComponent_GetVertexColors_private(IntPtr self,
			int batchSceneNodeIdx, IntPtr data);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void StaticBatchingComponent_SetVertexColors_private(IntPtr self,
			int batchSceneNodeIdx, IntPtr data);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern int StaticBatchingComponent_CopyMissingVertexStreams(IntPtr self,
			IntPtr meshComponentPtr, int batchSceneNodeIdx, IntPtr segmentHandles,
			[MarshalAs(UnmanagedType.U1)] bool hasTransformationAnimation);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr StaticBatchingComponent_GetStreamingSceneNode(IntPtr self,
			int layer);

		/// <summary>
		/// Native cleanup runs only if ConstructNative set a pointer. Clear(false) keeps the
		/// archive path but empties the shared mesh list.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (unsafePtr != IntPtr.Zero)
			{
				ClearBatchSceneNodes_private();
				Clear(false);
			}
		}

		/// <summary>
		/// The batches go (the native batch scene nodes and the batched roots); the static geometry
		/// file path stays.
		/// </summary>
		public void DestroyAllBatches()
		{
			// The static BatchSceneNodes entries and their materials stay. Only LoadBatches
			// disposes and drops them.
			Clear(false);
		}

		public delegate void SegmentCompileCallback( int renderLayer, int meshIdx,
			int partIdx, int segmentHandle );
		/// <summary>
		/// Returns a native material handle, or zero when the batch has none.
		/// </summary>
		public delegate IntPtr BatchMaterialCallback( int batchSceneNodeIdx, int batchIdx );

		static StaticBatchingComponent()
		{
		}

		/// <summary>
		/// meshIdx indexes the static SegmentCompileMeshComponents list, so that list must hold the
		/// meshes in the order native numbers them before native calls back. An out-of-range index
		/// throws inside the native callback. Clear empties the list.
		/// </summary>
		[MonoTouch.MonoPInvokeCallback (typeof(SegmentCompileCallback))]
		static void SegmentCompile( int batchSceneNodeIdx, int meshIdx,
			int partIdx, int segmentHandle )
		{
			MeshComponent meshComponent = SegmentCompileMeshComponents[meshIdx];
			meshComponent.Function<OnSegmentCreatedInfos, MeshComponent>(
				self => self.System_SegmentCreated( partIdx, segmentHandle ) );
		}

		/// <summary>
		/// Names the call that tells a mesh a segment of one of its parts was made.
		/// </summary>
		public struct OnSegmentCreatedInfos
		{
		}

		/// <summary>
		/// Answers the engine with the material of a batch, as CreateBatchMaterials made it.
		/// </summary>
		[MonoTouch.MonoPInvokeCallback (typeof(BatchMaterialCallback))]
		static IntPtr CreateBatchMaterial( int batchSceneNodeIdx, int batchIdx )
		{
			// Valid only for node and batch indices that ReadBatchingFile has already loaded. A
			// null slot answers zero.
			Material material = BatchSceneNodes[batchSceneNodeIdx].Batches[batchIdx];
			return material != null ? material.Handle : IntPtr.Zero;
		}

		/// <summary>
		/// Loads the batch scene nodes of the static geometry archive, one after another, until
		/// the engine has no more.
		/// </summary>
		private void ReadBatchingFile()
		{
			// With no path set, nothing loads and BatchSceneNodes stays as it is.
			if( staticGeoFilePath == null )
				return;

			// The array stays pinned for the whole loop, so the pointer given to native remains
			// valid across every load call.
			int[] renderLayers = new int[] { renderingLayer };
			unsafe {
				fixed ( int* pRenderLayers = renderLayers ) {
					// Starting at the current Count means loaded nodes are not read again and each
					// new node's list position equals its native index. Example: with 2 nodes in
					// the list, indices 2, 3, … are tried until the load returns false.
					// CreateBatchMaterial and UpdateSegmentsMaterial depend on this
					// position-equals-index rule.
					for( int idx = BatchSceneNodes.Count; StaticBatchingComponent_LoadBatchSceneNode_private( unsafePtr, staticGeoFilePath, idx,
						(IntPtr)pRenderLayers, renderLayers.Length, optimizeBufferForSpace, false ); ++idx )
					{
						// The batch count is asked only after a successful load, and it sizes the
						// node's material slots.
						BatchSceneNodes.Add( new BatchSceneNodeInfos( renderLayers, StaticBatchingComponent_GetBatchCount( unsafePtr, idx ) ) );
					}
				}
			}
		}

		/// <summary>
		/// Wraps the engine's material of every batch that has none yet.
		/// </summary>
		private void CreateBatchMaterials()
		{
			// idx serves both as list position and as native node index, by the rule
			// ReadBatchingFile keeps.
			for( int idx = 0; idx < BatchSceneNodes.Count; ++idx )
			{
				Material[] batches = BatchSceneNodes[idx].Batches;
				for( int batch = 0; batch < batches.Length; ++batch )
				{
					// Filled slots are skipped, so existing wrappers are not replaced and repeated
					// calls only wrap new batches.
					if( batches[batch] != null )
						continue;

					IntPtr material = IntPtr.Zero;
					unsafe {
						// Native writes the handle into the stack local whose address is passed
						// here.
						GetBatchMaterial( idx, batch, (IntPtr)(&material), IntPtr.Zero );
					}
					// A zero handle leaves the slot null, and CreateBatchMaterial then answers
					// zero for that batch.
					if( material != IntPtr.Zero )
						batches[batch] = new Material( material );
				}
			}
		}

		/// <summary>
		/// The meshes under this object that the batches draw instead.
		/// </summary>
		private IEnumerable<MeshComponent> GetRenderMeshes()
		{
			// A lazy query over GameObject.AllComponents, evaluated again on each call.
			return GameObject.AllComponents.OfType<MeshComponent>();
		}

		private bool ShouldBeUpdated { get; set; }

		/// <summary>
		/// Source pairs that IsDirty checks against the archive. Item2 is compared by write time,
		/// and Item1 must exist when Item2 is neither Collada nor glTF. Null counts as dirty, while
		/// Clear sets an empty list.
		/// </summary>
		List<Tuple<string, string>> BatchedColladaRoots = null;

		/// <summary>
		/// Static, so every instance sees the same list. Position equals native batch scene node
		/// index.
		/// </summary>
		static List<BatchSceneNodeInfos> BatchSceneNodes =
			new List<BatchSceneNodeInfos>();

		/// <summary>
		/// Segments whose node index is not loaded yet. UpdateSegmentsMaterial moves each one into
		/// Segments once its index is below BatchSceneNodes.Count.
		/// </summary>
		Dictionary<MeshComponent, SegmentInfos> UnresolvedSegments=
			new Dictionary<MeshComponent, SegmentInfos>();

		static Dictionary<MeshComponent, SegmentInfos> Segments =
			new Dictionary<MeshComponent, SegmentInfos>();

		public Action OnPreUpdateBatches;
		public Action OnPreReloadBatch;
		public Action OnPostReloadBatch;

		/// <summary>
		/// Read by SegmentCompile through the index that native passes.
		/// </summary>
		static List<MeshComponent> SegmentCompileMeshComponents =
			new List<MeshComponent>();

		/// <summary>
		/// These static fields keep the two callback delegates referenced for the process lifetime.
		/// </summary>
		static SegmentCompileCallback SegmentCompileCallbackDelegate = SegmentCompile;
		static BatchMaterialCallback BatchMaterialCallbackDelegate = CreateBatchMaterial;


		/// <summary>
		/// Relative to EditorUtils.GetAssetPath() in IsDirty, but passed to the native load as
		/// stored.
		/// </summary>
		string staticGeoFilePath = null;
		bool skipReadBatchingFile = false;

		bool reload = false;

		bool batchSkinnedMesh = false;

		bool stripOriginalMeshesBuffers = false;

		static readonly string Ext = ".StaticGeo";
		static readonly int FileVersion;

		bool useBaseFileName = false;

		/// <summary>
		/// OnActivate reapplies this value. Deactivation does not change it.
		/// </summary>
		int renderingLayer = 0;
		bool castShadow = true;

		public static readonly char[] seps;

		bool optimizeBufferForSpace = false;

		public static Func<IEnumerable<GameObject>, IEnumerable<GameObject>> stripFunction;

		Tuple<string, SegmentInfos>[] SegmentInfosDict;

		/// <summary>
		/// Clear(true) sets the path through its setter, which nulls BatchedColladaRoots again. So
		/// the empty list assigned first survives only with false, and in that case IsDirty finds
		/// no roots to check and can return false.
		/// </summary>
		private void Clear( bool clearStaticGeoFile=true )
		{
			BatchedColladaRoots = new List<Tuple<string, string>>();
			SegmentCompileMeshComponents.Clear();
			if( unsafePtr != IntPtr.Zero )
				ClearBatchSceneNodes_private();
			if( clearStaticGeoFile )
				StaticGeoFilePath = null;
		}

		[FileName("Static Geometry File", "*.StaticGeo")]
		public virtual string StaticGeoFilePath
		{
			// No getter. Any assignment also nulls the root list and requests a reload.
			set
			{
				staticGeoFilePath = value;
				SkipReadBatchingFile = false;
			}
		}

		private bool SkipReadBatchingFile
		{
			// The assigned value is ignored. True or false alike nulls the roots, so IsDirty
			// reports dirty, and sets reload.
			set
			{
				BatchedColladaRoots = null;
				Reload = true;
			}
		}

		[Browsable( false )]
		public bool Reload
		{
			set
			{
				reload = value;
			}
		}

		/// <summary>
		/// Assigning true or false only marks the bake dirty and requests a reload through
		/// SkipReadBatchingFile.
		/// </summary>
		public bool BatchSkinnedMesh
		{
			set
			{
				SkipReadBatchingFile = true;
			}
		}

		/// <summary>
		/// Same effect as BatchSkinnedMesh: the bake is marked dirty and a reload is requested.
		/// </summary>
		public bool StripOriginalMeshesBuffers
		{
			set
			{
				SkipReadBatchingFile = true;
			}
		}

		protected override void OnCreate()
		{
			base.OnCreate();
		}

		/// <summary>
		/// Reapplying the stored layer loads batches and hides the original meshes, unless the
		/// layer is Unbatched.
		/// </summary>
		public override void OnActivate()
		{
			base.OnActivate();
			RenderingLayer = renderingLayer;
		}

		public override void OnDeactivate()
		{
			base.OnDeactivate();
			// Shows the original meshes while keeping renderingLayer, so the next activation
			// restores the batches.
			RenderingLayer = RenderingLayers.Unbatched;
		}

		/// <summary>
		/// Stores the flag, then marks the bake dirty and requests a reload.
		/// </summary>
		public bool UseBaseFileName
		{
			set
			{
				useBaseFileName = value;
				SkipReadBatchingFile = false;
			}
		}

		public virtual bool IsDirty
		{
			get
			{
				// A missing path, missing baked file or unread root list counts as dirty.
				if( staticGeoFilePath == null || !File.Exists( EditorUtils.GetAssetPath() + staticGeoFilePath ) ||
					BatchedColladaRoots == null )
					return true;

				// In milliseconds. A root written 2 ms after the archive is stale, while one
				// written 1 ms after, or earlier, is not.
				const double epsilon = 1;
				DateTime assetModificationTime = File.GetLastWriteTimeUtc( EditorUtils.GetAssetPath() + staticGeoFilePath );
				for( int i = 0; i < BatchedColladaRoots.Count; ++i )
				{
					var tup = BatchedColladaRoots[i];
					string colladaRootPath = EditorUtils.GetAssetPath() + tup.Item2;
					// Roots that are not Collada or glTF also need their Item1 asset on disk.
					bool batchedColladaRootsIsCollada = colladaRootPath.EndsWith( MeshComponent.ColladaExt )
						|| colladaRootPath.EndsWith(MeshComponent.GLTFExt);
					if( colladaRootPath == null ||
						!File.Exists( colladaRootPath ) ||
						( File.GetLastWriteTimeUtc( colladaRootPath ) - assetModificationTime ).TotalMilliseconds > epsilon ||
						(!batchedColladaRootsIsCollada && !File.Exists( EditorUtils.GetAssetPath() + tup.Item1 ) ) )
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Loads any nodes not yet in the list and wraps their materials. Unlike LoadBatches, it
		/// keeps nodes that are already loaded.
		/// </summary>
		[Verb]
		public virtual void Bake()
		{
			ReadBatchingFile();
			CreateBatchMaterials();
		}

		int RenderingLayer
		{
			set
			{
				// Per-frame updates stop first. Unbatched shows the original meshes again; any other
				// value loads batches before the original meshes are hidden.
				ShouldBeUpdated = false;
				if( value == RenderingLayers.Unbatched )
				{
					SetMeshSceneNodesVisibility( true );
					return;
				}
				LoadBatches();
				SetMeshSceneNodesVisibility( false );
			}
		}

		/// <summary>
		/// Stored and sent to native at once, so the native object must already exist.
		/// </summary>
		public bool CastShadow
		{
			set
			{
				castShadow = value;
				SetCastShadow_private( castShadow );
			}
		}

		/// <summary>
		/// Stored only. It takes effect on the next ReadBatchingFile, which passes it to the native
		/// load.
		/// </summary>
		[Category( "Batching" )]
		public bool OptimizeBufferForSpace
		{
			set
			{
				optimizeBufferForSpace = value;
			}
		}

		[Verb("Load")]
		public void LoadBatches()
		{
			// Dispose frees each node's materials and the entries are then removed, so the file is
			// reread and materials rebuilt.
			for( int i = 0 ; i < BatchSceneNodes.Count; ++i )
			{
				// BatchSceneNodes is static, so this also disposes materials that other instances
				// loaded.
				BatchSceneNodes[i].Dispose();
			}
			BatchSceneNodes.Clear();

			if( BatchSceneNodes.Count == 0 )
			{
				ReadBatchingFile();
				CreateBatchMaterials();
			}
		}

		/// <summary>
		/// The array is pinned only for this call. No length is passed, so its size must match what
		/// native expects for node idx. A null or empty array pins as a null pointer.
		/// </summary>
		public void SetAllVertexColors(int idx, byte[] colors)
		{
			unsafe {
				fixed ( byte* pColors = colors ) {
					SetVertexColors_private( idx, (IntPtr)pColors );
				}
			}
		}

		/// <summary>
		/// One native call per handle. An empty handle array does nothing.
		/// </summary>
		private void SetSegmentsVisibility( SegmentInfos infos, bool visible )
		{
			for( int i = 0, count = infos.SegmentHandles.Length; i < count; ++i )
				SetSegmentVisibility( infos.BatchSceneNodeIdx, infos.SegmentHandles[i], visible );
		}

		/// <summary>
		/// Every mesh wrapper goes to native in one pinned call. With no meshes, the count is zero.
		/// </summary>
		void SetMeshSceneNodesVisibility( bool visible )
		{
			IntPtr[] meshPtrs = GetRenderMeshes().Select( m => m.GetMeshWrapper() ).ToArray();
			unsafe {
				fixed ( IntPtr* mesh = meshPtrs ) {
					SetMeshSceneNodesVisibility_private( (IntPtr)mesh, meshPtrs.Length, visible );
				}
			}
		}

		/// <summary>
		/// The mesh is resolved to its storage component first, and that component's wrapper is the
		/// one bound.
		/// </summary>
		private void SetDriverBindings( MeshComponent meshComponent, SegmentInfos infos )
		{
			MeshComponent storageMeshComponent;
			IxtarexEngine.Resolve( meshComponent, gameObject, out storageMeshComponent );

			unsafe {
				fixed ( int* segmentHandles = infos.SegmentHandles ) {
					SetDriverBindings( storageMeshComponent.GetMeshWrapper(),
						infos.BatchSceneNodeIdx, (IntPtr)segmentHandles );
				}
			}
		}

		/// <summary>
		/// The wrappers stay pinned for the single native call.
		/// </summary>
		private void ResetDriverBindings( IEnumerable<MeshComponent> meshComponents )
		{
			IntPtr[] meshPtrs = meshComponents.Select( m => m.GetMeshWrapper() ).ToArray();
			unsafe {
				fixed ( IntPtr* meshes = meshPtrs ) {
					ResetDriverBindings( (IntPtr)meshes, meshPtrs.Length );
				}
			}
		}

		/// <summary>
		/// Covers only meshes already in Segments. Unresolved entries for other meshes wait for an
		/// explicit call.
		/// </summary>
		public void UpdateAllSegmentsMaterial()
		{
			UpdateSegmentsMaterial( Segments.Keys );
		}

		public void UpdateSegmentsMaterial( IEnumerable<MeshComponent> meshComponents )
		{
			foreach( var meshComponent in meshComponents )
			{
				SegmentInfos infos = null;

				// Promotion happens only once the node index is loaded. Example: index 3 with 2
				// nodes stays unresolved, and after a load that reaches 4 nodes it moves to
				// Segments.
				if( UnresolvedSegments.TryGetValue( meshComponent, out infos ) &&
					infos.BatchSceneNodeIdx < BatchSceneNodes.Count )
				{
					UnresolvedSegments.Remove( meshComponent );
					Segments[meshComponent] = infos;
				}

				// && binds before ||. Segments is searched only when no unresolved entry was
				// found, and an entry whose index is still unloaded is skipped either way.
				if( infos == null &&
					!Segments.TryGetValue( meshComponent, out infos ) ||
					infos.BatchSceneNodeIdx >= BatchSceneNodes.Count )
					continue;

				int[] segmentHandles = infos.SegmentHandles;
				int batchSceneNodeIdx = infos.BatchSceneNodeIdx;

				unsafe {
					fixed ( int* pSegmentHandles = segmentHandles ) {
						MeshComponent storageMeshComponent;
						// Native receives the storage mesh's wrapper, not the wrapper of the key
						// component.
						IxtarexEngine.Resolve( meshComponent, gameObject, out storageMeshComponent );

						StaticBatchingComponent_UpdateSegmentsMaterial(
							unsafePtr, storageMeshComponent.GetMeshWrapper(),
							batchSceneNodeIdx, (IntPtr)pSegmentHandles );
					}
				}
			}
		}

		/// <summary>
		/// The count is read once. For each segmented mesh, every GameObject reached through links
		/// has its resolved mesh updated.
		/// </summary>
		private void UpdateImpl()
		{
			for( int i = 0, count = Segments.Count; i < count; ++i )
			{
				var keyValue = Segments.ElementAt( i );
				
				System.Action<GameObject, GameObject, MeshComponent> resolveUpdate = (gameObject, source, meshComponent) =>
				{
					IxtarexEngine.Resolve( meshComponent, gameObject, out meshComponent );
					meshComponent.System_Update();
				};
				IxtarexEngine.ForEachGameObjectFollowLinks( keyValue.Key, gameObject, resolveUpdate );
			}
		}

		public override void OnEditorUpdate()
		{
			UpdateImpl();
		}

		/// <summary>
		/// Returns a new default box on each call, so the batches add no bounds here.
		/// </summary>
		public override AxisBox3 WorldBoundingBox
		{
			get
			{
				return new AxisBox3();
			}
		}

		/// <summary>
		/// The native batching object this component holds; zero until ConstructNative has run.
		/// </summary>
		private IntPtr unsafePtr
		{
			get { return ((INativeReference)this).Self; }
			set { InitSelf( value ); }
		}

		protected override void ConstructNative()
		{
			// Any native call made before this runs passes a zero self pointer.
			unsafePtr = StaticBatchingComponent_Construct();
		}

		/// <summary>
		/// These wrappers forward to the native object, so they need ConstructNative to have run.
		/// </summary>
		protected void ClearBatchSceneNodes_private()
		{
			StaticBatchingComponent_ClearBatchSceneNodes_private( unsafePtr );
		}

		protected void BakeBatchSceneNode_private( string archivePath,
			int batchSceneNodeIdx, IntPtr meshComponents, int count, IntPtr quantizationTypes,
			int batchSeparationConfig, bool isAnimated )
		{
			StaticBatchingComponent_BakeBatchSceneNode_private( unsafePtr, archivePath, batchSceneNodeIdx,
				meshComponents, count, quantizationTypes, batchSeparationConfig,
				isAnimated );
		}
			
		public void SetSegmentVisibility( int batchSceneNodeIdx, int segmentHandle, bool visible )
		{
			StaticBatchingComponent_SetSegmentVisibility(
				unsafePtr, batchSceneNodeIdx, segmentHandle, visible );
		}

		public void SetSegmentMaterial(
			int batchSceneNodeIdx, int segmentHandle, IntPtr materialPtr, IntPtr attributeMapPtr )
		{
			StaticBatchingComponent_SetSegmentMaterial( unsafePtr, batchSceneNodeIdx, segmentHandle,
				materialPtr, attributeMapPtr );
		}
				
		public void GetBatchMaterial(
			int batchSceneNodeIdx, int segment, IntPtr material, IntPtr attributeMap )
		{
			StaticBatchingComponent_GetBatchMaterial( unsafePtr, batchSceneNodeIdx, segment, 
				material, attributeMap );
		}

		protected void SetMeshSceneNodeVisibility_private( IntPtr meshComponentPtr,
			bool visible )
		{
			StaticBatchingComponent_SetMeshSceneNodeVisibility_private( unsafePtr,
				meshComponentPtr, visible );
		}

		protected void SetMeshSceneNodesVisibility_private( IntPtr meshComponents,
			int count, bool visible )
		{
			StaticBatchingComponent_SetMeshSceneNodesVisibility_private( unsafePtr,
				meshComponents, count, visible );
		}
		
		public void SetDriverBindings( IntPtr meshComponentPtr, int batchSceneNodeIdx,
			IntPtr segmentHandles )
		{
			StaticBatchingComponent_SetDriverBindings( unsafePtr, meshComponentPtr, batchSceneNodeIdx,
				segmentHandles );
		}

		public void ResetDriverBindings( IntPtr meshComponentPtrs, int count )
		{
			StaticBatchingComponent_ResetDriverBindings( unsafePtr, meshComponentPtrs, count );
		}

		public void SetTintBatches( bool tintBatches )
		{
			StaticBatchingComponent_SetTintBatches( unsafePtr, tintBatches );
		}

		protected void FreeMeshBuffers_private( IntPtr meshComponentPtrs, int count )
		{
			StaticBatchingComponent_FreeMeshBuffers_private( unsafePtr, meshComponentPtrs, count );
		}

		protected void FreeMeshes_private( IntPtr meshComponentPtrs, int count )
		{
			StaticBatchingComponent_FreeMeshes_private( unsafePtr, meshComponentPtrs, count );
		}

		public void UpdateSegmentsMaterial(
			IntPtr meshComponentPtr, int batchSceneNodeIdx, IntPtr segmentHandles )
		{
			StaticBatchingComponent_UpdateSegmentsMaterial( unsafePtr,
				meshComponentPtr, batchSceneNodeIdx, segmentHandles );
		}

		protected void SetCastShadow_private( bool castShadow )
		{
			StaticBatchingComponent_SetCastShadow_private( unsafePtr, castShadow );
		}

		public void SetTechniqueModifierEnable( string techniqueModifier, bool enable )
		{
			StaticBatchingComponent_SetTechniqueModifierEnable( unsafePtr, techniqueModifier, enable );
		}

		/// <summary>
		/// To route native calls to SegmentCompile, pass SegmentCompileCallbackDelegate, which
		/// stays referenced.
		/// </summary>
		public static void SetSegmentCompileCallback(
			SegmentCompileCallback segmentCompile )
		{
			StaticBatchingComponent_SetSegmentCompileCallback( segmentCompile );
		}

		/// <summary>
		/// To route native calls to CreateBatchMaterial, pass BatchMaterialCallbackDelegate, which
		/// stays referenced.
		/// </summary>
		public static void SetBatchMaterialCallback(
			BatchMaterialCallback getMaterial )
		{
			StaticBatchingComponent_SetBatchMaterialCallback( getMaterial );
		}

		protected void GetVertexColors_private( int batchSceneNodeIdx, IntPtr data )
		{
			StaticBatchingComponent_GetVertexColors_private( unsafePtr, batchSceneNodeIdx, data );
		}

		protected void SetVertexColors_private( int batchSceneNodeIdx, IntPtr data )
		{
			StaticBatchingComponent_SetVertexColors_private( unsafePtr, batchSceneNodeIdx, data );
		}

		/// <summary>
		/// A global native setting with no self pointer, so it is shared by all instances.
		/// </summary>
		public static int RunTimeSoftwareTransformSceneNodeMultiThreadMultiBufferCount
		{
			set
			{
				StaticBatchingComponent_SetRunTimeSoftwareTransformSceneNodeMultiThreadMultiBufferCount(
					value );
			}
		}

		/// <summary>
		/// A global native setting with no self pointer, like the buffer count.
		/// </summary>
		public static bool IsRunTimeSoftwareTransformSceneNodeMultiThread
		{
			set
			{
				StaticBatchingComponent_SetIsRunTimeSoftwareTransformSceneNodeMultiThread(
					value );
			}
		}

		/// <summary>
		/// No managed copy is kept. The value goes straight to the native object.
		/// </summary>
		public bool UseAnimatedMeshSeparation
		{
			set
			{
				StaticBatchingComponent_SetUseAnimatedMeshSeparation( unsafePtr, value );
			}
		}

		/// <summary>
		/// Sent straight to the native object, with no managed copy.
		/// </summary>
		public bool BatchInactiveMesh
		{
			set
			{
				StaticBatchingComponent_SetBatchInactiveMesh( unsafePtr, value );
			}
		}

		/// <summary>
		/// Sent straight to the native object, with no managed copy.
		/// </summary>
		public bool UseRunTimeTransformSceneNode
		{
			set
			{
				StaticBatchingComponent_SetUseRunTimeTransformSceneNode( unsafePtr, value );
			}
		}
	}
}
