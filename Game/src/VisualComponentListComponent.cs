/*
 * Caches the mesh and particle-system components found under its game object at creation, and
 * switches them on or off together through SetVisible. UnregisterChild removes another list's
 * cached components from this one, so a parent list stops toggling what a child list holds. The
 * child passed in must already have run OnCreate so that its arrays are filled.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;using System.Runtime.CompilerServices;
using Ixtarex.Aspects;namespace Game
{
	internal class VisualComponentListComponent : Component, IFastAccess
	{
		private MeshComponent[] meshes;

		private ParticleSystemComponent[] particleSystems;
		
		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>
		{
			{ new FastTokenKey("meshes"), 0 },
			{ new FastTokenKey("particleSystems"), 1 },
		};
[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCreate()
		{
			this.meshes = this.GameObject.GetComponentsInChildren<MeshComponent>(true).ToArray();
			this.particleSystems = this.GameObject.GetComponentsInChildren<ParticleSystemComponent>(true).ToArray();
		}
/// <summary>
		/// Forgets the meshes and particle systems of a child list (an effect leaving this object),
		/// so SetVisible no longer switches them.
		/// </summary>
[MethodImpl(MethodImplOptions.NoInlining)]
		public void UnregisterChild(VisualComponentListComponent child)
		{
			// Before OnCreate the arrays are null, so there is nothing to remove from.
			if (child == null || this.meshes == null)
			{
				return;
			}
			// Except is a set difference, so it also drops duplicate entries from this list.
			this.meshes = this.meshes.Except(child.meshes).ToArray();
			this.particleSystems = this.particleSystems.Except(child.particleSystems).ToArray();
		}
[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetVisible(bool visible)
		{
			// Array.ForEach throws on a null array, so SetVisible must not run before OnCreate.
			Array.ForEach<MeshComponent>(this.meshes, delegate(MeshComponent x)
			{
				x.Enabled = visible;
			});
			Array.ForEach<ParticleSystemComponent>(this.particleSystems, delegate(ParticleSystemComponent x)
			{
				x.Enabled = visible;
			});
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (token)
			{
			
			default:
				base.SetFastValue(token, level, value);
				break;
			}
		}
	}
}
