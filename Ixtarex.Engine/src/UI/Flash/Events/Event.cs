using System;
using Ixtarex.Engine.IO;

namespace Ixtarex.Engine.UI.Flash.Events
{
    /// <summary>
    /// Where an event is on its way: from the stage down to the target's parent (capture), at the
    /// target, or from the target's parent back up (bubbling).
    /// </summary>
    public enum EventPhase
    {
        None,
        Capturing,
        AtTarget,
        Bubbling,
    }

    /// <summary>
    /// Runs one dispatcher's handlers of an event.
    /// </summary>
    internal delegate void FunctionDelegate(EventDispatcher target, object sender, Event e);

    /// <summary>
    /// Flash-style event. Consumed records that propagation was stopped.
    /// </summary>
    public class Event
    {
        /// <summary>
        /// Sent to the whole tree once a frame, before it is drawn.
        /// </summary>
        public const string ENTER_FRAME = "enterFrame";

        public readonly Boolean Cancelable;

        /// <summary>
        /// What happened, for an event that names it (ENTER_FRAME).
        /// </summary>
        public string Type { get; }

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

        public Event(string type, Boolean bubbles = false, Boolean cancelable = false)
            : this(bubbles, cancelable)
        {
            Type = type;
        }

        public void StopPropagation()
        {
            Consumed = true;
        }

        /// <summary>
        /// Behaves exactly like StopPropagation: only Consumed is set, with no separate immediate
        /// state.
        /// </summary>
        public void StopImmediatePropagation()
        {
            StopPropagation();
        }

        /// <summary>
        /// A copy of the event, which a handler may retarget and send on without changing this one.
        /// </summary>
        public Event Clone()
        {
            return (Event)MemberwiseClone();
        }
    }
}
