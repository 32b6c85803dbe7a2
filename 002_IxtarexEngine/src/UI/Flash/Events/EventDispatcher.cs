using System;
using Ixtarex.Engine.Util;
using Ixtarex.Engine.IO;
using Ixtarex.Engine.UI.Flash.Events;
using Logger = Ixtarex.Engine.Log.Log;

namespace Ixtarex.Engine.UI.Flash.Events
{
    /// <summary>
    /// Both members are virtual and empty here; any behaviour comes from overrides.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class EventDispatcher
    {
        internal virtual void DispatchEvent(FunctionDelegate func, Object sender, Event e)
        {
        }

        public virtual void Dispose()
        {
        }
    }
}
