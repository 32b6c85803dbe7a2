using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
    /// <summary>
    /// The capture-the-point rule of a level: the area whose point is being captured now. An
    /// AreaComponent opening its area hands its id here (AreaComponent.OpenArea).
    /// </summary>
    [Scriptable]
    class CaptureThePoint : Component
    {
        /// <summary>
        /// The level's running rule, or null when the level has none.
        /// </summary>
        public static CaptureThePoint Instance { get; private set; }

        /// <summary>
        /// The id of the area opened last; -1 before any.
        /// </summary>
        public int CurrentAreaID { get; private set; } = -1;

        protected override void OnCreate()
        {
            base.OnCreate();
            Instance = this;
        }

        protected override void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
            base.OnDestroy();
        }

        /// <summary>
        /// The area of that id is now the one to capture.
        /// </summary>
        public void OpenNewArea(int areaID)
        {
            CurrentAreaID = areaID;
        }
    }
}
