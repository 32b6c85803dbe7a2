using Ixtarex.Sequences.TypeExtensions;
using Ixtarex.UI.Utils;
using System;
using System.Xml.Serialization;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// The scan registers this type under the name "Constant".
    /// </summary>
    [SequenceBlock("Constant", "Value")]
    public class ConstantBlock : ValueBlock
    {
        private string constantValueStr;
        private object constantValue;

        public ConstantBlock()
        {   
        }

        public override void Init()
        {
            Changed += ConstantBlock_Changed;
            Init(constantValueStr);
        }

        private void ConstantBlock_Changed(object sender, EventArgs e)
        {
        }

        public override Type DataType
        {
            get 
            {
                // Reports void until a value has been parsed.
                if (constantValue == null)
                {
                    return typeof(void);
                }

                return constantValue.GetType();
            }
        }

        [BlockProperty]
        public string ConstantValue
        {
            set
            {
                constantValueStr = value;
                // Reparses before NotifyChanged, so listeners already see the new DataType.
                Init(constantValueStr);
                NotifyChanged();
            }
        }
    }
}
