/*
 * Lets skill scripts send visual messages: SendMessage wraps the text in VisualMessageEventArgs
 * and raises VisualMessageEvent, and does nothing when no handler is attached.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using System;

namespace Game
{
    [Scriptable]
    [Component("Skills/Skill Visual Messages")]
    class SkillVisualMessagesComponent : Component
    {

        [Scriptable]
        public event EventHandler<VisualMessageEventArgs> VisualMessageEvent;

        [Scriptable]
        public void SendMessage(string message)
        {
            VisualMessageEvent?.Invoke(this, new VisualMessageEventArgs { Message = message });
        }

        public class VisualMessageEventArgs : SkillEventArgs
        {
            public string Message { set => message = value; }

            private string message;
        }
    }
}
