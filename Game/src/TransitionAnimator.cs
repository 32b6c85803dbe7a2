/*
 * Moves and turns the camera toward a target and back in phases: a to-target phase from
 * StartTransitionTo, and a from-target phase from StartTransitionFromTarget or
 * ResetInitialPosition, which may run alongside an uncancelled to-target phase. Update adds dt to
 * the shared progress and PostUpdate adds twice dt; each clamps it at 1, writes the camera pose
 * for the running phases, and at 1 ends every phase and runs the pending Done callbacks. Callbacks
 * from several starts pile up in Done until that completion. A finished to-target phase leaves its
 * end pose as the starting pose later phases read.
 */
using System;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// This transition animation makes the camera move relatively from one position depending on target object going to itself
    /// </summary>
    partial class TransitionAnimator : CameraAnimation
    {
        /// <summary>
        /// Set by each start and reset method and cleared once progress reaches 1; Update and
        /// PostUpdate skip all work while it is false.
        /// </summary>
        public bool TransitionInProgress { get; private set; }

        /// <summary>
        /// Progress of the running or last transition, 0 at its start and 1 once it is done.
        /// </summary>
        public float CurrentTransitionValue
        {
            get { return transitionProgress; }
        }

        /// <summary>
        /// True while a reset started by ResetInitialPosition brings the camera back.
        /// </summary>
        public bool IsEntityInBuildingCamReset
        {
            // resetInProgress stays set after the reset finishes, so the TransitionInProgress
            // check is what makes this false again; any StartTransition call clears it.
            get { return resetInProgress && TransitionInProgress; }
        }

        private bool resetInProgress;

        private GameObject targetObject;

        /// <summary>
        /// Camera found under the last GameObject target; StartTransitionFromTarget and
        /// ResetInitialPosition take their target from its GameObject, so they need it set.
        /// </summary>
        private CameraComponent targetObjectCamera;

        /// <summary>
        /// Shared by both phases: starts at 0 on each start or reset, grows by dt in Update and by
        /// twice dt in PostUpdate, and is clamped at 1.
        /// </summary>
        private float transitionProgress;

        private bool transitionToTargetStarted;
        private bool transitionFromTargetStarted;

        /// <summary>
        /// Pose the camera leaves from: its local pose when a to-target phase starts, replaced by
        /// the end pose when that phase completes.
        /// </summary>
        private Vector3 discreteTransitionStartingPosition;
        private Quaternion discreteTransitionStartingRotation;
        /// <summary>
        /// Set by StartTransitionTo: the target's world position minus the camera's local position,
        /// or the relative position given to the other overload.
        /// </summary>
        private Vector3 discreteTransitionFinalPosition;
        /// <summary>
        /// Target's local rotation, or the given relative rotation; the from-target starts set it
        /// to identity.
        /// </summary>
        private Quaternion discreteTransitionFinalRotation;
        /// <summary>
        /// The camera's local rotation, taken when a from-target phase starts and on each Update of
        /// a to-target phase; completing a from-target phase restores it.
        /// </summary>
        private Quaternion transitionStartRotation;
        private Quaternion transitionFinalRotation;
        /// <summary>
        /// Computed by Update from the not-yet-clamped progress; PostUpdate's from-target phase
        /// blends from it.
        /// </summary>
        private Vector3 transitionFinalPosition;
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

        private Action Done;
        private Action ResetDone;

        public TransitionAnimator(CameraComponent cam)
        {
            camera = cam;
            useInverseRotation = false;
        }

        public override void Update(Time dt)
        {
            base.Update(dt);

            if (TransitionInProgress)
            {
                transitionProgress += dt;
                Vector3 position = Vector3.Zero;
                Vector3 localPosition = Vector3.Zero;
                Vector3 initialPosition = Vector3.Zero;
                if (transitionToTargetStarted)
                {
                    transitionStartRotation = camera.GameObject.LocalRotation;

                    if (!useInverseRotation)
                    {
                        transitionFinalRotation = targetObject.LocalRotation * discreteTransitionFinalRotation;
                    }
                    else
                    {
                        // With UseInverseRotation the start rotation is undone: a target that has
                        // not turned since StartTransitionTo gives a final rotation equal to the
                        // identity.
                        transitionFinalRotation = targetObject.LocalRotation * Quaternion.Inverse(discreteTransitionFinalRotation);
                    }
                    initialPosition = discreteTransitionStartingPosition;
                    // The offset shrinks as progress grows: at progress 0.25,
                    // transitionFinalPosition sits 0.75 of the offset away from the target's world
                    // position.
                    localPosition = discreteTransitionFinalPosition * (1 - transitionProgress);
                    transitionFinalPosition = localPosition + targetObject.WorldPosition;
                }

                if (transitionFromTargetStarted)
                {
                    // initialPosition is only filled by the to-target block above; when the
                    // from-target phase runs alone it stays zero, so localPosition is zero and the
                    // camera is put at the zero position.
                    localPosition = initialPosition * transitionProgress;
                    position = Vector3.Lerp(transitionFinalPosition, localPosition + targetObject.WorldPosition, transitionProgress);

                    if (camera.GameObject.Parent != null)
                    {
                        camera.GameObject.WorldPosition = initialPosition + localPosition;
                    }
                    else
                    {
                        camera.GameObject.LocalPosition = initialPosition + localPosition;
                    }

                    // Turns from the pose stored when the last to-target phase completed toward
                    // the rotation the camera had when the from-target phase started; this runs
                    // before the clamp, so progress can exceed 1 here.
                    camera.GameObject.LocalRotation = Quaternion.Slerp(discreteTransitionStartingRotation, transitionStartRotation, transitionProgress);
                }

                if (transitionProgress > 1.0f)
                {
                    transitionProgress = 1.0f;
                }

                if (transitionToTargetStarted)
                {
                    // Uses the clamped progress but the transitionFinalPosition worked out from
                    // the unclamped one. At progress 1 without overshoot, initialPosition is zero
                    // and position is the target's world position, so the camera lands there; a
                    // step that reached 1.2 first leaves it 0.2 of the offset short of the target.
                    position = Vector3.Lerp(discreteTransitionStartingPosition, transitionFinalPosition, transitionProgress);
                    localPosition = discreteTransitionFinalPosition * transitionProgress;
                    initialPosition = discreteTransitionStartingPosition * (1 - transitionProgress);

                    camera.GameObject.LocalRotation = Quaternion.Slerp(discreteTransitionStartingRotation, transitionFinalRotation, transitionProgress);

                    if (camera.GameObject.Parent != null)
                    {
                        camera.GameObject.WorldPosition = initialPosition + position;
                    }
                    else
                    {
                        camera.GameObject.LocalPosition = initialPosition + position;
                    }
                }

                if (transitionProgress >= 1.0f)
                {
                    if (transitionToTargetStarted)
                    {
                        // Stores the finished offset (discreteTransitionFinalPosition at progress
                        // 1) and rotation as the pose the next from-target phase starts from.
                        discreteTransitionStartingPosition = localPosition;
                        discreteTransitionStartingRotation = camera.GameObject.LocalRotation;
                        transitionToTargetStarted = false;
                    }
                    if (transitionFromTargetStarted)
                    {
                        transitionFromTargetStarted = false;
                        // Ending the from-target phase snaps the camera to the rotation it had
                        // when that phase started.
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

        public override void PostUpdate(Time dt)
        {
            base.PostUpdate(dt);
            if (TransitionInProgress)
            {
                transitionProgress += dt * 2;

                Vector3 position = Vector3.Zero;
                Vector3 localPosition = Vector3.Zero;
                Vector3 initialPosition = Vector3.Zero;

                if (transitionToTargetStarted)
                {
                    // localPosition is still zero here, so this puts the camera at the starting
                    // position; the to-target block below overwrites it in the same call.
                    if (camera.GameObject.Parent != null)
                    {
                        camera.GameObject.WorldPosition = discreteTransitionStartingPosition + localPosition;
                    }
                    else
                    {
                        camera.GameObject.LocalPosition = discreteTransitionStartingPosition + localPosition;
                    }
                }

                if (transitionFromTargetStarted)
                {
                    // Blends from the position Update last worked out toward
                    // discreteTransitionFinalPosition, added to the starting position; the
                    // rotation ends at discreteTransitionFinalRotation, identity after a
                    // from-target start.
                    position = Vector3.Lerp(transitionFinalPosition, discreteTransitionFinalPosition, transitionProgress);
                    localPosition = discreteTransitionFinalPosition * transitionProgress;

                    if (camera.GameObject.Parent != null)
                    {
                        camera.GameObject.WorldPosition = discreteTransitionStartingPosition + position;
                    }
                    else
                    {
                        camera.GameObject.LocalPosition = discreteTransitionStartingPosition + position;
                    }

                    camera.GameObject.LocalRotation = Quaternion.Slerp(transitionFinalRotation, discreteTransitionFinalRotation, transitionProgress);
                }

                if (transitionProgress > 1.0f)
                {
                    transitionProgress = 1.0f;
                }

                if (transitionToTargetStarted)
                {
                    // With starting position (0,0,10) and final (4,0,-10), progress 0.5 gives
                    // position (2,0,0) and localPosition (0,0,5), so the camera goes to (2,0,5);
                    // at progress 1 it lands on the final value.
                    position = Vector3.Lerp(discreteTransitionStartingPosition, discreteTransitionFinalPosition, transitionProgress);
                    localPosition = discreteTransitionStartingPosition * (1 - transitionProgress);
                    // Uses the rotations Update stored; PostUpdate does not recompute them.
                    camera.GameObject.LocalRotation = Quaternion.Slerp(transitionStartRotation, transitionFinalRotation, transitionProgress);

                    if (camera.GameObject.Parent != null)
                    {
                        camera.GameObject.WorldPosition = position + localPosition;
                    }
                    else
                    {
                        camera.GameObject.LocalPosition = position + localPosition;
                    }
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

            // Pending callbacks are kept and this one joins them, so all of them run when the next
            // transition completes.
            if (Done != null)
            {
                Done += done;
            }
            else
            {
                Done = done;
            }

            discreteTransitionStartingRotation = camera.GameObject.LocalRotation;
            discreteTransitionFinalRotation = targetObject.LocalRotation;

            discreteTransitionStartingPosition = camera.GameObject.LocalPosition;
            // Kept as an offset: the target's world position minus the camera's local position,
            // which Update shrinks toward zero as progress grows.
            discreteTransitionFinalPosition = targetObject.WorldPosition - discreteTransitionStartingPosition;

            //SET DURATION INIT+RESET
            transitionDuration = duration;
            transitionProgress = 0.0f;

            transitionToTargetStarted = true;
            transitionFromTargetStarted = false;
            TransitionInProgress = true;
            resetInProgress = false;
            targetObjectCamera = target.GetComponentInChildren<CameraComponent>();
        }

        public void StartTransitionTo(Vector3 relativePosition, Quaternion relativeRotation, float duration, Action done)
        {
            // Update's to-target step reads targetObject, which this overload leaves as it was, so
            // a target from the other overload must still be set when Update drives this
            // transition; targetObjectCamera is not changed either.
            if (Done != null)
            {
                Done += done;
            }
            else
            {
                Done = done;
            }

            discreteTransitionStartingRotation = camera.GameObject.LocalRotation;
            discreteTransitionFinalRotation = relativeRotation;

            discreteTransitionStartingPosition = camera.GameObject.LocalPosition;
            discreteTransitionFinalPosition = relativePosition;

            //SET DURATION INIT+RESET
            transitionDuration = duration;
            transitionProgress = 0.0f;

            transitionToTargetStarted = true;
            transitionFromTargetStarted = false;
            TransitionInProgress = true;
            resetInProgress = false;
        }

        public void StartTransitionFromTarget(float duration, bool cancelTransitionTo, Action done)
        {
            // Without cancelling, the to-target phase keeps running and both phases write the pose
            // in the same step.
            if (cancelTransitionTo)
            {
                transitionToTargetStarted = false;
            }
            // Needs targetObjectCamera from an earlier StartTransitionTo with a GameObject target;
            // the phase then follows that camera's GameObject.
            this.targetObject = targetObjectCamera.GameObject;
            Done += done;

            //SET DURATION INIT+RESET
            transitionDuration = duration;
            transitionProgress = 0.0f;
            transitionStartRotation = camera.GameObject.LocalRotation;
            discreteTransitionFinalRotation = Quaternion.Identity;

            transitionFromTargetStarted = true;
            TransitionInProgress = true;
            resetInProgress = false;
        }

        public void ResetInitialPosition(Action done)
        {
            // Like StartTransitionFromTarget but always leaves a running to-target phase alone and
            // marks resetInProgress, which IsEntityInBuildingCamReset reports until the reset
            // completes.
            this.targetObject = targetObjectCamera.GameObject;
            Done += done;
            resetInProgress = true;

            //SET DURATION INIT+RESET
            transitionDuration = 1;
            transitionProgress = 0.0f;
            transitionStartRotation = camera.GameObject.LocalRotation;
            discreteTransitionFinalRotation = Quaternion.Identity;

            transitionFromTargetStarted = true;
            TransitionInProgress = true;
        }
    }
}
