using UserInterface.Managers;

namespace UserInterface.Bridges.Gameplay
{
    public partial class GameplayBridge
    {
        /// <summary>
        /// Whether the MOBA progression has the focus of the game-mode screens (a mode was chosen there).
        /// </summary>
        public bool IsProgressionFocusActive { get; private set; }

        public void SetProgressionFocusActive()
        {
            IsProgressionFocusActive = true;
        }
    }
}
