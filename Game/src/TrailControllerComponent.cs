using Ixtarex.Engine;

namespace Game.Trail
{
    /// <summary>
    /// The trail a character shows when a command is given to it through the touch controls (the
    /// AI controller plays it on a skill request). The trail's object is set in the template and
    /// is shown when the trail plays.
    /// </summary>
    [Component("Gameplay/Trail Controller")]
    class TrailControllerComponent : Component
    {
        /// <summary>
        /// The trail's object, or null for none.
        /// </summary>
        public GameObject TrailObject { get; set; }

        /// <summary>
        /// Shows the trail.
        /// </summary>
        public void Play()
        {
            if (TrailObject != null)
                TrailObject.Enabled = true;
        }
    }
}
