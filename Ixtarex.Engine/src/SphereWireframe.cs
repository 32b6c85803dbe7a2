/*
 * Declares a wireframe sphere mesh component, registered under a component menu path. It exposes a
 * write-only Color and Radius and a ShowInnerSphere switch. Like the box wireframes, it implements
 * IFastAccess: the first SetFastValue call lazily builds a static token map from this type, and
 * later calls dispatch through it to the Color setter.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

using Vector3 = Ixtarex.Engine.Vector3;
using Color32 = Ixtarex.Engine.Color32;

namespace Ixtarex.Engine
{	
	[Component("Graphics/Geometry/Sphere Wireframe", false)]
	public class SphereWireframe : MeshComponent, IFastAccess
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SphereWireframe()
			: base()
		{}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SphereWireframe(Color32 color)
			: base()
		{}
			
		public Color32 Color { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateMesh()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShowInnerSphere(bool visible)
		{
		}

		private float radius;

		/// <summary>
		/// Each assignment stores the value and at once calls UpdateMesh, so every change of radius
		/// rebuilds the mesh.
		/// </summary>
		public float Radius { [MethodImpl(MethodImplOptions.NoInlining)] set { radius = value; UpdateMesh(); } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnEditorUpdate()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateSize()
		{
		}

		#region FastAccess
		static void InitFastAccess()
		{
			Dictionary<FastTokenKey, System.Reflection.MethodInfo> dict;
			__FastAccessMap = IFastAccessUtils.InitTokenMap(typeof(SphereWireframe), out dict);
		}
		static Dictionary<FastTokenKey, int> __FastAccessMap;
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (__FastAccessMap == null) InitFastAccess();

			// An unmapped (token, level) pair throws KeyNotFoundException from the indexer; mapped
			// values without a case do nothing.
			switch (__FastAccessMap[new FastTokenKey(token, level)])
			{
				case 0x18764DD5:
					// Same handling as BoxWireframe: a Color32 is assigned directly, and anything
					// else is parsed from its ToString text by Color32.Deserialize.
					if (value is Color32)
						Color = (Color32)value;
					else		
						Color = Color32.Deserialize(value.ToString());
					return;
			}
		}
		#endregion
	}
}
