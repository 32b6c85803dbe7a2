using System;
using System.Collections.Generic;

using Ixtarex.Aspects;
using Ixtarex.Engine.Graphics;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Display;


namespace Ixtarex.Engine.UI.Flash.Media
{
    /// <summary>
    /// Holds one reference on its GameObject. The reference is released when the object is replaced
    /// or this is disposed.
    /// </summary>
    public class WorldObject : DisplayObject, IFastAccess
    {
        GameObject gameObject;
          NativeWorldObject nativeWorldObject;

        #region Properties
        /// <summary>
        /// The old object's reference is released before a new one is taken. value must not be
        /// null, because SetObject acquires a reference on it.
        /// </summary>
        public GameObject GameObject
        {
            get
            {
                return gameObject;
            }
            set
            {
                if (gameObject == null)
                {
                    SetObject(value);
                }
                else
                {
                    this.gameObject.ReleaseRef();
                    SetObject(value);
                }
            }
        }

        public Single UniformScale
        {
            set
            {
                if (gameObject != null)
                {
                    gameObject.UniformScale = value;
                }
            }
        }
        #endregion

        /// <summary>
        /// With no object, nothing is attached until the GameObject setter is used.
        /// </summary>
        internal WorldObject(GameObject gameObject = null)
        {
            if (gameObject != null)
                GameObject = gameObject;
        }

        /// <summary>
        /// Attaching copies the current Bounds matrix to the object and starts its animation.
        /// </summary>
        private void SetObject (GameObject gameObject)
        {
            this.gameObject = gameObject;
            this.gameObject.AcquireRef();

            gameObject.Matrix = this.Bounds.Matrix;
            gameObject.PlayAnimation();
            // The engine shows the object in the UI through the native world object, once it is made.
            if (nativeWorldObject != null)
            {
                nativeWorldObject.SetObject(((INativeReference)gameObject).Self);
            }
        }

      
        internal override void DoDisplay(DisplayParams displayParams)
        {
            // Returns when this is hidden, when no object is set, or when the object is hidden.
            if (Visible == false || !(gameObject != null && gameObject.Visible == true))   //in flash, invisible Object will not render, so here remove the invisible object 
                return;

            // The native object is created once, with fixed play flags and the WORLD_OBJECT id.
            if (nativeWorldObject == null)
            {
                nativeWorldObject = new NativeWorldObject();
                nativeWorldObject.AnimationIndex = 0;
                nativeWorldObject.IsPlaying = true;
                nativeWorldObject.NeedLoadGeometry = false;
                nativeWorldObject.IsInPlay = true;
                nativeWorldObject.Id = ((int)NativeWorldObject.IndexType.WORLD_OBJECT);
                nativeWorldObject.SetObject(((INativeReference)gameObject).Self);
            }

            nativeWorldObject.Update();
        }

        #region IDisposable Members

        /// <summary>
        /// The reference on the game object is released first, then the native object, then the
        /// base.
        /// </summary>
        public override void Dispose()
        {
            if (gameObject != null)
            {
                gameObject.ReleaseRef();
                gameObject = null;
            }

            if (nativeWorldObject != null)
            {
                nativeWorldObject.Dispose();
                nativeWorldObject = null;
            }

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

        object Aspects.IFastAccess.GetFastValue(int token, int level)
        {
            return null;
        }
        #endregion
    }
}
