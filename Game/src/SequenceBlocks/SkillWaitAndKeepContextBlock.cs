/*
 * Adds a delay that carries values across the wait. When In runs, the block snapshots the values
 * on its input context ports, ends the run and schedules a delayed call on the skill. When that
 * call fires, OnDelayExpired copies each remembered value to the output port at the same position
 * and fires the delay output. A value arriving on a context input while no wait is pending is
 * copied straight to the output of the same name. BlockChanged rebuilds every port from
 * NumberOfInputs.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Ixtarex.Sequences;
using Ixtarex.Engine;
using Connection = Ixtarex.Sequences.Connection;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Wait and Keep Context", "Skills/Waits")]
    internal class SkillWaitAndKeepContextBlock : ActionBlock
    {
        /// <summary>
        /// This is the number of "Input_i" port pairs that BlockChanged creates. The setter only
        /// stores the value.
        /// </summary>
        int numberOfInputs;
        SkillComponent skill;

        Connection inConnection;
        Connection delayOutConnection;

        /// <summary>
        /// Evaluate is called on each In, so every wait uses the delay current at that moment.
        /// </summary>
        SequenceProperty<float> timeProperty;

        /// <summary>
        /// Input i and output i share the name "Input_i" and the same list position. Both Run and
        /// OnDelayExpired depend on that pairing.
        /// </summary>
        List<Connection> inputContextConnections;
        List<Connection> outputContextConnections;

        EventTriggeredEventHandler eventTriggered;
        
        [BlockProperty]
        public int NumberOfInputs
        {
            get
            {
                return numberOfInputs;
            }
            set
            {
                numberOfInputs = value;
            }
        }

        public SkillWaitAndKeepContextBlock()
        {   
        }
        
        /// <summary>
        /// Calls no base Init and creates no ports; the ports come from BlockChanged.
        /// </summary>
        public override void Init()
        {
        }

        public override void Init(IScriptContext context)
        {
            base.Init(context);

            IScriptComponent sequence = context.GetScriptOwner();

            // Assumes the script owner is the skill's SkillSequenceComponent; any other
            // script owner makes the cast throw.
            this.skill = ((SkillSequenceComponent)sequence).SkillComponent;
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            if (input == inConnection)
            {
                // This run ends here: the delay output fires once the wait is over.
                result.setTerminate();
                
                // One slot per input, in the order of the input ports. An input with no value
                // stores null, so later slots keep their positions.
                List<object> objectsToRemember = new List<object>();
                
                foreach (var connection in inputContextConnections)
                {
                    if (connection.Value != null)
                    {
                        objectsToRemember.Add(connection.Value);
                    }
                    else
                    {
                        objectsToRemember.Add(null);
                    }
                }

                // Each In builds a new list, and the lambda captures that list with this run's
                // context. Overlapping waits therefore keep separate snapshots and resume in their
                // own contexts.
                skill.AddDelayedCall(timeProperty.Evaluate(), () => OnDelayExpired(objectsToRemember, context));
            }
            else
            {
                // Pairs ports by name: a value arriving on "Input_1" goes to output "Input_1". If
                // no output has that name, the next line throws on null.
                Connection connectionToDetect = outputContextConnections.FirstOrDefault(c=>c.Name == input.Name);

                connectionToDetect.Value = inputContextConnections.FirstOrDefault(c=>c.Name.Equals(connectionToDetect.Name)).Value;
                result.NextConnection = FindConnection(input);
            }
        }

        /// <summary>
        /// Copies values by position: a snapshot [hp, null] sets output Input_0 to hp and Input_1
        /// to null. There must be at least as many snapshot entries as outputs, or indexing throws.
        /// </summary>
        void OnDelayExpired(List<object> objectsToRemember, IScriptContext context)
        {
            int index = 0;
            foreach (var connection in outputContextConnections)
            {
                // Wrapping the value in a one-element list and taking First assigns the remembered
                // object itself.
                var list = new List<object>();
                list.Add(objectsToRemember[index++]);

                connection.Value = list.First();
            }

            Trigger(context);
        }

        /// <summary>
        /// Fires the delay output: in the context the wait began in when there is one (as the
        /// other skill waits do), else through the block's EventTriggered.
        /// </summary>
        void Trigger(IScriptContext context)
        {
            EventTriggeredEventArgs args = new EventTriggeredEventArgs(delayOutConnection, null, new Dictionary<Connection, object>());
            if (context != null)
                context.scriptContext_EventTriggered(this, args);
            else
                eventTriggered?.Invoke(this, args);
        }

        /// <summary>
        /// Removes the current ports, then builds NumberOfInputs fresh input/output pairs. The
        /// context pairs are added before In and the delay output.
        /// </summary>
        void BlockChanged(object sender, EventArgs e)
        {
            RemoveConnection(DelayOutConnection);
            RemoveConnection(InConnection);
            for (int i = 0; i < inputContextConnections.Count; i++)
            {
                RemoveConnection(inputContextConnections[i]);
            }
            for (int i = 0; i < outputContextConnections.Count; i++)
            {
                RemoveConnection(outputContextConnections[i]);
            }

            InConnection = new Connection("");
            // Output-side connections get the block as their second argument, like the context
            // outputs below.
            DelayOutConnection = new Connection("", this);

            inputContextConnections = new List<Connection>();
            outputContextConnections = new List<Connection>();

            for (int i = 0; i < NumberOfInputs; i++)
            {
                string name = "Input_" + i;

                inputContextConnections.Add(new Connection(name));
                outputContextConnections.Add(new Connection(name, this));
            }
            
            for (int i = 0; i < NumberOfInputs; i++)
            {
                AddConnection(inputContextConnections[i]);
                AddConnection(outputContextConnections[i]);
            }

            AddConnection(InConnection);
            AddConnection(DelayOutConnection);

            timeProperty.Changed += BlockChanged;
        }
        
        public Connection InConnection
        {
            get
            {
                return inConnection;
            }
            private set
            {
                inConnection = value;
            }
        }
        public Connection DelayOutConnection
        {
            get
            {
                return delayOutConnection;
            }
            private set
            {
                delayOutConnection = value;
            }
        }
        /// <summary>
        /// Returns the live list, so callers see every rebuild's ports.
        /// </summary>
        public List<Connection> InputContextConnections
        {
            get
            {
                return inputContextConnections;
            }
            private set
            {
                inputContextConnections = value;
            }
        }
        public List<Connection> OutputContextConnections
        {
            get
            {
                return outputContextConnections;
            }
            private set
            {
                outputContextConnections = value;
            }
        }
        public event EventTriggeredEventHandler EventTriggered
        {
            add
            {
                eventTriggered += value;
            }
            remove
            {
                eventTriggered -= value;
            }
        }      
    }
}
