/*
 * Turns the owning object each frame to face a target object or a fixed lookAtPosition, optionally
 * smoothed and optionally held back outside an angle or a camera distance. OnStart resolves the
 * target and makes sure a default-rotation reference exists. OnUpdate builds a look-at rotation
 * and passes it by ref to CheckAngle, which may swap it for the previous rotation or a step toward
 * the default reference. OnUpdate then applies the result directly or through a slerp.
 */
using Ixtarex.Util;
using Ixtarex.Engine;
using Ixtarex.Sequences;

using System.ComponentModel;

namespace Game
{
    class LookAtAdvancedComponent : Ixtarex.Engine.Component
    {
        #region Debug
        [Category("001.Display")] public bool showGizmo { get; set; }
        [Category("001.Display"), EnabledIf("showGizmo")] public float angleRangeLength { get; set; }
        #endregion

        #region Target
        [Category("002.Target"), Scriptable] public GameObject target { get; set; }
        [Category("002.Target"), Scriptable] public bool useMainCharacter { get; set; }
        [Category("002.Target"), Scriptable, Description("If no target is provided, the object will look at the provided lookAtPosition.")]
        public Vector3 lookAtPosition { get; set; }
        #endregion

        #region Smooth
        [Category("003.Smooth"), Scriptable] public bool smoothLook { get; set; }
        /// <summary>
        /// Used as a per-second slerp factor times RealDeltaTime. For example, 5 at 0.02 s moves a
        /// tenth of the way per frame. The reset paths in CheckAngle use it even when smoothLook is
        /// off.
        /// </summary>
        [Category("003.Smooth"), Scriptable, EnabledIf("smoothLook"), Range("minLerp", "maxLerp")] public float lerpSpeed { get; set; }
        private float minLerp { get; set; }
        private float maxLerp { get; set; }
        #endregion

        #region Rotation axis
        [Category("004.Axis"), Scriptable] public bool rotateOnlyAroundAxis { get; set; }
        /// <summary>
        /// The normal of the plane used by ProjectOnPlane. A zero vector leaves vectors
        /// unprojected.
        /// </summary>
        [Category("004.Axis"), Scriptable, EnabledIf("rotateOnlyAroundAxis")] public Vector3 rotationAxis { get; set; }
        #endregion

        #region Range
        [Category("005.Range"), Scriptable] public bool onlyInRange { get; set; }
        /// <summary>
        /// rangeStart and rangeEnd are inclusive bounds on the camera-to-object distance.
        /// </summary>
        [Category("005.Range"), Scriptable, EnabledIf("onlyInRange")] public float rangeStart { get; set; }
        [Category("005.Range"), Scriptable, EnabledIf("onlyInRange")] public float rangeEnd { get; set; }
        [Category("005.Range"), Scriptable, EnabledIf("onlyInRange")] public bool resetWhenNotInRange { get; set; }
        #endregion

        #region Angle
        [Category("006.Angle"), Scriptable] public bool onlyInsideAngle { get; set; }
        /// <summary>
        /// Measured in degrees against the result of FastAngle.
        /// </summary>
        [Category("006.Angle"), Scriptable, EnabledIf("onlyInsideAngle"), Range("minAngle", "maxAngle")] public float angle { get; set; }
        private float minAngle { get; set; }
        private float maxAngle { get; set; }
        [Category("006.Angle"), Scriptable, EnabledIf("onlyInsideAngle")] public bool resetWhenNotInAngle { get; set; }
        #endregion

        #region Default state
        /// <summary>
        /// Filled in by OnStart when empty. CheckAngle reads its WorldRotation, so OnStart must run
        /// before the first update.
        /// </summary>
        [Category("007.Default"), Scriptable, Description("If empty, the default rotation is the one at the start of the game.")] public GameObject defaultRotationReference { get; set; }
        #endregion

        private TopDownCameraComponent camera;

