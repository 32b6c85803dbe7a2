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

        /// <summary>
        /// The editor calls the same routine, so the look-at follows its target while editing as
        /// well.
        /// </summary>
        public override void OnEditorUpdate()
        {
            UpdateLookAt();
        }

        #endregion
    }
}
