/*
 * Declares a value block listed as "Color" under "Value", with R, G, B and A float inputs set
 * through block properties.
 */
using System;

namespace Ixtarex.Sequences
{
    [SequenceBlock("Color", "Value")]
    public class ColorBlock : ValueBlock
    {
        private Connection getConnection;

        private event EventHandler ColorChanged;

        [BlockProperty]
        public float R { set { } }

        [BlockProperty]
        public float G { set { } }

        [BlockProperty]
        public float B { set { } }

        [BlockProperty]
        public float A { set { } }

        /// <summary>
        /// Overriding an auto-property gives this block its own storage for CanWrite, separate from
        /// the base class's.
        /// </summary>
        public override bool CanWrite { get; set; }

        public override void Init()
        {
        }

        public override void Init(IScriptContext context)
        {
        }

        private void ColorBlock_ColorChanged(object sender, EventArgs e)
        {
        }

        private void OnColorChanged()
        {
        }
    }
}
