using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Collections;
using Ixtarex.Sequences;
using Ixtarex.Aspects;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Cube geometry component. Its fast-access map is static, so every cube shares one map rather
	/// than holding its own.
	/// </summary>
	[Component("Graphics/Geometry/Cube", false)]
	public class CubeMeshComponent : MeshComponent, IFastAccess {
		private static Dictionary<FastTokenKey,int> __FastAccessMap;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void BindToNode(IntPtr sceneNode)
		{
			// The cube's own geometry is made on a new scene node of the game object.
			BindToNewSceneNodeCube_private(sceneNode);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CubeMeshComponent()
		{

		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value) {
		}
	}
}
