using System;
using Ixtarex.Engine.IO;
using Ixtarex.Engine.UI.Flash.Events;

namespace Ixtarex.Engine.UI.Flash.Events
{
    /// <summary>
    /// Delivers events to the handlers of one object; display objects pass them along the tree.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class EventDispatcher
    {
        /// <summary>
        /// Runs this object's handlers, unless an earlier one stopped the event.
        /// </summary>
        internal virtual void DispatchEvent(FunctionDelegate func, Object sender, Event e)
        {
            if (!e.Consumed)
            {
                e.CurrentTarget = this;
                func(this, sender, e);
            }
        }

        /// <summary>
        /// The stage at the top of this object's tree, or null when the tree is on no stage.
        /// </summary>
        internal Ixtarex.Engine.UI.Flash.Display.Stage Root
        {
            get
            {
                Ixtarex.Engine.UI.Flash.Display.DisplayObject top = this as Ixtarex.Engine.UI.Flash.Display.DisplayObject;
                while (top != null && top.Parent != null)
                    top = top.Parent;
                return top as Ixtarex.Engine.UI.Flash.Display.Stage;
            }
        }

        public virtual void Dispose()
        {
            IsDisposed = true;
        }

        /// <summary>
        /// The object was disposed (by this class's Dispose, which overrides reach through base).
        /// </summary>
        public bool IsDisposed { get; protected set; }
    }
}
