/*
 * Waits a set time before continuing through Out. Run resets the elapsed time and checks it;
 * Resume adds the frame's DeltaTime and checks again. The block stays pending until the elapsed
 * time reaches Time. For example, with Time 0.5 and steps of 0.2, Run and the Resume calls at 0.2
 * and 0.4 stay pending, and the Resume at 0.6 goes to Out.
 */
using System;
using Ixtarex.Util;

namespace Ixtarex.Sequences
{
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
            timeProperty = new SequenceProperty<float>("Time");
            InitTimers();
            // The Time input starts at the default of 0 set just above.
            this.AddDataPort(SequencePropertyType.Input, timeProperty, "Time");
        }

        /// <summary>
        /// A context variable name unique to this block, for example "7_timeElapsed" for Id 7, so
        /// each block keeps its own timer in each context.
        /// </summary>
        string timeElapsedVarName { get { return Id + "_timeElapsed"; } }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // Each new entry restarts the wait from zero.
            this.SetTimeElapsed(context, 0);

            Run(context, input, result, timeProperty.GetValueFromContext(context));
        }

        /// <summary>
        /// Each update of the waiting fiber adds its frame time to the elapsed time.
        /// </summary>
        public override void Resume(Connection input, IScriptContext context, RunResult result)
        {
            this.SetTimeElapsed(context, GetTimeElapsed(context) + context.DeltaTime);
            Run(context, input, result, timeProperty.GetValueFromContext(context));
        }

        /// <summary>
        /// Stays pending until the elapsed time reaches the wait, then goes on through Out.
        /// </summary>
        private void Run(IScriptContext context, Connection input, RunResult result, float time)
        {
            if (GetTimeElapsed(context) < time)
                result.setPending();
            else
                result.NextConnection = OutConnection;
        }

        /// <summary>
        /// A wait with no Time set or linked lasts no time.
        /// </summary>
        private void InitTimers()
        {
            timeProperty.DefaultValue = 0f;
        }

        private float GetTimeElapsed(IScriptContext context)
        {
            object timeElapsed = context.GetVariable(timeElapsedVarName);
            // A missing or non-float variable counts as 0 elapsed.
            return timeElapsed is float ? (float)timeElapsed : 0f;
        }

        private void SetTimeElapsed(IScriptContext context, float timeElapsed)
        {
            context.SetVariable(timeElapsedVarName, timeElapsed);
        }
    }
}
