using System;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// What drives a character shown in the scene. It takes the character out of the scene: at once
    /// when another takes its place (ForceDestroying), or as it leaves of itself (DestroyingMe).
    /// </summary>
    [Component("Character/Controller", false)]
    public class CharacterController : Component
    {
        /// <summary>
        /// Takes the character out of the scene now, whatever it is doing.
        /// </summary>
        public void ForceDestroying()
        {
            GameObject.Destroy();
        }

        /// <summary>
        /// The character leaves the scene of itself: taken out as when forced.
        /// </summary>
        public void DestroyingMe()
        {
            ForceDestroying();
        }
    }

    /// <summary>
    /// The controller of a character whose animation network drives it: its state is the animation
    /// it was last told to play (the Morpheme message its animator sent), and stateChanged tells each
    /// change.
    /// </summary>
    [Component("Character/Controller 3D", false)]
    public class CharacterController3D : CharacterController
    {
        /// <summary>
        /// The state the character left and the one it is in now.
        /// </summary>
        public class StateChangedEventArgs : EventArgs
        {
            public MorphemeMessage PreviousState { get; internal set; }
            public MorphemeMessage CurrentState { get; internal set; }
        }

        private CharacterAnimatorComponent animator;

        /// <summary>
        /// The animation the character was last told to play (Idle until told another).
        /// </summary>
        public MorphemeMessage CurrentState { get; private set; } = MorphemeMessage.Idle;

        public event EventHandler<StateChangedEventArgs> stateChanged;

        public override void OnStart()
        {
            base.OnStart();
            animator = GameObject.GetComponent<CharacterAnimatorComponent>(true);
            if (animator != null)
                animator.MorphemeMessageSentEvent += OnMorphemeMessageSent;
        }

        public override void OnStop()
        {
            if (animator != null)
                animator.MorphemeMessageSentEvent -= OnMorphemeMessageSent;
            animator = null;
            base.OnStop();
        }

        private void OnMorphemeMessageSent(object sender, MorphemeMessage message)
        {
            if (message == CurrentState)
                return;
            var args = new StateChangedEventArgs { PreviousState = CurrentState, CurrentState = message };
            CurrentState = message;
            stateChanged?.Invoke(this, args);
        }
    }
}
