/*
 * Switches a follow target to a temporary object and back again. Each start method arms one phase,
 * and Update, called every frame, adds the frame time to progress until it reaches 1, then ends
 * the phase and calls the stored callback. The public InitialFollowTarget changes only in idle
 * frames: after a finished forward phase it holds the temporary object, and otherwise the saved
 * one.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using System;

namespace Game
{
    internal class TemporaryFollowTargetTransition
    {
        GameObject initialFollowTarget;
        public GameObject InitialFollowTarget { get; set; }
        GameObject temporaryFollowTarget;
        bool transitionToTargetStarted = false;
        bool transitionFromTargetStarted = false;
        float transitionProgress = 0;
        Action Done;

        public void Update(Time dt)
        {
            if (transitionToTargetStarted)
            {
                transitionProgress += dt;
                if (transitionProgress >= 1)
                {
                    transitionToTargetStarted = false;
                    transitionProgress = 1;
                    if (Done != null)
                        Done();
                }
            }
            else if (transitionFromTargetStarted)
            {
                transitionProgress += dt;
                if (transitionProgress >= 1)
                {
                    transitionFromTargetStarted = false;
                    // Resetting to 0 makes the next idle frame restore the saved target.
                    transitionProgress = 0;
                    if (Done != null)
                        Done();
                }
            }
            else
            {
               
                if (transitionProgress == 1)
                {
                    InitialFollowTarget = temporaryFollowTarget;
                }
                else
                {
                    InitialFollowTarget = initialFollowTarget;
                }
            }
        }

        public void StartTransitionTo(GameObject temporaryFollowTarget, float duration, Action done)
        {
            // A null target leaves the state untouched and never calls done.
            if (temporaryFollowTarget == null)
                return;
            initialFollowTarget = InitialFollowTarget;
            transitionProgress = 0;
            this.temporaryFollowTarget = temporaryFollowTarget;
            transitionToTargetStarted = true;
            transitionFromTargetStarted = false;
            Done = done;            
        }

        public void StartTransitionFrom(float duration, Action done)
        {
            transitionProgress = 0;
            transitionFromTargetStarted = true;
            transitionToTargetStarted = false;
            Done = done;
        }
    }
}
