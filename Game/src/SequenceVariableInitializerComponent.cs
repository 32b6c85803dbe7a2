/*
 * Lets a sequence report a variable that has no value yet. CheckVariableInitialization raises
 * VariableNeedInitializationEvent with the variable's name whenever the value passed in is null.
 * Subscribers are kept in a private delegate field that the event's explicit add and remove
 * accessors build with Delegate.Combine and Delegate.Remove.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Ixtarex.Aspects;
using System;
using System.Collections.Generic;

namespace Game
{
    [ScriptableAttribute]
    internal class SequenceVariableInitializerComponent : Ixtarex.Engine.Component, Ixtarex.Aspects.IFastAccess
    {
        /// <summary>
        /// The CheckVariableInitialization method can not be called by sequences using %, as % are replaced with "_R_"
        /// </summary>
        /// <param name="variableName">The name of a variable</param>
        /// <param name="variable">The actual variable</param>
        [ScriptableAttribute]
        public void CheckVariableInitialization(string variableName, object variable)
        {
            // Nothing happens for a non-null value, or when no handler is subscribed.
            if (variable == null)
                if (OnVariableNeedInitializationEvent != null)
                {
                    VariableNeedInitializationEventArgs ea = new VariableNeedInitializationEventArgs();
                    ea.VariableName = variableName;
                    // All subscribed handlers run synchronously, in subscription order, with this
                    // component as sender.
                    OnVariableNeedInitializationEvent(this, ea);
                }
        }

        public class VariableNeedInitializationEventArgs : System.EventArgs
        {
            /// <summary>
            /// The name of the variable that needs initialization.
            /// </summary>
            string _variableName;
            public string VariableName { get { return _variableName; } set { _variableName = value; } }
        }

        private EventHandler<VariableNeedInitializationEventArgs> OnVariableNeedInitializationEvent;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [ScriptableAttribute]
        public event EventHandler<VariableNeedInitializationEventArgs> VariableNeedInitializationEvent
        {
            add
            {
                // Combining with a null field yields just the new handler. Removing the last
                // handler leaves the field null, which is what the null test in
                // CheckVariableInitialization relies on.
                OnVariableNeedInitializationEvent = (EventHandler<VariableNeedInitializationEventArgs>)System.Delegate.Combine(OnVariableNeedInitializationEvent, value);
            }
            remove
            {
                OnVariableNeedInitializationEvent = (EventHandler<VariableNeedInitializationEventArgs>)System.Delegate.Remove(OnVariableNeedInitializationEvent, value);
            }
        }

        /// <summary>
        /// No token is mapped, so every fast-access write throws AspectException.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                default:
                    throw new AspectException(token);
            }
        }
    }
}
