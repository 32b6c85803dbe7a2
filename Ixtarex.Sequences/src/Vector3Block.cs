/*
 * Provides a constant Vector3 from its X, Y and Z properties through a single Get output.
 * Init(context) subscribes the handler that writes a new vector to Get, unless Get is the script's
 * default connection, and then pushes the current components. After that, each component setter
 * rewrites the Get value.
 */
using System;
using Ixtarex.Util;
using Ixtarex.Engine;

namespace Ixtarex.Sequences
{
    [SequenceBlock("Vector3", "Value")]
    public class Vector3Block : ValueBlock
    {
        private event EventHandler VectorChanged;
        Connection getConnection;

        float x, y, z;

        public Vector3Block()
        {
        }

        public override void Init()
        {
            // A new connection is made on each call, replacing the old one.
            getConnection = new Connection("Get");
            AddDataPort(SequencePropertyType.Output, getConnection);
        }

        public override void Init(IScriptContext context)
        {
            Init();
            // Removing first keeps a repeated Init(context) from subscribing the handler twice.
            VectorChanged -= Vector3Block_VectorChanged;
            if (context.GetScript().DefaultConnection != getConnection)
                VectorChanged += Vector3Block_VectorChanged;
            // Pushes the current components once, even when no setter has run since.
            OnVectorChanged();
        }

        /// <summary>
        /// Puts the vector the components make on Get.
        /// </summary>
        void Vector3Block_VectorChanged(object sender, EventArgs e)
        {
            getConnection.Value = new Vector3(x, y, z);
        }

        void OnVectorChanged()
        {
            if (VectorChanged != null) VectorChanged(this, EventArgs.Empty);
        }

        public override bool CanWrite { get { return false; } }

        /// <summary>
        /// Before Init(context) subscribes, setting a component only stores it.
        /// </summary>
        [BlockProperty]
        public float X { set { x = value; OnVectorChanged(); } }

        [BlockProperty]
        public float Y { set { y = value; OnVectorChanged(); } }

        [BlockProperty]
        public float Z { set { z = value; OnVectorChanged(); } }
    }
}
