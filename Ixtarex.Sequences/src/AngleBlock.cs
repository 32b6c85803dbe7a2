/*
 * A value block that holds an angle, set in degrees, and refreshes it from a connection when one
 * is set and the script starts. Init() must run before Init(context), because the latter raises
 * AngleChanged, which only Init() assigns.
 */
using System;
using Ixtarex.Engine;

namespace Ixtarex.Sequences
{
    [SequenceBlock("Angle", "Value")]
    public class AngleBlock : ValueBlock
    {
        Angle angle;

        event EventHandler AngleChanged;

        Connection getConnection;

        public AngleBlock() {}

        public override void Init()
        {
            base.Init();
            AngleChanged = new EventHandler(AngleBlock_AngleChanged);
        }

        public override void Init(IScriptContext context)
        {
            base.Init(context);

            AngleChanged(this, EventArgs.Empty);
        }

        void AngleBlock_AngleChanged(object sender, EventArgs e)
        {
            OnAngleChanged();
        }

        void OnAngleChanged()
        {
            // With no connection, the angle keeps the value last set through Degrees.
            if (getConnection != null)
                getConnection.Get(out angle, this);
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        [BlockProperty]
        public float Degrees
        {
            set { angle = Angle.FromDegrees(value); }
        }
    }
}
