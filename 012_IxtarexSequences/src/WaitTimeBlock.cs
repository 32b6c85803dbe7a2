using System;
using Ixtarex.Util;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Waits for the duration read from the Time input before continuing to Out.
    /// </summary>
    [SequenceBlock("Wait time", "Action")]
    public class WaitTimeBlock : ActionBlock
    {
        private SequenceProperty<float> timeProperty;

        public WaitTimeBlock() : base()
        {
        }

        public Connection InConnection
        { get; private set; }

        public Connection OutConnection
        { get; private set; }

        public override void Init()
        {
            this.AddControlPort(ControlType.In, InConnection = new Connection("In"));
            this.AddControlPort(ControlType.Out, OutConnection = new Connection("Out"));
            this.AddDataPort(SequencePropertyType.Input, timeProperty = new SequenceProperty<float>("Time"), "Time");

            InitTimers();
        }

        /// <summary>
        /// The key is made per block, e.g. Id "7" gives "7_timeElapsed", so two wait blocks in one
        /// context keep separate elapsed times.
        /// </summary>
        string timeElapsedVarName { get { return Id + "_timeElapsed"; } }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // Resets to 0 on every entry through In, so entering again restarts the wait.
            this.SetTimeElapsed(context, 0);

            Run(context, input, result, timeProperty.GetValueFromContext(context));
        }

        private void SetTimeElapsed(IScriptContext context, float timeElapsed)
        {
            context.Set(timeElapsedVarName, timeElapsed);
        }
    }
}
