/*
 * A state-machine block whose display Text is its state name. The State setter ignores unchanged
 * values and stores any non-blank name. A blank name is kept only for the sequence's entry or exit
 * state; any other state gets a default name and also raises Changed. Every call that passes the
 * equality check raises StateNameChanged. IsEntry and IsExit compare the block with its Sequence's
 * EntryState and ExitState and are false outside a sequence.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Ixtarex.Sequences
{
    [SequenceBlock("State", "State machine")]
    public partial class StateBlock : Block
    {
        private string state;
        private Connection inCon;
        private Connection outCon;

        /// <summary>
        /// Backing delegate for StateNameChanged, filled through custom accessors.
        /// </summary>
        private PropertyChangedEventHandler stateNameChanged;

        public StateBlock()
        {
        }

        protected virtual void OnStateNameChanged(string oldValue, string newValue)
        {
            if (stateNameChanged != null)
            {
                // The event args carry only the property name "StateName". The old and new values
                // are not passed on.
                stateNameChanged(this, new PropertyChangedEventArgs("StateName"));
            }
        }

        public override string Text
        {
            get {
                return state;
            }
        }

        [BlockProperty]
        public string State 
        {
            get { return state; }
            set {
                if (this.state != value)
                {
                    string old = this.state;
                    // Whitespace-only names count as blank, e.g. "  ".
                    if (!value.Trim().Equals(""))
                    {
                        state = value;
                    }
                    else
                    {
                        // Only the entry or exit state may keep a blank name.
                        if (IsEntryOrExit)
                        {
                            state = value;
                        }
                        else
                        {
                            // For example, setting "" on an ordinary state named "A" stores "State
                            // happy". Setting "" again when the name is already "State happy"
                            // still passes the equality check, so both events are raised again.
                            state = "State happy";
                            // Only the default-name branch raises Changed here.
                            OnChanged();
                        }
                    }

                    // Raised after any of the three branches, including when a blank name was
                    // replaced by the default.
                    OnStateNameChanged(old, state);
                } 
            }
        }

        public event PropertyChangedEventHandler StateNameChanged
        {
            add
            {
                stateNameChanged = (PropertyChangedEventHandler)Delegate.Combine(stateNameChanged, value);
            }
            remove
            {
                stateNameChanged = (PropertyChangedEventHandler)Delegate.Remove(stateNameChanged, value);
            }
        }

        public Connection InConnection
        {
            get
            {
                return inCon;
            }

            private set
            {
                inCon = value;
            }
        }

        public Connection OutConnection
        {
            get
            {
                return outCon;
            }

            private set
            {
                outCon = value;
            }
        }

        public bool IsEntryOrExit
        {
            get { return IsEntry || IsExit; }
        }

        public bool IsEntry
        {
            // Uses Equals, so the result follows the block's equality and the sequence's current
            // entry state.
            get { return Sequence != null && this.Equals(Sequence.EntryState); }
        }

        public bool IsExit
        {
            get { return Sequence != null && this.Equals(Sequence.ExitState); }
        }
    }
}
