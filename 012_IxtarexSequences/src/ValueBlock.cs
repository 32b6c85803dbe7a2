using Ixtarex.Sequences.ValueTypes;
using System;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Base for value blocks. Set takes an untyped value, and DataType states the expected type.
    /// </summary>
    public abstract class ValueBlock : ScriptBlock
    {
        public virtual bool CanWrite { get; set; }
        public virtual Type DataType { get; }

        public virtual void Set(IScriptContext context, object value)
        {
        }
    }
}
