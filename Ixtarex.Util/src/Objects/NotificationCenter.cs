using System;
using System.Collections.Generic;

namespace Ixtarex.Util.Objects
{
    /// <summary>
    /// Named notifications: an observer hears each notification posted under a name it observes, with its
    /// sender and its object, until it is removed.
    /// </summary>
    public class NotificationCenter
    {
        private class Observation
        {
            public object Observer;
            public string Name;
            public Action<object, object> Handler;
        }

        private readonly List<Observation> observations = new List<Observation>();

        /// <summary>
        /// The process's shared center.
        /// </summary>
        public static NotificationCenter DefaultCenter { get; } = new NotificationCenter();

        /// <summary>
        /// The observer's handler hears the notifications posted under that name (sender, object).
        /// </summary>
        public void AddObserver(object observer, string name, Action<object, object> handler)
        {
            observations.Add(new Observation { Observer = observer, Name = name, Handler = handler });
        }

        /// <summary>
        /// The observer no longer hears the notifications of that name.
        /// </summary>
        public void RemoveObserver(object observer, string name)
        {
            observations.RemoveAll(o => o.Observer == observer && o.Name == name);
        }

        /// <summary>
        /// Every observer of that name hears the notification, in the order they were added.
        /// </summary>
        public void PostNotification(string name, object sender, object notification)
        {
            foreach (Observation observation in observations.FindAll(o => o.Name == name))
                observation.Handler(sender, notification);
        }
    }
}
