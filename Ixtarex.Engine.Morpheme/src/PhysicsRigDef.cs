using System;
using static Ixtarex.Engine.Math;
using Ixtarex.Templates;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    public partial class PhysicsRigDef : IDisposable, INativeReference
    {

        /// <summary>
        /// Set-only description of one rig bone: its name, transform, and capsule and box shapes.
        /// </summary>
        public class Bone
        {
            string name;
            public string Name { set { this.name = value; } }

            private Transform transform;
            public Transform Transform { set { this.transform = value; } }

            private CapsuleShape[] capsules;
            public PhysicsRigDef.CapsuleShape[] Capsules { set { this.capsules = value; } }

            private BoxShape[] boxes;
            public PhysicsRigDef.BoxShape[] Boxes { set { this.boxes = value; } }

        }

        /// <summary>
        /// Set-only description of one rig joint: its name and joint data.
        /// </summary>
        public class Joint
        {
            string name;
            public string Name { set { this.name = value; } }

            private JointData data;
            public PhysicsRigDef.JointData Data { set { this.data = value; } }
        }

        /// <summary>
        /// Handle returned by PhysicsRigDef_Construct, not the native pointer passed to the
        /// constructor.
        /// </summary>
        [TemplateIgnore(true)]
        IntPtr self;

		/// <summary>
		/// Gets the A handle to the native object.
		/// </summary>
        [TemplateIgnore(true)]
        IntPtr INativeReference.Self { get { return self; } }

        protected event Action Disposing;
        private bool autoDestroy;
        /// <summary>
        /// autoDestroy is false unless InitSelf sets it, and while it is false Dispose leaves the
        /// native object alive.
        /// </summary>
        private bool disposed = false;

        // Use C-style PInvoke here.
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PhysicsRigDef_Destruct(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr PhysicsRigDef_Construct(IntPtr physicsRigDef);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int PhysicsRigDef_GetNumberOfBones(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr PhysicsRigDef_GetBoneName_private(IntPtr self, int boneIndex);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int PhysicsRigDef_GetNumberOfCapsuleShapes(IntPtr self, int boneIndex);
        /// <summary>
        /// Shapes are addressed by bone index, then by shape index within that bone; the shape
        /// count comes from the matching GetNumberOf call.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PhysicsRigDef_GetCapsule(IntPtr self, int boneIndex, int capsuleIndex, IntPtr ret);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int PhysicsRigDef_GetNumberOfBoxShapes(IntPtr self, int boneIndex);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PhysicsRigDef_GetBox(IntPtr self, int boneIndex, int boxIndex, IntPtr ret);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int PhysicsRigDef_GetNumberOfJoints(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr PhysicsRigDef_GetJointName_private(IntPtr self, int jointIndex);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PhysicsRigDef_GetJointData_private(IntPtr self, int jointIndex, IntPtr ret);

        /// <summary>
        /// Only the constructed handle is kept, so later calls go through self and never through
        /// nativePhysicsRigDef.
        /// </summary>
        internal PhysicsRigDef(IntPtr nativePhysicsRigDef)
        {
            InitSelf(PhysicsRigDef_Construct(nativePhysicsRigDef));
        }

		/// <summary>
		/// Initializes the handle to the native object.
		/// </summary>
		/// <param name="_self">Self - Handle to native object.</param>
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			this.self = _self;
            this.autoDestroy = autoDestroy;
		}

		/// <summary>
		/// Closes the handle to the native object.
		/// </summary>
		private void CloseHandle()
		{
		}

		/// <summary>
		/// Deconstructs the object.  Free managed and unmanaged resources.
		/// </summary>
		void IDisposable.Dispose( )
		{
			Dispose( );
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Deconstructs the object.  Free managed and unmanaged resources.
		/// </summary>
		public void Dispose( )
		{
			// Dispose2 gets true only on the first call, so the native destruct runs at most once
			// however often Dispose is called.
			Dispose2( !disposed );
			disposed = true;
		}

        /// <summary>
        /// Deconstructs the object.  Free managed and unmanaged resources.
        /// </summary>
        /// <param name="disposing">Disposing.</param>
        protected virtual void Dispose2(bool disposing)
        {
            this.CloseHandle();
            if (disposing && autoDestroy)
            {
                PhysicsRigDef_Destruct(self);
            }
        }

        /// <summary>
        /// Constructs the native object.
        /// </summary>
        protected virtual void ConstructNative(IntPtr physicsRigDef)
        {
            self = PhysicsRigDef_Construct(physicsRigDef);
        }
    
        /// <summary>
        /// A capsule of a rig bone's collision, as the rig file describes it.
        /// </summary>
        public class CapsuleShape
        {
        }

        /// <summary>
        /// A box of a rig bone's collision, as the rig file describes it.
        /// </summary>
        public class BoxShape
        {
        }

        /// <summary>
        /// The limits of a rig joint, as the rig file describes them.
        /// </summary>
        public class JointData
        {
        }
    }
}
