using System;
using System.Collections.Generic;

using Ixtarex.Aspects;
using Ixtarex.Engine.Graphics;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;


namespace Ixtarex.Engine.UI.Flash.Media
{
    /// <summary>
    /// Container that hosts a GameObject root inside the display list and advances and draws its
    /// children.
    /// </summary>
    public class WorldDisplay : DisplayObjectContainer, IFastAccess
    {
        private NativeWorldDisplay nativeWorldDisplay;
        private GameObject rootObject;

        #region Properties

        public Boolean Ortho
        {
            set
            {
                nativeWorldDisplay.Ortho = value;
            }
        }

        public Single CameraScale
        {
            set
            {
                nativeWorldDisplay.Scale = value;
            }
        }

        /// <summary>
        /// Asserts if read before EnsureRootObject has created the root.
        /// </summary>
        public GameObject RootObject
        {
            get
            {
                Ixtarex.Engine.Is.Assert(rootObject != null, "rootObject is not initialized. Uses EnsureRootObject() to create it");
                return rootObject;
            }
        }
        /// <summary>
        /// The camera the display looks at its world through.
        /// </summary>
        public DisplayCamera Camera { get; } = new DisplayCamera();

        /// <summary>
        /// Where a world display's camera stands and how wide it sees.
        /// </summary>
        public class DisplayCamera
        {
            public Vector3 Position { get; private set; }

            /// <summary>
            /// The vertical field of view, in degrees.
            /// </summary>
            public float FieldOfView { get; private set; }

            public void SetPosition(float x, float y, float z)
            {
                Position = new Vector3(x, y, z);
            }

            public void SetFOV(float degrees)
            {
                FieldOfView = degrees;
            }
        }
        #endregion

        /// <summary>
        /// A view of a world in the UI; on a stage it shows that stage's world.
        /// </summary>
        public WorldDisplay()
        {
            nativeWorldDisplay = new NativeWorldDisplay();
            nativeWorldDisplay.Id = ((int)NativeWorldDisplay.IndexType.WORLD_DISPLAY);
            NeedsAdvance = true;
            AddedToStage += AddedToStageHandler;
        }

        /// <summary>
        /// The root is created once, with ID 1. Later calls must pass the same world the root is
        /// already bound to, or an assert fires.
        /// </summary>
        internal void EnsureRootObject(World world)
        {
            Ixtarex.Engine.Is.AssertNonNullRef(world, "world");

            if (rootObject == null)
            {
                // The objects shown go under this root, in the world.
                rootObject = new GameObject();
                rootObject.ID = 1;
                rootObject.Parent = world.Root;
                nativeWorldDisplay.SetRoot(((INativeReference)rootObject).Self);
            }
            else
            {
                Ixtarex.Engine.Is.AssertNonNullRef(rootObject.World, "rootObject.World");
                Ixtarex.Engine.Is.Assert(object.ReferenceEquals(world, rootObject.World), "rootObject is current bound to a different world");
            }
        }

        private void AddedToStageHandler(Object sender, System.EventArgs e)
        {
            EnsureRootObject(Stage.World);
        }

        public override void Advance(ref TimeSpan dt)
        {
            // Milliseconds times 0.01, so a 16 ms frame gives 0.16. The root updates before the
            // children advance.
            float roDt = (float)dt.TotalMilliseconds * 0.01f;

            if (rootObject != null)
            {
                rootObject.Update(roDt);
            }

            foreach (var child in this.ChildrenBackToFront)
            {
                child.Advance(ref dt);
            }
        }
        internal override void DoDisplay(DisplayParams displayParams)
        {
            if (this.Visible == false)
            {
                return;
            }

            // Pushed before the children draw and popped after, so every child is drawn under this
            // container's transform.
            var res = displayParams.Push();

            // The native display is created once, with the WORLD_DISPLAY id, and updated every
            // visible frame.
            if (nativeWorldDisplay == null)
            {
                nativeWorldDisplay = new NativeWorldDisplay();
                nativeWorldDisplay.Id = ((int)NativeWorldDisplay.IndexType.WORLD_DISPLAY)

                    ;
            }

            if (nativeWorldDisplay != null)
            {
                nativeWorldDisplay.Update();
            }

        foreach (var child in this.ChildrenBackToFront)
            {
                child.Display(displayParams);
            }

            displayParams.Pop();
        }

        #region IDisposable Members

        /// <summary>
        /// The native display is released before the base dispose runs.
        /// </summary>
        public override void Dispose()
        {
            if (nativeWorldDisplay != null)
            {
                nativeWorldDisplay.Dispose();
                nativeWorldDisplay = null;
            }
            // Nothing is left for the stage to advance.
            NeedsAdvance = false;

            base.Dispose();
        }
        #endregion

        #region IFastAccess Members
        private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>(2, FastTokenKey.Comparer)
        {
        };

        void Aspects.IFastAccess.SetFastValue(int token, int level, Object value)
        {
            switch (token)
            {
            }
        }
        #endregion
    }
}
