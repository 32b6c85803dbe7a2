/*
 * Base class for physics constraints. It connects to a native constraint object through cdecl
 * P/Invoke calls into "__Internal". When a component is added to or removed from the same game
 * object, both body slots are marked dirty. UpdateBodyConnections then picks the connected bodies
 * again from that game object's world rigid bodies. ConstructNative obtains the native pointer,
 * InitSelf stores it, and INativeReference.Self exposes it. Dispose2(true) tears the native
 * constraint down through DestroyConstraint_private. The shown subclasses override
 * RecreateInternalConstraint and pass body handles to the protected Create*_private helpers.
 */
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using Ixtarex.Aspects;
using static Ixtarex.Engine.Math;
using Ixtarex.Sequences;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A physics constraint between two bodies. Native object is allocated when all bodies are set and activated.
	/// </summary>
	[Scriptable]
	public abstract class ConstraintComponent : Component, IDisposable, INativeReference, IFastAccess
	{
		#region private fields

		/// <summary>
		/// Starts true, so the body slot counts as unresolved until UpdateBodyConnections clears
		/// it. World_AnyComponentAddedOrRemoved sets it again.
		/// </summary>
		private bool bodyDirty = true;
		private RigidBodyComponent body;

		private bool parentBodyDirty = true;
		private RigidBodyComponent parentBody;

		private bool enableCollision = false;

		private Action physicsChanged;

		/// <summary>
		/// Native constraint pointer. It stays IntPtr.Zero until InitSelf runs, and TemplateIgnore
		/// keeps it out of templates.
		/// </summary>
		[TemplateIgnore(true)]
		private IntPtr self = IntPtr.Zero;
		private Action disposing;

		/// <summary>
		/// Written by InitSelf, which defaults it to true.
		/// </summary>
		private bool autoDestroy = true;
		private bool disposed = false;

		#endregion

		#region externals

		/// <summary>
		/// Each extern binds to an entry point in the process itself ("__Internal") using the cdecl
		/// convention. Bool parameters are marshalled as one byte (U1).
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void ConstraintComponent_Destruct(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr ConstraintComponent_Construct(IntPtr physics);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void ConstraintComponent_DestroyConstraint_private(IntPtr self);
		/// <summary>
		/// The native side returns a one-byte bool, so the return value is marshalled as U1 to
		/// match.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool ConstraintComponent_HasConstraint_private(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void ConstraintComponent_SetActive_private(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);
		/// <summary>
		/// Each Create* entry point takes the constraint, the body handle and the parent-body
		/// handle, then shape-specific data passed by pointer or by value.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void ConstraintComponent_CreateBallSocketConstraint_private(IntPtr self, IntPtr body, IntPtr parentBody, IntPtr pivot);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void ConstraintComponent_CreateFixedConstraint_private(IntPtr self, IntPtr body, IntPtr parentBody, IntPtr pivot, IntPtr pivotRotation);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void ConstraintComponent_CreateStiffSpringConstraint_private(IntPtr self, IntPtr body, IntPtr parentBody, IntPtr pivot, IntPtr parentPivot);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void ConstraintComponent_CreateHingeConstraint_private(IntPtr self, IntPtr body, IntPtr parentBody, IntPtr pivot, IntPtr axis);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void ConstraintComponent_CreateLimitedHingeConstraint_private(IntPtr self, IntPtr body, IntPtr parentBody, IntPtr pivot, IntPtr axis, float minAngularLimit, float maxAngularLimit);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void ConstraintComponent_CreatePrismaticConstraint_private(IntPtr self, IntPtr body, IntPtr parentBody, IntPtr pivot, IntPtr axis, float minLinearLimit, float maxLinearLimit, [MarshalAs(UnmanagedType.U1)] bool lockRotation);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void ConstraintComponent_CreateRagdollConstraint_private(IntPtr self, IntPtr body, IntPtr parentBody, IntPtr dataPtr);

		#endregion

		#region properties

		/// <summary>
		/// The constraint body. Constraint will not be created until attached to a body.
		/// </summary>
		public RigidBodyComponent Body
		{
			get; private set;
		}

		/// <summary>
		/// Native handle of Body for the Create*_private helpers. UpdateBodyConnections resets it
		/// to IntPtr.Zero.
		/// </summary>
		protected IntPtr bodyHandle
		{
			get; private set;
		}

		/// <summary>
		/// The constraint parent body (optional). Constraint will not be created until attached to a body.
		/// </summary>
		public RigidBodyComponent ParentBody
		{
			get; private set;
		}

		protected IntPtr parentBodyHandle
		{
			get; private set;
		}

		/// <summary>
		/// Clears both slots first, then picks again from the game object's world rigid bodies.
		/// With rigid bodies A and B, Body becomes A and ParentBody becomes B. With only A, Body is
		/// A and ParentBody is null. With none, both are null. This method leaves both handles at
		/// IntPtr.Zero.
		/// </summary>
		private void UpdateBodyConnections()
		{
				bodyDirty = false;
				Body = null;
				bodyHandle = IntPtr.Zero;
			
				parentBodyDirty = false;
				ParentBody = null;
				parentBodyHandle = IntPtr.Zero;
			
				// ParentBody was nulled just above, so this filter excludes nothing here and Body
				// gets the first rigid body.
				Body = GameObject.GetWorldComponents<RigidBodyComponent>()
					.Where(rb => rb != ParentBody).FirstOrDefault();
			
				// Runs after Body is chosen, so ParentBody is the first rigid body other than
				// Body.
				ParentBody = GameObject.GetWorldComponents<RigidBodyComponent>()
					.Where(rb => rb != Body).FirstOrDefault();
		}

		private void Body_AnimationModeChanged(object sender, RigidBodyAnimationMode previous)
		{
		}

		/// <summary>
		/// Whether to enable collision between connected bodies ("EnableCollision").
		/// </summary>
		public bool EnableCollision
		{
			set
			{
			}
		}

		/// <summary>
		/// Pivot of the constraint in the local space of the constraint arm.
		/// </summary>
		public Vector3 Pivot
		{
			set
			{
			}
		}

		/// <summary>
		/// Pivot of the constraint in world space.
		/// </summary>
		[TemplateIgnore(true)]
		[Browsable(false)]
		public Vector3 PivotInWorldSpace
		{
			set
			{
			}
		}

		#endregion

		private void AnyBody_PhysicsChanged()
		{
		}

		#region initialization

		/// <summary>
		/// Constructs a new empty constraint component.
		/// </summary>
		public ConstraintComponent()
		{
		}

		protected override void OnCreate()
		{
		}

		protected override void OnDestroy()
		{
		}

		/// <summary>
		/// Ignores events once this component is destroyed and events from other game objects. It
		/// only marks the bodies dirty and resolves nothing itself.
		/// </summary>
		private void World_AnyComponentAddedOrRemoved(ComponentListItemArgs e)
		{
			if (this.Destroyed)
			{
				return;
			}
			if (e.GameObject != GameObject)
			{
				return;
			}
			bodyDirty = true;
			parentBodyDirty = true;
		}

		public override void OnActivate()
		{
		}

		public override void OnDeactivate()
		{
		}

		protected virtual void RecreateInternalConstraint()
		{
		}
		#endregion

		#region helpers

		/// <summary>
		/// Explicit accessors store subscribers in the private physicsChanged delegate.
		/// </summary>
		public event Action PhysicsChanged
		{
			add
			{
				physicsChanged += value;
			}
			remove
			{
				physicsChanged -= value;
			}
		}

		/// <summary>
		/// The null check makes raising with no subscribers a no-op.
		/// </summary>
		protected void OnPhysicsChanged()
		{
			if (physicsChanged != null)
			{
				physicsChanged();
			}
		}

		[TemplateIgnore(true)]
		IntPtr INativeReference.Self { get { return self; } }
		protected event Action Disposing
		{
			add
			{
				disposing += value;
			}
			remove
			{
				disposing -= value;
			}
		}

		/// <summary>
		/// Stores the native pointer and whether it should be destroyed automatically.
		/// </summary>
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			this.autoDestroy = autoDestroy;
			self = _self;
		}

		private void CloseHandle()
		{
		}

		/// <summary>
		/// Forwards the explicit interface call to the public Dispose.
		/// </summary>
		void IDisposable.Dispose()
		{
			Dispose();
		}

		public void Dispose()
		{
		}

		/// <summary>
		/// Only a true disposing argument destroys the native constraint. With false, nothing
		/// happens here.
		/// </summary>
		protected virtual void Dispose2(bool disposing)
		{
			if (disposing)
			{
				DestroyConstraint_private();
			}
		}

		#endregion



		/// <summary>
		/// Builds the native object from the physics pointer and stores it through InitSelf with
		/// autoDestroy left at true.
		/// </summary>
		protected virtual void ConstructNative(IntPtr physics)
		{
			InitSelf(ConstraintComponent_Construct(physics));
		}

		protected void DestroyConstraint_private()
		{
		}

		protected void SetActive_private([MarshalAs(UnmanagedType.U1)] bool value)
		{
		}

		protected void CreateBallSocketConstraint_private(IntPtr body, IntPtr parentBody, Vector3 pivot)
		{
		}

		protected void CreateFixedConstraint_private(IntPtr body, IntPtr parentBody, Vector3 pivot, Quaternion pivotRotation)
		{
		}

		protected void CreateStiffSpringConstraint_private(IntPtr body, IntPtr parentBody, Vector3 pivot, Vector3 parentPivot)
		{
		}

		protected void CreateHingeConstraint_private(IntPtr body, IntPtr parentBody, Vector3 pivot, Vector3 axis)
		{
		}

		protected void CreateLimitedHingeConstraint_private(IntPtr body, IntPtr parentBody, Vector3 pivot, Vector3 axis, float minAngularLimit, float maxAngularLimit)
		{
		}

		protected void CreatePrismaticConstraint_private(IntPtr body, IntPtr parentBody, Vector3 pivot,
			Vector3 axis, float minLinearLimit, float maxLinearLimit, [MarshalAs(UnmanagedType.U1)] bool lockRotation)
		{
		}

		protected void CreateRagdollConstraint_private(IntPtr body, IntPtr parentBody, IntPtr dataPtr)
		{
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
