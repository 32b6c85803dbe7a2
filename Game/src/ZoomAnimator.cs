using System;
using Ixtarex.Engine;
using Console = System.Console;

namespace Game
{
    /// <summary>
    /// This animator changes the Field Of View of the Camera
    /// </summary>
    partial class ZoomAnimator: CameraAnimation
    {
        private enum ZoomState
        {
            Idle,
            ZoomIn,
            ZoomOut,
            UnZoomFromZoomIn,
            UnZoomFromZoomOut
        }

        /// <summary>
        /// Grows by dt each Update; a zoom ends when it reaches 1, so every zoom takes the same
        /// time whatever its distance.
        /// </summary>
        private float transitionProgress;
        private ZoomState state = ZoomState.Idle;

        private Action Done;

        private float distance;
        private float startingFov;
        private float finalFov;

        /// <summary>
        /// When set, a finished zoom returns to Idle and the animator stays usable; otherwise
        /// finishing sets IsDone.
        /// </summary>
        private bool persistent;

        private CameraComponent camera;

        /// <summary>
        /// The camera's field of view as this animator leaves it, in radians.
        /// </summary>
        public float CurrentFov
        {
            get { return camera.FOV.Raw; }
        }

        /// <summary>
        /// The camera-space offset this zoom adds to the camera's initial offset from its target:
        /// along the camera's view axis (its local X), the move that narrows or widens the view at
        /// CurrentInitialDistance as the field of view went from the unzoomed one to CurrentFov.
        /// None while the view is unzoomed.
        /// </summary>
        public Vector3 FinalInitialPositionOffset
        {
            get
            {
                float unzoomedHalfTan = (float)System.Math.Tan(unzoomedFov * 0.5f);
                if (unzoomedHalfTan <= 0f)
                    return Vector3.Zero;
                float zoomedDistance = CurrentInitialDistance * (float)System.Math.Tan(CurrentFov * 0.5f) / unzoomedHalfTan;
                return Vector3.Right * (CurrentInitialDistance - zoomedDistance);
            }
        }

        /// <summary>
        /// The camera's field of view before the zoom in progress began, in radians.
        /// </summary>
        private float unzoomedFov;

        /// <summary>
        /// The camera's distance back from what it looks at, as its owner placed it (the top-down
        /// camera sets it from its initial offset).
        /// </summary>
        public float CurrentInitialDistance { get; set; }

        public ZoomAnimator(CameraComponent cam, bool persistent)
        {
            camera = cam;
            this.persistent = persistent;
            unzoomedFov = cam.FOV.Raw;
        }

        public override void Update(Time dt)
        {
            base.Update(dt);

            if (state != ZoomState.Idle)
            {
                transitionProgress += dt;
                // During an unzoom both endpoints are rebuilt each frame from the current field of
                // view, offset by the stored distance.
                if (state == ZoomState.UnZoomFromZoomIn)
                {
                    finalFov = camera.FOV.Raw;
                    startingFov = finalFov + distance;
                }
                else if (state == ZoomState.UnZoomFromZoomOut)
                {
                    finalFov = camera.FOV.Raw;
                    startingFov = finalFov - distance;
                }
            }
            else
            {
                if (persistent)
                {
                    return;
                }
            }

            switch (state)
            {
                case ZoomState.Idle:
                    break;
                case ZoomState.ZoomIn:
                case ZoomState.UnZoomFromZoomIn:
                    {
                        Angle fov;
                        // Zoom(10) from 60 gives start 60 and end 50; progress 0.5 writes 55, and
                        // at progress 1 the end value is written exactly.
                        if ((startingFov + distance) < finalFov || transitionProgress >= 1.0f)
                        {
                            fov = finalFov;
                            if (persistent)
                            {
                                state = ZoomState.Idle;
                            }
                            else
                            {
                                IsDone = true;
                            }
                            // Done is cleared before it runs, so each callback passed to Zoom,
                            // ZoomOut or UnZoom runs once.
                            Action callback = Done;
                            Done = null;
                            if (callback != null)
                            {
                                callback();
                            }
                        }
                        else
                        {
                            fov = startingFov + distance * transitionProgress;
                        }

                        camera.FOV = fov;
                    }
                    break;
                case ZoomState.ZoomOut:
                case ZoomState.UnZoomFromZoomOut:
                    {
                        Angle fov;
                        // ZoomOut(10) from 60 gives start 60 and end 70; progress 0.5 writes 65.
                        if ((startingFov + distance) > finalFov || transitionProgress >= 1.0f)
                        {
                            fov = finalFov;
                            if (persistent)
                            {
                                state = ZoomState.Idle;
                            }
                            else
                            {
                                IsDone = true;
                            }
                            Action callback = Done;
                            Done = null;
                            if (callback != null)
                            {
                                callback();
                            }
                        }
                        else
                        {
                            fov = startingFov + distance * transitionProgress;
                        }

                        camera.FOV = fov;
                    }
                    break;
            }
        }

        /// <summary>
        /// Zoom in a field view by a distance
        /// </summary>
        /// <param name="distance">distance to apply</param>
        /// <param name="done">callback called when the zoom completed</param>
        public void Zoom(float distance, Action done)
        {
            if (done != null) Done += done;
            // Negated so zooming in narrows the view; a new call restarts from the current field
            // of view.
            if (state == ZoomState.Idle)
                unzoomedFov = camera.FOV.Raw;
            this.distance = -distance;
            this.startingFov = camera.FOV.Raw;
            this.finalFov = this.startingFov + this.distance;
            state = ZoomState.ZoomIn;
            transitionProgress = 0;
        }

        /// <summary>
        /// Reverse a Zoom operation
        /// </summary>
        /// <param name="done">callback called when this operation completes</param>
        public void UnZoom(Action done)
        {
            // From Idle or an unzoom state the state is left as is, but the callback is still
            // added.
            if (state == ZoomState.ZoomIn)
            {
                state = ZoomState.UnZoomFromZoomIn;
            }
            else if (state == ZoomState.ZoomOut)
            {
                state = ZoomState.UnZoomFromZoomOut;
            }
            if (done != null) Done += done;
        }

        /// <summary>
        /// Zoom out a field view by a distance
        /// </summary>
        /// <param name="distance">distance to apply</param>
        /// <param name="done">callback called when the zoom completed</param>
        public void ZoomOut(float distance, Action done)
        {
            if (done != null) Done += done;
            if (state == ZoomState.Idle)
                unzoomedFov = camera.FOV.Raw;
            this.distance = distance;
            this.startingFov = camera.FOV.Raw;
            this.finalFov = this.startingFov + this.distance;
            state = ZoomState.ZoomOut;
            transitionProgress = 0;
        }

        /// <summary>
        /// Forces an animation that is playing to end
        /// </summary>
        public void ForceDone()
        {
            // The next Update then writes the end value and completes; in Idle this does nothing.
            if (state != ZoomState.Idle)
            {
                transitionProgress = 1.0f;
            }
        }
    }
}
