/*
 * Timer tied to a World scene, tracking whether it has started and holding a handler for a private
 * stopped event.
 */
using System;

namespace Ixtarex.Engine {
    public class SceneTimer {
        private World world;
        private EventHandler timeStoppedHandler;
        private bool started;

        public SceneTimer(World currentScene) {
        }

        private event EventHandler TimeStoppedEvent;
        public bool Started {
            // Readable by anyone, but only this class can change it.
            get;
            private set;
        }

        public void StartTimer() {
        }

        public void StopTimer() {
        }
    }
}
