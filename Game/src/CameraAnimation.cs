/*
 * Base for camera animations: Start clears IsDone, the per-step hooks and Stop do nothing until a
 * subclass overrides them, and subclasses set IsDone when they finish.
 */
using Ixtarex.Engine;
using System.ComponentModel;
using Ixtarex.Templates;

namespace Game
{
    class CameraAnimation
    {
        [Browsable(false)]
        [TemplateIgnore]
        public bool IsDone { get; protected set; }

        public virtual void Start()
        {
            IsDone = false;
        }

        public virtual void PreUpdate(Time dt)
        {
        }

        public virtual void Update(Time dt)
        {

        }

        public virtual void PostUpdate(Time dt)
        {

        }

        public virtual void Stop()
        {

        }
    }
}
