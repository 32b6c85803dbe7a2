/*
 * Drives a native planar shadow object from managed setters. ConstructNative creates the native
 * object, and every later native call passes its handle. The setters for plane, color and flags
 * post their native call to the application context, so the values land later and in the order
 * they were set. The occluder list and the directional light are instead recorded with dirty
 * flags, which OnPostUpdate checks each frame to rebuild the native occluder set or to push the
 * light's direction and then call the native update. The native functions are imported from the
 * running process itself.
 */
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	/// <summary>An artist controlled planar projection of a mesh cast onto a different mesh (ground).</summary>
	[Component("Graphics/Geometry/Planar Shadow", false)]
	public class PlanarShadowComponent : SceneNodeComponent, IFastAccess
	{
		public EmbeddedLightComponent DirectionalLight
		{
			set
			{
				// Setting the light only flags the change. Its direction is read in a later
				// post-update.
				light = value;
				signalDirectionalLightChanged = true;
			}
		}

		private bool OccluderListDirty
		{
			set
			{
				occluderListDirty = value;
			}
		}

		public Vector3 LightDirection
		{
			set
			{
				// The closure captures the value, so two quick sets queue two native calls,
				// applied in the order they were made.
				QueueOnMainThread(() =>
				{
					SetLightDirection_private(value);
				});
			}
		}

		private void UpdateOccluderList()
		{
			// The list reference is captured at this point, so a list assigned afterwards is not
			// used by the queued action. Null entries in the list are skipped.
			var currentOccluderList = occluders;
			if (currentOccluderList != null)
			{
				QueueOnMainThread(() =>
				{
					foreach (var occluder in currentOccluderList)
					{
						if (occluder != null)
						{
							AddOccluder_private(occluder.Native);
						}
					}
				});
			}
		}

		public List<MeshComponent> Occluders
		{
			set
			{
				// The list is kept by reference and is read only when the rebuild runs.
				this.occluders = value;
				OccluderListDirty = true;
			}
		}

		private void DoUpdate()
		{
			// When both flags are set, only the occluder rebuild happens in this frame, and the
			// light branch waits for a later post-update.
			if (signalDirectionalLightChanged || occluderListDirty)// Light data changed
			{
				if (occluderListDirty)// Occluders changed
				{
					QueueOnMainThread(() =>
					{
						ClearOccluders_private();

						// The dirty flag is cleared only inside the posted action, so any
						// post-update that runs before that action is processed still sees the
						// flag set.
						occluderListDirty = false;
						// This runs inside the posted action, so the adds are posted again and
						// therefore run after the clear.
						UpdateOccluderList();
					});
				}
				else
				{
					if (signalDirectionalLightChanged)
					{
						if (light != null)
						{
							// The direction goes through the LightDirection setter, so it reaches
							// the native object later on the main thread, while Update_private
							// below runs immediately.
							LightDirection = light.Direction;
						}
					}

					Update_private();
				}
			}
		}

		protected override void ConstructNative()
		{
			Native = PlanarShadowComponent_Construct();
		}

		/// <summary>
		/// The native object's handle: ConstructNative sets it, and every native call passes it.
		/// </summary>
		protected IntPtr Native
		{
			get { return ((INativeReference)this).Self; }
			set { InitSelf(value); }
		}

		/// <summary>
		/// The action runs on the main thread, with the application's posted work of the next
		/// frame.
		/// </summary>
		private void QueueOnMainThread(Action action)
		{
			// The lambda ignores the post's state argument, which is always null here.
			GameApplication.Instance.Context.Post(state => action(), null);
		}

		protected void SetLightDirection_private(Vector3 lightDirection)
		{
			// The vector is copied into a marshalled native buffer, and that buffer's pointer is
			// passed instead of the managed struct.
			MarshalVector3 lightDirectionMarshal = new MarshalVector3(lightDirection);
			PlanarShadowComponent_SetLightDirection_private(Native, lightDirectionMarshal.Native);
		}

		protected void AddOccluder_private(IntPtr mesh)
		{
			PlanarShadowComponent_AddOccluder_private(Native, mesh);
		}

		protected void ClearOccluders_private()
		{
			PlanarShadowComponent_ClearOccluders_private(Native);
		}

		protected void Update_private()
		{
			PlanarShadowComponent_Update_private(Native);
		}

		public Vector3 PlaneNormal
		{
			set
			{
				QueueOnMainThread(() =>
				{
					MarshalVector3 planeNormalMarshal = new MarshalVector3(value);
					PlanarShadowComponent_SetPlaneNormal(Native, planeNormalMarshal.Native);
				});
			}
		}

		public bool SnapToGameObject
		{
			set
			{
				QueueOnMainThread(() =>
				{
					PlanarShadowComponent_SetSnapToGameObject(Native, value);
				});
			}
		}

		public Color ShadowColor
		{
			set
			{
				QueueOnMainThread(() =>
				{
					MarshalColor4 shadowColorMarshal = new MarshalColor4(value);
					PlanarShadowComponent_SetShadowColor(Native, shadowColorMarshal.Native);
				});
			}
		}

		public Vector3 PlaneOffset
		{
			set
			{
				QueueOnMainThread(() =>
				{
					MarshalVector3 planeOffsetMarshal = new MarshalVector3(value);
					PlanarShadowComponent_SetPlaneOffset(Native, planeOffsetMarshal.Native);
				});
			}
		}

		public bool UseSpritifier
		{
			set
			{
				QueueOnMainThread(() =>
				{
					PlanarShadowComponent_SetUseSpritifier(Native, value);
				});
			}
		}

		#region Native

		/// <summary>
		/// "__Internal" resolves the entry point from the running executable rather than from a
		/// separate library. Cdecl must match how the native side exports the function.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "PlanarShadowComponent_Construct", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr PlanarShadowComponent_Construct();

		[DllImport("__Internal", EntryPoint = "PlanarShadowComponent_SetLightDirection_private", CallingConvention = CallingConvention.Cdecl)]
		private static extern void PlanarShadowComponent_SetLightDirection_private(IntPtr self, IntPtr lightDirection);

		[DllImport("__Internal", EntryPoint = "PlanarShadowComponent_AddOccluder_private", CallingConvention = CallingConvention.Cdecl)]
		private static extern void PlanarShadowComponent_AddOccluder_private(IntPtr self, IntPtr mesh);

		[DllImport("__Internal", EntryPoint = "PlanarShadowComponent_ClearOccluders_private", CallingConvention = CallingConvention.Cdecl)]
		private static extern void PlanarShadowComponent_ClearOccluders_private(IntPtr self);

		[DllImport("__Internal", EntryPoint = "PlanarShadowComponent_Update_private", CallingConvention = CallingConvention.Cdecl)]
		private static extern void PlanarShadowComponent_Update_private(IntPtr self);

		[DllImport("__Internal", EntryPoint = "PlanarShadowComponent_GetShadowColor", CallingConvention = CallingConvention.Cdecl)]
		private static extern void PlanarShadowComponent_GetShadowColor(IntPtr self, IntPtr ret);

		[DllImport("__Internal", EntryPoint = "PlanarShadowComponent_SetShadowColor", CallingConvention = CallingConvention.Cdecl)]
		private static extern void PlanarShadowComponent_SetShadowColor(IntPtr self, IntPtr color);

		[DllImport("__Internal", EntryPoint = "PlanarShadowComponent_GetPlaneNormal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void PlanarShadowComponent_GetPlaneNormal(IntPtr self, IntPtr ret);

		[DllImport("__Internal", EntryPoint = "PlanarShadowComponent_SetPlaneNormal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void PlanarShadowComponent_SetPlaneNormal(IntPtr self, IntPtr planeNormal);

		[DllImport("__Internal", EntryPoint = "PlanarShadowComponent_GetPlaneOffset", CallingConvention = CallingConvention.Cdecl)]
		private static extern void PlanarShadowComponent_GetPlaneOffset(IntPtr self, IntPtr ret);

		[DllImport("__Internal", EntryPoint = "PlanarShadowComponent_SetPlaneOffset", CallingConvention = CallingConvention.Cdecl)]
		private static extern void PlanarShadowComponent_SetPlaneOffset(IntPtr self, IntPtr planeOffset);

		/// <summary>
		/// U1 marshals the bool as a single byte in both directions.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "PlanarShadowComponent_GetSnapToGameObject", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool PlanarShadowComponent_GetSnapToGameObject(IntPtr self);

		[DllImport("__Internal", EntryPoint = "PlanarShadowComponent_SetSnapToGameObject", CallingConvention = CallingConvention.Cdecl)]
		private static extern void PlanarShadowComponent_SetSnapToGameObject(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool snapToGameObject);

		[DllImport("__Internal", EntryPoint = "PlanarShadowComponent_GetUseSpritifier", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool PlanarShadowComponent_GetUseSpritifier(IntPtr self);

		[DllImport("__Internal", EntryPoint = "PlanarShadowComponent_SetUseSpritifier", CallingConvention = CallingConvention.Cdecl)]
		private static extern void PlanarShadowComponent_SetUseSpritifier(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool useSpritifier);

		#endregion

		public override void OnPostUpdate()
		{
			// The base update runs first, then any pending shadow work is queued or performed.
			base.OnPostUpdate();

			DoUpdate();
		}

		#region IFastAccess implementation members

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// The token is resolved to a member through the type's fast-member lookup, and the
			// value is written through that member.
			this.GetType().GetFastMember(token).Write(this, value);
		}

		#endregion

		#region Fast Access Generated Code

		static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>
		{
		};

		#endregion

		/// <summary>
		/// Set by DirectionalLight. With a null light, the direction push is skipped but
		/// Update_private still runs.
		/// </summary>
		private EmbeddedLightComponent light;
		private bool signalDirectionalLightChanged;

		/// <summary>
		/// Stays null until Occluders is set. A rebuild with a null list clears the native
		/// occluders and adds none.
		/// </summary>
		private List<MeshComponent> occluders = null;
		private bool occluderListDirty;
	}
}
