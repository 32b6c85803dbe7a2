using System;

namespace UserInterface.Components
{
    /// <summary>
    /// Marks a UI class whose primitive members the loader keeps in step with its movie symbol.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class UI_VarSyncPrimitiveAttribute : Attribute
    {
    }
}
