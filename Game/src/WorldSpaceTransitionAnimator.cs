/*
 * Moves and turns the camera in world space onto a target object. StartTransitionTo records the
 * start and target poses and sets the in-progress flag; Update then adds dt to progress and
 * PostUpdate twice dt, each clamped at 1, and on reaching 1 the flags clear and the pending Done
 * callbacks run once. Update re-reads the camera's current pose as the start on each call, so it
 * follows a target that moves.
 */
using System;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// This transition animation makes the camera move to one absolute position in world coordinates going to itself
    /// </summary>
    partial class WorldSpaceTransitionAnimator : CameraAnimation
    {
        /// <summary>
        /// Set only by StartTransitionTo, together with targetObject; both update methods read
        /// targetObject on each in-progress step, so the target must not be null.
        /// </summary>
        private bool TransitionInProgress;
        private GameObject targetObject;

        private float transitionProgress;

        private bool transitionToTargetStarted;
        private bool transitionFromTargetStarted;

        private Vector3 discreteTransitionStartingPosition;
        private Quaternion discreteTransitionStartingRotation;
        /// <summary>
        /// The lerp adds it to the target's world position, and StartTransitionTo sets it to zero,
        /// so the camera ends on the target.
        /// </summary>
        private Vector3 discreteTransitionFinalPosition;
        /// <summary>
        /// Target's world rotation at start; Update multiplies the target's current rotation by it,
        /// or by its inverse with UseInverseRotation, which gives the identity while the target has
        /// not turned.
        /// </summary>
        private Quaternion discreteTransitionFinalRotation;
        private Quaternion transitionStartRotation;
        private Quaternion transitionFinalRotation;
        private float transitionDuration;
        private bool useInverseRotation;

        public Vector3 InitialPosition
        {
            set
            {
                discreteTransitionStartingPosition = value;
            }
        }

        public Quaternion InitialRotation
        {
            set
            {
                discreteTransitionStartingRotation = value;
            }
        }

        public bool UseInverseRotation
        {
            set
            {
                useInverseRotation = value;
            }
        }

        private CameraComponent camera;

        /// <summary>
        /// The world-space pose the camera is taken to: the transition's target object, or the
        /// camera itself before any transition was started.
        /// </summary>
        public GameObject CurrentWorldSpaceTransform
        {
            get { return targetObject ?? camera.GameObject; }
        }

        private Action Done;
        private Action ResetDone;

        public WorldSpaceTransitionAnimator(CameraComponent cam)
        {
            camera = cam;
            useInverseRotation = false;
            // Seeds the start from the camera's local position; StartTransitionTo replaces it with
            // the world position.
            discreteTransitionStartingPosition = camera.GameObject.LocalPosition;
        }

        public override void Update(Time dt)
        {
            base.Update(dt);

            if (TransitionInProgress)
            {
                transitionProgress += dt;
                if (transitionToTargetStarted)
                {
                    transitionStartRotation = camera.GameObject.WorldRotation;
                    // Re-reading the current pose each call makes each step cover the fraction
                    // progress of the gap left: camera at 0, target at 10, dt 0.25 gives 2.5,
                    // 6.25, about 9.06, then 10 as progress goes 0.25, 0.5, 0.75, 1.
                    discreteTransitionStartingPosition = camera.GameObject.WorldPosition;

                    if (!useInverseRotation)
                    {
                        transitionFinalRotation = targetObject.WorldRotation * discreteTransitionFinalRotation;
                    }
                    else
                    {
                        transitionFinalRotation = targetObject.WorldRotation * Quaternion.Inverse(discreteTransitionFinalRotation);
                    }
                }

                if (transitionFromTargetStarted)
                {
                    camera.GameObject.WorldRotation = Quaternion.Slerp(discreteTransitionFinalRotation, targetObject.WorldRotation * transitionStartRotation, transitionProgress);
                }

                if (transitionProgress > 1.0f)
                {
                    transitionProgress = 1.0f;
                }

                // Computed even when the to-target phase is not running; only the to-target branch
                // applies it, and the completion step below stores it as the new start.
                var position = Vector3.Lerp(discreteTransitionStartingPosition, discreteTransitionFinalPosition + targetObject.WorldPosition, transitionProgress);

                if (transitionToTargetStarted)
                {
                    camera.GameObject.WorldRotation = Quaternion.Slerp(transitionStartRotation, transitionFinalRotation, transitionProgress);
                    camera.GameObject.WorldPosition = position;
                }

                if (transitionProgress >= 1.0f)
                {
                    if (transitionToTargetStarted)
                    {
                        discreteTransitionStartingPosition = position;
                        discreteTransitionStartingRotation = camera.GameObject.WorldRotation;
                        transitionToTargetStarted = false;
                    }
                    if (transitionFromTargetStarted)
                    {
                        transitionFromTargetStarted = false;
                        camera.GameObject.WorldRotation = targetObject.WorldRotation * transitionStartRotation;
                    }
                    TransitionInProgress = false;
                    // Done is cleared before it runs, so each callback runs once.
                    Action callback = Done;
                    Done = null;
                    if (callback != null) callback();
                }
            }
        }

        public override void PostUpdate(Time dt)
        {
            base.PostUpdate(dt);
            if (TransitionInProgress)
            {
                // PostUpdate does not refresh the start pose or rotations; it blends from whatever
                // StartTransitionTo or the last Update stored, at twice the rate.
                transitionProgress += dt * 2;

                if (transitionProgress > 1.0f)
                {
                    transitionProgress = 1.0f;
                }

                if (transitionFromTargetStarted)
                {
                    camera.GameObject.WorldRotation = Quaternion.Slerp(transitionFinalRotation, discreteTransitionFinalRotation, transitionProgress);
                }

                var position = Vector3.Lerp(discreteTransitionStartingPosition, discreteTransitionFinalPosition + targetObject.WorldPosition, transitionProgress);

                if (transitionToTargetStarted)
                {
                    // Unlike Update, this writes the blended rotation as the local rotation, and
                    // on completion it stores the local rotation.
                    camera.GameObject.LocalRotation = Quaternion.Slerp(transitionStartRotation, transitionFinalRotation, transitionProgress);

                    camera.GameObject.WorldPosition = position;
                }

                if (transitionProgress >= 1.0f)
                {
                    if (transitionToTargetStarted)
                    {
                        discreteTransitionStartingPosition = position;
                        discreteTransitionStartingRotation = camera.GameObject.LocalRotation;
                        transitionToTargetStarted = false;
                    }
                    if (transitionFromTargetStarted)
                    {
                        transitionFromTargetStarted = false;
                        camera.GameObject.LocalRotation = transitionStartRotation;
                    }
                    TransitionInProgress = false;
                    // Done is cleared before it runs, so each callback runs once.
                    Action callback = Done;
                    Done = null;
                    if (callback != null) callback();
                }
            }
        }

        public void StartTransitionTo(GameObject target, float duration, Action done)
        {
            this.targetObject = target;

            // Pending callbacks are kept and this one joins them; all run once at the next
            // completion.
            if (Done != null)
            {
                Done += done;
            }
            else
            {
                Done = done;
            }

            discreteTransitionStartingRotation = camera.GameObject.WorldRotation;
            discreteTransitionFinalRotation = targetObject.WorldRotation;

            discreteTransitionStartingPosition = camera.GameObject.WorldPosition;
            discreteTransitionFinalPosition = Vector3.Zero;

            //SET DURATION INIT+RESET
            transitionDuration = duration;
            transitionProgress = 0.0f;

            transitionToTargetStarted = true;
            transitionFromTargetStarted = false;
            TransitionInProgress = true;
        }

        public void StartTransitionFromTarget(float duration, bool cancelTransitionTo, Action done)
        {
        }

        public void ResetInitialPosition(Action done)
        {
        }
    }
}
