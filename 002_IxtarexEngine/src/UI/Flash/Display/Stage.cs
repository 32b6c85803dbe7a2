using System;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Collections;
using Ixtarex.Aspects;
using System.Collections.Generic;

namespace Ixtarex.Engine.UI.Flash.Display
{
	/// <summary>
	/// Top-level display container. Its constructor is internal, so only code in this assembly can
	/// create it, and it is always tied to one SWFComponent.
	/// </summary>
	public class Stage : DisplayObjectContainer, IFastAccess
	{
        public delegate void StageResizedDelegate(object sender, EventArgs e);
        private StageResizedDelegate mStageResizedDelegate;
        public event StageResizedDelegate StageResized
        {
            add
            {
            }
            remove
            {
            }
        }

        public delegate void HierarchyChangedDelegate(object sender, HierarchyChangedEventArgs e);
        private HierarchyChangedDelegate mHierarchyChangedDelegate;
        public event HierarchyChangedDelegate HierarchyChanged
        {
            add
            {
            }
            remove
            {
            }
        }

        #region Properties
        private Rectangle mStageRect;
        /// <summary>
        /// The setter is private, so only Stage itself can replace StageRect.
        /// </summary>
        public Rectangle StageRect
        {
            get;
            private set;
        }

        public int StageWidth
        {
            get;
        }

        public int StageHeight
        {
            get;
        }

        public World World
        {
            get;
        }

        /// <summary>
        /// Set only inside Stage. Outside code can read the owning component but cannot swap it.
        /// </summary>
        public SWFComponent Component
        {
            get;
            private set;
        }

        public override bool Rooted
        {
            get;
        }
        #endregion Properties

        /// <summary>
        /// Passes 0 to the DisplayObjectContainer base constructor.
        /// </summary>
        internal Stage(SWFComponent component)
            : base(0)
        {
        }

        /// <summary>
        /// Internal, so resizing is driven by engine code in this assembly and not by game code.
        /// </summary>
        internal void Resize(int width, int height)
        {
        }

        internal void OnHierarchyChanged(DisplayObject displayObject, bool added)
        {
        }

        #region Advance
        private OrderedSet<DisplayObject> advanceList;
        /// <summary>
        /// A HashSet holds each display object at most once and has no defined iteration order.
        /// </summary>
        private HashSet<DisplayObject> preRenderList;

        internal void OnDisplayObjectAdvancingStatusChanged(DisplayObject displayObject, bool added)
        {
        }

        /// <summary>
        /// dt is passed by ref, so this method can change the caller's time value.
        /// </summary>
        public void DoAdvance(ref TimeSpan dt)
        {
        }
        #endregion Advance

        #region IFastAccess implementation
        /// <summary>
        /// Static, so every Stage shares one token map.
        /// </summary>
        private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Explicit interface implementation, so it can only be called through an IFastAccess
        /// reference.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion IFastAccess implementation
    }
}
