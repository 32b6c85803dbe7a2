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

        /// <summary>
        /// The value the block's ports start with: the default of its data type.
        /// </summary>
        protected object DefaultValue
        {
            get
            {
                Type type = DataType;
                return type != null && type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
            }
        }

        public virtual void Set(IScriptContext context, object value)
        {
        }
    }
}
