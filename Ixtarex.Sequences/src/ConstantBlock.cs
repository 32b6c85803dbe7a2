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
        private SequenceProperty value = new StringProperty();

        public ConstantBlock()
        {   
        }

        public override void Init()
        {
            ValueConnection = AddDataPort(SequencePropertyType.Output, new Connection("Value"));
            Changed += ConstantBlock_Changed;
            Init(constantValueStr ?? value.Value as string);
        }

        /// <summary>
        /// The constant as a property; its text stands when no <see cref="ConstantValue"/> is set.
        /// </summary>
        public SequenceProperty Value
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        /// Parses the constant: "true"/"false" give a bool, a number (invariant culture) a float,
        /// anything else stays a string. The value is put on the Value port.
        /// </summary>
        private void Init(string valueStr)
        {
            bool boolValue;
            float floatValue;

            if (valueStr == null)
                constantValue = null;
            else if (bool.TryParse(valueStr, out boolValue))
                constantValue = boolValue;
            else if (float.TryParse(valueStr, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out floatValue))
                constantValue = floatValue;
            else
                constantValue = valueStr;

            if (ValueConnection != null)
                ValueConnection.Value = constantValue;
        }

        /// <summary>
        /// The port the constant is read from.
        /// </summary>
        public Connection ValueConnection { get; private set; }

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
