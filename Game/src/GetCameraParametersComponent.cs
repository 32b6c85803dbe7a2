/*
 * Holds camera settings as write-only properties under the component path
 * "Util/GetCameraParameters": world position and rotation, FOV mode, vertical and horizontal FOV,
 * near and far clip, and a spawn position.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game
{
    [Component("Util/GetCameraParameters", false)]
    internal class GetCameraParametersComponent : Component
    {
        CameraComponent Camera;
        TopDownCameraComponent TopDownCamera;

        CameraComponent.FOVModeType fovType;
        float verticalFOV;
        float snapDistance;
        GameObject spawnPosition;

        [EnabledIf("Disabled")]
        public Vector3 WorldPosition { set; private get; }
        [EnabledIf("Disabled")]
        public Quaternion WorldRotation { set; private get; }
        [EnabledIf("Disabled")]
        public CameraComponent.FOVModeType FOVType { set; private get; }
        [EnabledIf("Disabled")]
        public Angle VerticalFOV { set; private get; }
        [EnabledIf("Disabled")]
        public Angle HorizontalFOV { set; private get; }
        [EnabledIf("Disabled")]
        public float NearClip { set; private get; }
        [EnabledIf("Disabled")]
        public float FarClip { set; private get; }

        /// <summary>
        /// This is the only property here without the EnabledIf attribute, so its editor enabling
        /// is not tied to the "Disabled" condition like the others.
        /// </summary>
        public GameObject SpawnPosition { set; private get; }

        public override void OnEditorUpdate()
        {
        }

    }
}
