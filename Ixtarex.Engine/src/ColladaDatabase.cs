using System; 
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Native code writes these structs straight into pinned arrays, so field order and types must
	/// match the native layout.
	/// </summary>
	public struct ColladaDatabaseNode
	{
		public IntPtr Node;
		IntPtr uid;
		IntPtr name;
		public Type type;

		/// <summary>
		/// What a node of a Collada scene holds, by the engine's numbering: a plain node (a transform
		/// with children) or an instance of a geometry.
		/// </summary>
		public enum Type
		{
			Node = 0,
			Geometry = 1
		}

		/// <summary>
		/// A geometry node as the Collada settings match it: its name and type, read from the node.
		/// </summary>
		public struct GeometryNode
		{
			public string name;
			public Type type;

			public static explicit operator GeometryNode(ColladaDatabaseNode node)
			{
				return new GeometryNode { name = node.Name, type = node.type };
			}
		}

		public string UID { get { return Marshal.PtrToStringUTF8(uid); } }
		public string Name { get { return Marshal.PtrToStringUTF8(name); } }

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		extern static int ColladaDatabase_GetNodeChildren_private(IntPtr node, IntPtr children, int max);

		/// <summary>
		/// The buffer starts at 5 entries and doubles whenever it comes back full, because a full
		/// buffer may be truncated. For 12 children the calls use 5, then 10, then 20, and 12
		/// entries are yielded.
		/// </summary>
		public IEnumerable<ColladaDatabaseNode> Children
		{
			get
			{
				var buf = new ColladaDatabaseNode[5];
				int count = 0;
				while (true)
				{
					// The array is pinned only for the duration of the native call and freed
					// before it grows.
					var fixedPointer = GCHandle.Alloc(buf, GCHandleType.Pinned);
					count = ColladaDatabase_GetNodeChildren_private(Node, fixedPointer.AddrOfPinnedObject(), buf.Length);
					fixedPointer.Free();

					if (count < buf.Length)
						break;
					buf = new ColladaDatabaseNode[buf.Length * 2];
				}

				for (var i = 0; i < count; ++i)
					yield return buf[i];
			}
		}
	}

	struct SceneNodeUID
	{
		public IntPtr SceneNode;
		IntPtr colladaUID;
		public string ColladaUID { get { return Marshal.PtrToStringUTF8(colladaUID); } }
	}

	public class ColladaDatabase : IDisposable, INativeReference
	{
		public const string RootUID = "$default";
		IntPtr handle;
		/// <summary>
		/// Each thread gets its own array of 10 entries.
		/// </summary>
		static System.Threading.ThreadLocal<SceneNodeUID[]> nodeHandles = new System.Threading.ThreadLocal<SceneNodeUID[]>(() => new SceneNodeUID[10]);
		const int workBufferSize = 4096;
		/// <summary>
		/// Static buffer of workBufferSize entries. Children allocates its own buffer of this size
		/// for each enumeration.
		/// </summary>
		static readonly ColladaDatabaseNode[] workBuffer = new ColladaDatabaseNode[workBufferSize];

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] static extern void ColladaDatabase_Destruct(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] static extern int ColladaDatabase_GetRootChildren_private(IntPtr db, IntPtr children, int max);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] static extern int ColladaDatabase_GetNodeChildren_private(IntPtr node, IntPtr children, int max);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] static extern IntPtr ColladaDatabase_GetSceneNodeUIDsBegin_private(IntPtr sceneNode, IntPtr count);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] static extern void ColladaDatabase_GetSceneNodeUIDsEnd_private(IntPtr sceneNode, IntPtr allNodes, IntPtr nodeUIDs, int count);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] static extern IntPtr ColladaDatabase_GetComponentSceneNode_private(IntPtr parent);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] static extern IntPtr ColladaDatabase_ConstructScene_private(IntPtr database, IntPtr world); 
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] static extern void ColladaDatabase_ReleaseScene_private(IntPtr scene); 
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] static extern IntPtr ColladaDatabase_ConstructAnimator_private(IntPtr database);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] static extern IntPtr ColladaDatabase_ConstructAnimationPackage_private(IntPtr database);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] static extern IntPtr ColladaDatabase_GetMaterial_private(IntPtr database, string uid);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] static extern IntPtr ColladaDatabase_CreateMaterial_private(IntPtr db, IntPtr material);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] static extern void ColladaDatabase_PreloadShaders_private(IntPtr db);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] static extern int ColladaDatabase_GetAnimationClipCount_private(IntPtr db);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] static extern IntPtr ColladaDatabase_GetAnimationClip_private(IntPtr db, int index);


		[TemplateIgnore(true)] IntPtr self;

		protected event Action Disposing;
		bool autoDestroy;
		bool disposed;

		/// <summary>
		/// Only handle is set here. self stays zero until InitSelf runs, so CloseHandle does
		/// nothing before then. ColladaManager.GetDatabase makes it for a file.
		/// </summary>
		internal ColladaDatabase(IntPtr handle)
		{
			this.handle = handle;
		}

		public IEnumerable<ColladaDatabaseNode> Children
		{
			get
			{
				var count = 0;
				var workBuffer = new ColladaDatabaseNode[workBufferSize];
				var root = new ColladaDatabaseNode();
				// Only one root child is requested, and the children listed afterwards are that
				// node's children.
				count = ColladaDatabase_GetRootChildren_private(handle, Marshal.UnsafeAddrOfPinnedArrayElement(workBuffer, 0), 1);
				// A database without root children yields an empty sequence.
				if (count == 0) yield break;
				root = workBuffer[0];
				int max = workBufferSize;
				int collected = 0;
				// Chunks are written at offset collected and capped by the remaining count. The loop
				// stops when the native call returns 0 or max entries are collected.
				do
				{
					count = ColladaDatabase_GetNodeChildren_private(root.Node, Marshal.UnsafeAddrOfPinnedArrayElement(workBuffer, collected), Math.Min(workBufferSize, max - collected));
					collected += count;
				} while (count > 0 && collected < max);

				for (var i = 0; i < collected; ++i)
					yield return workBuffer[i];
			}
		}

		public static void ReleaseScene(IntPtr scene)
		{
			ColladaDatabase_ReleaseScene_private(scene);
		}

		/// <summary>
		/// The shaders of the database of the source file are made ready.
		/// </summary>
        public static void PreloadShaders(string source)
        {
            var database = ColladaManager.GetDatabase(source);
            if (database != null)
                ColladaDatabase_PreloadShaders_private(database.handle);
        }

		[TemplateIgnore(true)]
		IntPtr INativeReference.Self { get { return self; } }

		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			self = _self;
			this.autoDestroy = autoDestroy;
		}

		void CloseHandle()
		{
			if (self != IntPtr.Zero)
				ColladaDatabase_Destruct(self);
			self = IntPtr.Zero;
		}

		/// <summary>
		/// Disposing is raised on every call. The native destruct runs only when autoDestroy is
		/// true, and self is zeroed after it runs.
		/// </summary>
		void IDisposable.Dispose()
		{
			if (Disposing != null)
				Disposing();

			if (disposed) return;

			Dispose2(true);
			if (autoDestroy)
				CloseHandle();

			disposed = true;
			GC.SuppressFinalize(this);
		}

		public void Dispose()
		{
			((IDisposable)this).Dispose();
		}


		protected virtual void Dispose2(bool disposing)
		{ }

		protected static void GetSceneNodeUIDsEnd_private(IntPtr sceneNode, IntPtr allNodes, IntPtr nodeUIDs, int count)
		{
			ColladaDatabase_GetSceneNodeUIDsEnd_private(sceneNode, allNodes, nodeUIDs, count);
		}
		protected static void ReleaseScene_private(IntPtr scene)
		{
			ColladaDatabase_ReleaseScene_private(scene);
		}
        protected static void PreloadShaders_private(IntPtr db)
        {
            ColladaDatabase_PreloadShaders_private(db);
        }
	}
}
