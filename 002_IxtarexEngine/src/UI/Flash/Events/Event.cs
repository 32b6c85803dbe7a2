using System;

using Ixtarex.Engine.Util;
using Ixtarex.Engine.IO;

namespace Ixtarex.Engine.UI.Flash.Events
{
    /// <summary>
    /// Flash-style event. Consumed records that propagation was stopped.
    /// </summary>
    public class Event
    {
        public readonly Boolean Cancelable;

        private Boolean m_bubbles;
        private Boolean m_consumed;

        private EventPhase m_phase;

        private Object m_target;
        private Object m_currentTarget;

        /// <summary>
        /// Reports true only when the event is also cancelable, so new Event(true) does not bubble.
        /// </summary>
        public Boolean Bubbles
        {
            get
            {
                return (this.Cancelable == true) &&
                        (m_bubbles == true);
            }
            private set
            {
                m_bubbles = value;
            }
        }

        public EventPhase Phase
        {
            get
            {
                return m_phase;
            }
            internal set
            {
                m_phase = value;
            }
        }

        public Object Target
        {
            get
            {
                return m_target;
            }
            internal set
            {
                m_target = value;
            }
        }

        public Object CurrentTarget
        {
            get
            {
                return m_currentTarget;
            }
            internal set
            {
                m_currentTarget = value;
            }
        }

        public Boolean Consumed
        {
            get
            {
                return m_consumed;
            }
            private set
            {
                m_consumed = value;
            }
        }

        /// <summary>
        /// By default the event neither bubbles nor can be cancelled.
        /// </summary>
        public Event(Boolean bubbles = false, Boolean cancelable = false)
        {
            Bubbles = bubbles;
            Cancelable = cancelable;
        }

        public void StopPropaggation()
        {
            Consumed = true;
        }

        /// <summary>
        /// Behaves exactly like StopPropaggation: only Consumed is set, with no separate immediate
        /// state.
        /// </summary>
        public void StopImmediatePropaggation()
        {
            StopPropaggation();
        }
    }
}
