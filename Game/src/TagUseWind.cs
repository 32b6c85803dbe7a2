/*
 * Component registered under the "VFX/TagUseWind" path that works with the wind effect. It keeps a
 * WindComponent reference and a pair of visualize flags, and names one opaque and one transparent
 * wind material by asset path. Its activation, deactivation and editor-update hooks, its material
 * helpers for a MeshComponent, and its IFastAccess entry all belong to this same component.
 */
using Ixtarex.Engine;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;

namespace Game
{
    [Component("VFX/TagUseWind", false)]
    public class TagUseWind : Component, IFastAccess
    {
        WindComponent wc;

        bool visualize = false;
        bool oldVisualize = false;

        string windOpaqueMatName = "/Meshes/World/WorldMaterials/Mat_WorldObject_001WIND.mat";
        string windAlphaMatName = "/Meshes/World/WorldMaterials/Mat_WorldObject_001WINDTRANSP.mat";

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnActivate()
		{
	    }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnDeactivate()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnEditorUpdate()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetWindMaterial(MeshComponent mesh)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ResetWindMaterialTemp(MeshComponent mesh)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
