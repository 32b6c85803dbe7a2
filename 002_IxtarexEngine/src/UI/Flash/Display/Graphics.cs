namespace Ixtarex.Engine.UI.Flash.Display {
    using Ixtarex.Engine;
    using Ixtarex.Engine.UI.Flash.Geom;
    using System;
    using System.ComponentModel;

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class Graphics : IDisposable {
        private NativeGraphics graphics;
        /// <summary>
        /// Weak reference, so the graphics never keeps its owning display object alive.
        /// </summary>
        private WeakReference<DisplayObject> owner;
        private Ixtarex.Engine.UI.Flash.Geom.Rectangle bounds; 

        public Ixtarex.Engine.UI.Flash.Geom.Rectangle LocalBounds { get;}

        /// <summary>
        /// Frees the native graphics once; repeat calls only reset bounds and owner again.
        /// </summary>
        public void Dispose() {
            if (this.graphics != null) {
                this.graphics.Dispose();
                this.graphics = default(NativeGraphics);
            }
            this.bounds = default(Ixtarex.Engine.UI.Flash.Geom.Rectangle);
            this.owner = default(WeakReference<DisplayObject>);
        }
    }
}
