/*
 * Plays the object's embedded animation from clip 0 when it starts. When the animator raises its
 * event, the component notifies DestroyEvent subscribers and then destroys its own game object.
 * VfxHandlerComponent subscribes in PlayOneShot so that it can drop its entry for the effect.
 */
using Ixtarex.Engine;
using System;

namespace Game
{
    /// <summary>
    /// Should be parented in the hierarchy so that any pooling or destruction doesn't need to worry about parenting
    /// </summary>
    [Ixtarex.Engine.ComponentAttribute("Util/Vfx Fire & Forget", false)]
    class VFXFireAndForgetComponent : Component, IFireAndForgetVFX
    {
        EmbeddedAnimatorComponent embeddedAnimator;

        EventHandler _destroyEvent;
        public event EventHandler DestroyEvent
        {
            add
            {
                _destroyEvent += value;
            }
            remove
            {
                _destroyEvent -= value;
            }
        }

        public override void OnStart()
        {
            embeddedAnimator = GameObject.GetComponent<EmbeddedAnimatorComponent>();
            embeddedAnimator.Play(0, EmbeddedAnimator_EventHandlers);
        }

        private void EmbeddedAnimator_EventHandlers(object sender, AnimatorEventArgs e)
        {
            // Subscribers run before the destroy, so they can still match the sender's game
            // object.
            if (_destroyEvent != null)
                _destroyEvent(this, new EventArgs());

            GameObject.Destroy();
        }

        public override void OnStop()
        {
            base.OnStop();
        }
    }
}
