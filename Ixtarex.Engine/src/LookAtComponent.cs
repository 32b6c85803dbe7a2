/*
 * On each runtime and editor update, turns the object to face a target object, when one has been
 * set.
 */
using Ixtarex.Sequences;

namespace Ixtarex.Engine
{
    [Scriptable]
    [Component(ComponentPath = "Animation/Look At", Invisible = false)]
    [KeepInHeadlessMode(false)]
    public partial class LookAtComponent : Component
    {
        public GameObject TargetGameObject
        {
            set
            {
                _targetGameObject = value;
            }
        }

        private GameObject _targetGameObject;

        #region Events
        
        public override void OnUpdate()
        {
            UpdateLookAt();
        }

        public override void OnEditorUpdate()
        {
            UpdateLookAt();
        }

        #endregion

        /// <summary>
        /// Turns the object toward its target; nothing happens without a target.
        /// </summary>
        private void UpdateLookAt()
        {
            if (_targetGameObject == null)
                return;
            // Rotation is rebuilt from the world-space offset on each update, overwriting any
            // other rotation. For example, self at (0,0,0) and target at (0,0,5) give direction
            // (0,0,5).
            GameObject.WorldRotation = Quaternion.LookAt(_targetGameObject.WorldPosition - GameObject.WorldPosition);
        }
    }
}
