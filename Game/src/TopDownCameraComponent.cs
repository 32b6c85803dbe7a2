/*
 * Drives a top-down camera that follows a game object. Each frame OnUpdate advances the shake,
 * zoom, look-at and transition animators, and OnPostUpdate turns their state into the camera's
 * world pose through UpdateCameraPosition. The followed object is resolved on each call from a
 * temporary follow target, a follow-target override found on this object or its ancestors, or the
 * plain follow target. The main camera tracks the main character through the manager's change
 * event, and the scriptable methods start zooms, shakes and transitions and report back through
 * sequence event-outs.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Templates;
using Ixtarex.Sequences;
using Ixtarex.Aspects;
using System;
using System.Linq;


namespace Game
{
    [Scriptable]
    [Component("Camera/Top Down Camera", false)]
    [KeepInHeadlessMode(false)]
    internal class TopDownCameraComponent : Component
    {
        
        /// <summary>
        /// Found once in OnCreate as the nearest CameraAnimatorComponent; it supplies the shake
        /// offsets added in UpdateCameraPosition.
        /// </summary>
        CameraAnimatorComponent camAnimator;
        ZoomAnimator zoomAnimator;
        TransitionAnimator transitionAnimator;
        WorldSpaceTransitionAnimator worldSpaceTransitionAnimator;
        /// <summary>
        /// A second TransitionAnimator on the same camera, kept separate from transitionAnimator
        /// and used by the new-camera-transform methods.
        /// </summary>
        TransitionAnimator topDownCameraTransitionAnimator;
        LookAtAnimator lookAtAnimator;

        public Quaternion InitialRotation { private get; set; }
        public Vector3 InitialPositionOffset { private get; set; }
        public float BigViewDistance { private get; set; }
        public bool BigViewEnabled { private get; set; }
        float bigViewDistance;
        bool bigViewEnabled;
        GameObject followTarget;
        public GameObject FollowTarget { get { return followTarget; } private set { followTarget = value; } }

        /// <summary>
        /// The fraction of the remaining gap closed per smoothed placement: with 0.1, a camera 10
        /// units from its goal moves 1 unit, then 0.9, and so on, so the catch-up speed depends on
        /// frame rate.
        /// </summary>
        public float SmoothValue { private get; set; }

        /// <summary>
        /// The character the camera follows (its follow target's character), null when none.
        /// </summary>
        public CharacterComponent CommandCharacter
        {
            get { return followTarget != null ? followTarget.GetComponent<CharacterComponent>() : null; }
        }

        TemporaryFollowTargetTransition temporaryFollowTargetTransition;
        /// <summary>
        /// Blend weight recomputed in each UpdateCameraPosition call; 1 means the plain follow
        /// pose.
        /// </summary>
        float transitionValue;    
        bool isTransitioningToNewFollowTarget;
        IFollowTargetOverride followTargetOverride;      

        [TemplateIgnore(true)]
        public bool MainTopDownCamera { get; set; }

        /// <summary>
        /// While this is true, OnPostUpdate stops placing the camera unless a temporary follow
        /// target is held; the to-target and world-space transitions and a finished
        /// new-follow-target transition set it, and the return methods clear it.
        /// </summary>
        public bool NonStandardPosition { get; private set; }
        
      
        [Scriptable]
        public CameraComponent Camera { get; private set; }

        
        protected override void OnCreate()
        {
            // Both lookups run before the animators are built, since each animator is constructed
            // around this camera.
            camAnimator = GameObject.GetNearestComponent<CameraAnimatorComponent>();
            Camera = GameObject.GetNearestComponent<CameraComponent>();
            zoomAnimator = new ZoomAnimator(Camera, true);
            transitionAnimator = new TransitionAnimator(Camera);
            lookAtAnimator = new LookAtAnimator(Camera);
            worldSpaceTransitionAnimator = new WorldSpaceTransitionAnimator(Camera);
            topDownCameraTransitionAnimator = new TransitionAnimator(Camera);
            temporaryFollowTargetTransition = new TemporaryFollowTargetTransition();

            // The first override that ParentsAndSelf yields wins; when there is none this is null,
            // and FollowedObject falls back to followTarget.
            followTargetOverride = GameObject.ParentsAndSelf.SelectMany(o => o.Components.OfType<IFollowTargetOverride>()).FirstOrDefault();

            NonStandardPosition = false;
        }

        public override void OnStart()
        {
            if (MainTopDownCamera)
            {
                World.Root.GetComponent<MainCharacterManagerComponent>(true).CharacterChangedEvent += OnMainCharacterChanged;
                // If the follow target was not already set, set it to the MainCharacter (this is usefull for testing)
                if (followTarget == null && World.Root.GetComponent<MainCharacterManagerComponent>(true).CharacterFollowed != null)
                {
                    SetTargetToFollow(World.Root.GetComponent<MainCharacterManagerComponent>(true).CharacterFollowed.GameObject);
                }
               
                // The camera's local pose at start becomes the follow offset and rotation, applied
                // in the followed object's frame; for example, a local position of (0, 3, 4) gives
                // a zoom base distance of 5.
                InitialPositionOffset = Camera.GameObject.LocalPosition;
                InitialRotation = Camera.GameObject.LocalRotation;
                zoomAnimator.CurrentInitialDistance = InitialPositionOffset.Length;

            }
            // With smooth false the camera snaps straight to its goal; for a camera that is not
            // the main one, the offset and rotation come from their property setters instead.
            UpdateCameraPosition(false);
        }

        
        public override void OnUpdate()
        {
            camAnimator.Update(World.DeltaTime);
            // The three transition animators are held still while isTransitioningToNewFollowTarget
            // is set, while zoom, look-at and the temporary follow target keep advancing.
            if (!isTransitioningToNewFollowTarget)
            {
                transitionAnimator.Update(World.DeltaTime);
                topDownCameraTransitionAnimator.Update(World.DeltaTime);
                worldSpaceTransitionAnimator.Update(World.DeltaTime);
            }           
            zoomAnimator.Update(World.DeltaTime);
            lookAtAnimator.Update(World.DeltaTime);
            // Advanced here, before OnPostUpdate reads its InitialFollowTarget through
            // FollowedObject.
            temporaryFollowTargetTransition.Update(World.DeltaTime);
        }

        /// <summary>
        /// What the camera is placed from: a temporary follow target once its transition is done,
        /// else the follow target override's object, else the follow target.
        /// </summary>
        GameObject FollowedObject
        {
            get
            {
                if (temporaryFollowTargetTransition.InitialFollowTarget != null)
                    return temporaryFollowTargetTransition.InitialFollowTarget;
                return followTargetOverride != null ? followTargetOverride.GameObject : followTarget;
            }
        }

        /// <summary>
        /// Places the camera once the animators of this step have run (the camera animator's
        /// shakes advance in its own OnPostUpdate), after the follow target override has moved
        /// its object. A transition that took the camera off its standard position holds it until
        /// its way back ends (a temporary follow target is still followed).
        /// </summary>
        public override void OnPostUpdate()
        {
            if (followTarget == null)
                return;
            if (followTargetOverride != null)
                followTargetOverride.UpdateCameraMovement();
            if (!NonStandardPosition || temporaryFollowTargetTransition.InitialFollowTarget != null)
                UpdateCameraPosition();
        }

        public override void OnRender(RenderInfo renderInfo)
        {
        }

        public override void OnStop()
        {
            // Mirrors the subscription in OnStart, which is made only for the main camera.
            if (MainTopDownCamera)
                World.Root.GetComponent<MainCharacterManagerComponent>(true).CharacterChangedEvent -= OnMainCharacterChanged;
        }

        void OnMainCharacterChanged(object sender, MainCharacterChangedEventArgs e)
        {
            SetTargetToFollow(e.CharacterFollowed.GameObject);
        }

        public void SetTargetToFollow(GameObject target)
        {
            // Only stores the target; the next OnPostUpdate that places the camera moves it,
            // smoothly for the main camera.
            FollowTarget = target;
        }

        public void UpdateCameraPosition(bool smooth = true)
        {
            

            // The goal position is the followed object's position, plus the start offset turned by
            // its rotation, plus the zoom offset in the camera's current orientation, plus the
            // shake translation; for example, a followed object at (10, 0, 0) with no rotation, an
            // offset of (0, 3, 4) and no zoom or shake gives (10, 3, 4).
            var cameraFollowPosition = FollowedObject.WorldPosition + FollowedObject.WorldRotation * InitialPositionOffset + Camera.GameObject.WorldRotation * zoomAnimator.FinalInitialPositionOffset + camAnimator.TranslationalOffset;
            var cameraFollowRotation = FollowedObject.WorldRotation * InitialRotation * camAnimator.RotationalOffset;

            // Defaults to the full follow pose; the building-reset check runs second, so its value
            // wins when both apply.
            transitionValue = 1;
            if(isTransitioningToNewFollowTarget)           
               transitionValue = topDownCameraTransitionAnimator.CurrentTransitionValue;
            if (transitionAnimator.IsEntityInBuildingCamReset)
                transitionValue = transitionAnimator.CurrentTransitionValue;

            // At transitionValue 1 the world-space transition transform has no weight and the
            // follow pose passes through unchanged.
            cameraFollowPosition = Vector3.Lerp(worldSpaceTransitionAnimator.CurrentWorldSpaceTransform.WorldPosition, cameraFollowPosition, transitionValue);
            cameraFollowRotation = Quaternion.Slerp(worldSpaceTransitionAnimator.CurrentWorldSpaceTransform.WorldRotation, cameraFollowRotation, transitionValue);

            Vector3 adjustedPosition;
            Quaternion rotation;            
            var targetPosition = lookAtAnimator.GetTargetPosition(zoomAnimator.CurrentFov, out rotation);
            var lookatRotation = Quaternion.LookAt(targetPosition - cameraFollowPosition, Vector3.Front);            
            // The look-at framing grows as the transition value falls: at transitionValue 0.25 it
            // takes weight 0.75, and at 1 the follow rotation and position are kept as they are.
            float lookAtRotationWeight = 1 - transitionValue;
            var targetToCameraOrientation = Quaternion.Slerp(cameraFollowRotation, lookatRotation, lookAtRotationWeight); 
            
            // The framed position sits CurrentInitialDistance from the target along the negative
            // Right axis of the combined look-at orientation.
            adjustedPosition = Vector3.Lerp(cameraFollowPosition, targetPosition + rotation * targetToCameraOrientation * Vector3.Right * -zoomAnimator.CurrentInitialDistance, lookAtRotationWeight);

            Quaternion rotationToApply = rotation * targetToCameraOrientation;

            // Cameras other than the main one always snap, as does any call with smooth false.
            if (!smooth || !MainTopDownCamera)
            {
                Camera.GameObject.WorldPosition = adjustedPosition;
                Camera.GameObject.WorldRotation = rotationToApply;
            }
            else
            {
                Camera.GameObject.WorldPosition = Vector3.Lerp(Camera.GameObject.WorldPosition, adjustedPosition, SmoothValue);
                Camera.GameObject.WorldRotation = Quaternion.Slerp(Camera.GameObject.WorldRotation, rotationToApply, SmoothValue);
                // The shake reference is refreshed only after a smoothed move, and only while the
                // camera is enabled.
                if(Camera.Enabled)
                  camAnimator.SetCamShakeReference(Camera.GameObject.WorldPosition, Camera.GameObject.WorldRotation);
            }

            // The FOV follows the zoom animator on every call, whether the camera snapped or was
            // smoothed.
            Camera.FOV = zoomAnimator.CurrentFov;
            

        }

        [Scriptable]
        public void ShakeRotation(float yawPitchAmplitude, float rollAmplitude, float frequency, float duration, bool randomizeAmplitude=true)
        {
            // Yaw and pitch share one amplitude while roll has its own, and the single frequency
            // is applied to all three axes.
            camAnimator.ShakeRotation(new Vector3(yawPitchAmplitude, yawPitchAmplitude, rollAmplitude), Vector3.One * frequency, duration, randomizeAmplitude);
        }

        [Scriptable]
        public void Shake(Vector3 amplitude, Vector3 frequency, float duration, bool randomizeAmplitude=true)
        {
            camAnimator.Shake(amplitude, frequency, duration, randomizeAmplitude);
        }

        [Scriptable]
        public void ShakeWithFalloff(Vector3 origin, Vector3 minAmplitude, float minAmplitudeDistance, Vector3 maxAmplitude, float maxAmplitudeDistance, Vector3 frequency, float duration, bool randomizeAmplitude=true)
        {
            camAnimator.ShakeWithFalloff(origin, minAmplitude, minAmplitudeDistance, maxAmplitude, maxAmplitudeDistance, frequency, duration, randomizeAmplitude);
        }

        /// <summary>
        /// A shake of position and rotation at once, with amplitudes already randomized by the
        /// caller (SkillCameraShakeComponent).
        /// </summary>
        public void SetShake(Vector3 amplitude, Vector3 frequency, float yawPitchAmplitude, float yawPitchFrequency, float rollAmplitude, float rollFrequency, Time duration)
        {
            // Both shakes start with the same duration and with randomizing turned off.
            camAnimator.Shake(amplitude, frequency, duration, false);
            camAnimator.ShakeRotation(new Vector3(yawPitchAmplitude, yawPitchAmplitude, rollAmplitude), new Vector3(yawPitchFrequency, yawPitchFrequency, rollFrequency), duration, false);
        }

        public void SetShakeWithFalloff(Vector3 amplitude, Vector3 frequency, Vector3 origin, float minAmplitudeDistance, Vector3 minAmplitude, Vector3 maxAmplitude, float maxAmplitudeDistance, Time duration)
        {
            // Reorders the arguments into ShakeWithFalloff's order and turns randomizing off.
            ShakeWithFalloff(origin, minAmplitude, minAmplitudeDistance, maxAmplitude, maxAmplitudeDistance, frequency, duration, false);
        }

        [Scriptable]
        public void ZoomIn(float zoomDistance, float duration, MethodBlock.EventOut done)
        {
            // Done wraps the event-out so the zoom animator can call it back without a null check
            // of its own.
            zoomAnimator.Zoom(zoomDistance, Done(done));
        }

        [Scriptable]
        public void ZoomOut(float zoomDistance, float duration, MethodBlock.EventOut done)
        {
            zoomAnimator.ZoomOut(zoomDistance, Done(done));
        }  

        [Scriptable]
        public void UnZoom(float duration, MethodBlock.EventOut done)
        {
            zoomAnimator.UnZoom(Done(done));         
        }

        [Scriptable]
        public void TransitionToTarget(GameObject target, float duration, MethodBlock.EventOut done)
        {
            // Set before the transition starts, so from the next OnPostUpdate this component stops
            // placing the camera until the return clears the flag.
            NonStandardPosition = true;
            transitionAnimator.StartTransitionTo(target, duration, Done(done));           
        }

        [Scriptable]
        public void TransitionFromTarget(float duration, bool cancelTransitionTo=true, MethodBlock.EventOut done = null)
        {
            // Done(done) + lambda forms a multicast delegate: the event-out triggers first, then
            // NonStandardPosition is cleared, so normal placement resumes only once the return
            // finishes.
            transitionAnimator.StartTransitionFromTarget(duration, cancelTransitionTo, Done(done) + (() => NonStandardPosition = false));
        }

        [Scriptable]
        public void ResetTransition(MethodBlock.EventOut done)
        {
            transitionAnimator.ResetInitialPosition(Done(done));
        }       

        [Scriptable]
        public void StartLookAtTarget(GameObject target, float duration, MethodBlock.EventOut done)
        {
            lookAtAnimator.StartTransitionTo(target, duration, Done(done));
        }

        [Scriptable]
        public void StopLookAtTarget(float duration,  MethodBlock.EventOut done)
        {
            lookAtAnimator.StartTransitionFrom(duration, Done(done));
        }

        [Scriptable]
        public void ResetLookAtTarget()
        {
            lookAtAnimator.ResetLookAt();
        }

        [Scriptable]
        public void TransitionToNewCameraTransform(GameObject camera, float duration, MethodBlock.EventOut done)
        {
            // Drives topDownCameraTransitionAnimator, whose value feeds transitionValue only while
            // isTransitioningToNewFollowTarget is set.
            topDownCameraTransitionAnimator.StartTransitionTo(camera, duration, Done(done));
        }

        [Scriptable]
        public void TransitionFromNewCameraTransform(float duration, bool cancelTransitionTo=true, MethodBlock.EventOut done = null)
        {
            // Same completion pattern as TransitionFromTarget, clearing NonStandardPosition after
            // the event-out.
            topDownCameraTransitionAnimator.StartTransitionFromTarget(duration, cancelTransitionTo, Done(done) + (() => NonStandardPosition = false));
        }

        [Scriptable]
        public void ResetCameraTransform(MethodBlock.EventOut done)
        {
            topDownCameraTransitionAnimator.ResetInitialPosition(Done(done));
        }

        [Scriptable]
        public void TransitionToWorldSpaceTarget(GameObject target, float duration, MethodBlock.EventOut done)
        {
            NonStandardPosition = true;
            // Like TransitionToTarget, this marks the camera as off its standard position before
            // the world-space transition starts.
            worldSpaceTransitionAnimator.StartTransitionTo(target, duration, Done(done));
        }

        [Scriptable]
        public void TransitionFromWorldSpaceTarget(float duration, bool cancelTransitionTo = true, MethodBlock.EventOut done = null)
        {
            worldSpaceTransitionAnimator.StartTransitionFromTarget(duration, cancelTransitionTo, Done(done) + (() => NonStandardPosition = false));           
        }

        [Scriptable]
        public void ResetWorldSpaceTransition(MethodBlock.EventOut done)
        {
            worldSpaceTransitionAnimator.ResetInitialPosition(Done(done));
        }

        [Scriptable]
        public void TransitionToNewFollowTarget(GameObject newTarget, float duration, MethodBlock.EventOut done = null)
        {
            // NonStandardPosition is set only when the forward phase completes. The temporary
            // target itself is adopted in the next frame's idle Update, and from then on
            // OnPostUpdate keeps placing the camera on it.
            temporaryFollowTargetTransition.StartTransitionTo(newTarget, duration, () => { NonStandardPosition = true; if (done!=null) done.Trigger(); });
        }

        /// <summary>
        /// The animators' completion callback: triggers the sequence's event out, if one is given.
        /// </summary>
        static Action Done(MethodBlock.EventOut done)
        {
            // The null check runs when the callback fires, so a missing event-out is simply
            // skipped.
            return () => { if (done != null) done.Trigger(); };
        }

        [Scriptable]
        public void TransitionFromNewFollowTarget(float duration, MethodBlock.EventOut done = null)
        {
            // Cleared at once rather than on completion; the temporary target stays followed until
            // the return phase ends and the next idle Update restores the saved target.
            NonStandardPosition = false;
            temporaryFollowTargetTransition.StartTransitionFrom(duration, () => { if (done != null) done.Trigger(); });
        }
    }
}
