/*
 * Declares two wireframe box mesh components. BoxWireframe is registered under a component menu
 * path and exposes write-only Color, Min and Max plus a public legacy flag. BoundingBoxWireframe
 * derives from it and adds a GameObject field. Each class implements IFastAccess by lazily
 * building a static token map from its own type and then dispatching SetFastValue through that
 * map. Only BoxWireframe routes any entry, and that entry goes to its Color setter.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Templates;

using AABox3 = Ixtarex.Engine.AxisBox3;
using Vector3 = Ixtarex.Engine.Vector3;
using Color32 = Ixtarex.Engine.Color32;

namespace Ixtarex.Engine
{	
	[Component("Graphics/Geometry/Box Wireframe", false)]
	public class BoxWireframe : MeshComponent, IFastAccess
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BoxWireframe() {}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public BoxWireframe(Color32 color, bool legacy = true)
		{
		}
			
		public Color32 Color { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateMesh()
		{
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateSize()
		{
		}

		public Vector3 Min { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
		public Vector3 Max { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
		public bool legacy;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnEditorUpdate()
		{
		}

		#region FastAccess
		static void InitFastAccess()
		{
			// InitTokenMap also returns a MethodInfo map through dict; that map is discarded and
			// only the token-to-case map is kept.
			Dictionary<FastTokenKey, System.Reflection.MethodInfo> dict;
			__FastAccessMap = IFastAccessUtils.InitTokenMap(typeof(BoxWireframe), out dict);
		}
		/// <summary>
		/// Shared by all BoxWireframe instances and filled on the first SetFastValue call;
		/// BoundingBoxWireframe builds and keeps its own map from its own type.
		/// </summary>
		static Dictionary<FastTokenKey, int> __FastAccessMap;
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (__FastAccessMap == null) InitFastAccess();

			// The dictionary indexer throws KeyNotFoundException for a (token, level) pair that is
			// not in the map, so unknown tokens fail rather than being ignored; mapped values
			// without a case fall through and do nothing.
			switch (__FastAccessMap[new FastTokenKey(token, level)])
			{
				case 0x18764DD5:
					// A Color32 is assigned as is; any other value is converted through its
					// ToString text by Color32.Deserialize, so a null value throws
					// NullReferenceException here.
					if (value is Color32)
						Color = (Color32)value;
					else		
						Color = Color32.Deserialize(value.ToString());
					return;
			}
		}
		#endregion
	}
	
	public class BoundingBoxWireframe : BoxWireframe, IFastAccess
	{
		GameObject BoundingBoxGameObject;

		[MethodImpl(MethodImplOptions.NoInlining)]
        public BoundingBoxWireframe(Color32 color, GameObject boundingBoxGameObject)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateBoundingBox()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnEditorUpdate()
		{
		}

		#region FastAccess
		static void InitFastAccess()
		{
			Dictionary<FastTokenKey, System.Reflection.MethodInfo> dict;
			__FastAccessMap = IFastAccessUtils.InitTokenMap(typeof(BoundingBoxWireframe), out dict);
		}
		static Dictionary<FastTokenKey, int> __FastAccessMap;
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (__FastAccessMap == null) InitFastAccess();

			// Because BoundingBoxWireframe re-declares IFastAccess, interface calls on it land in
			// this method, not the base one, so the Color case handled by BoxWireframe is not
			// reached. Mapped tokens are ignored here and unmapped tokens still throw from the
			// indexer.
			switch (__FastAccessMap[new FastTokenKey(token, level)])
			{
			}
		}
		#endregion
	}
}