        /// <summary>
        /// The angle check runs first. The range check then starts again from previousRotation, so
        /// being out of range overrides whatever the angle check chose.
        /// </summary>
        public void CheckAngle(Quaternion previousRotation, ref Quaternion newRotation)
        {
            Vector3 targetPosition = target != null ? target.WorldPosition : lookAtPosition;

            if (onlyInsideAngle)
            {
                // Both vectors are flattened onto the plane normal to rotationAxis, so only the
                // turn around that axis is measured. Perpendicular results give a dot of 0, which
                // is 90°.
                Vector3 forward = ProjectOnPlane(newRotation * Vector3.Front, rotationAxis).Normalized;
                Vector3 toTarget = ProjectOnPlane(targetPosition - GameObject.WorldPosition, rotationAxis).Normalized;
                float ang = FastAngle(forward, toTarget);

                if (ang > angle)
                {
                    if (resetWhenNotInAngle)
                    {
                        newRotation = Quaternion.Slerp(previousRotation, defaultRotationReference.WorldRotation, lerpSpeed * World.RealDeltaTime);
                    }
                    else
                    {
                        // Freezes the object at its current rotation while the target is outside
                        // the angle.
                        newRotation = previousRotation;
                    }
                }
            }

            // The range limit applies only when the level has a TopDownCameraComponent. The
            // distance is then measured from that camera to this object, not from the target.
            if (onlyInRange && (camera = World.Root.GetComponent<TopDownCameraComponent>(true)) != null)
            {
                // Out of range means the distance is below rangeStart or above rangeEnd.
                if (!DistanceInWorldBetween(rangeStart, rangeEnd, camera.Camera.GameObject.WorldPosition, GameObject.WorldPosition))
                {
                    if (resetWhenNotInRange)
                    {
                        newRotation = Quaternion.Slerp(previousRotation, defaultRotationReference.WorldRotation, lerpSpeed * World.RealDeltaTime);
                    }
                    else
                    {
                        newRotation = previousRotation;
                    }
                }
            }
        }

        #region Base class functions
        public override void OnStart()
        {
            // Replaces any assigned target, and sets it to null when no manager or followed
            // character is found. OnUpdate then falls back to lookAtPosition.
            if (useMainCharacter) target = World.Root.GetComponent<MainCharacterManagerComponent>(true)?.CharacterFollowed?.GameObject;

            if (defaultRotationReference == null)
                defaultRotationReference = new GameObject(GameObject.Name + "_DefaultRotation") { Parent = GameObject.Parent, WorldRotation = GameObject.WorldRotation };
        }

        public override void OnUpdate()
        {
            // Read before any change, because it is both the slerp start and the fallback
            // rotation.
            var previousRotation = GameObject.WorldRotation;
            Quaternion rotation;

            if (target != null)
            {
                Vector3 targetPos = target.WorldPosition;
                if (rotateOnlyAroundAxis)
                    targetPos = ProjectOnPlane(targetPos, rotationAxis);

                rotation = Quaternion.LookAt(targetPos - GameObject.WorldPosition);
            }
            else
            {
                // This path has no axis projection, so rotateOnlyAroundAxis has no effect without
                // a target.
                rotation = Quaternion.LookAt(lookAtPosition - GameObject.WorldPosition);
            }

            CheckAngle(previousRotation, ref rotation);

            if (smoothLook)
            {
                GameObject.WorldRotation = Quaternion.Slerp(previousRotation, rotation, lerpSpeed * World.RealDeltaTime);
            }
            else
            {
                GameObject.WorldRotation = rotation;
            }
        }

        public override void OnEditorUpdate()
        {

        }

        /// <summary>
        /// The vector without its part along the plane's normal.
        /// </summary>
        static Vector3 ProjectOnPlane(Vector3 vector, Vector3 normal)
        {
            // A zero-length normal returns the vector unchanged instead of dividing by zero.
            float lengthSq = normal.LengthSq;
            return lengthSq == 0f ? vector : vector - normal * (Vector3.Dot(vector, normal) / lengthSq);
        }

        /// <summary>
        /// The angle in degrees between two unit vectors.
        /// </summary>
        static float FastAngle(Vector3 from, Vector3 to)
        {
            // The clamp keeps rounding just past ±1 from making Acos return NaN.
            return (float)(System.Math.Acos(System.Math.Clamp(Vector3.Dot(from, to), -1f, 1f)) * 180.0 / System.Math.PI);
        }

        /// <summary>
        /// True when the two points are between start and end apart.
        /// </summary>
        static bool DistanceInWorldBetween(float start, float end, Vector3 a, Vector3 b)
        {
            float distance = Vector3.Distance(a, b);
            return distance >= start && distance <= end;
        }

        #endregion
    }
}
