using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using System.Collections.Generic;
using UserInterface.Components;

namespace UserInterface.Controls.Throbber
{
    /// <summary>
    /// Logo throbber paired with a sprite that reflects the client's connected state.
    /// </summary>
    public class ConnectivityThrobber : ControlBase, IFastAccess
    {
        private GameClientComponent.ClientConnectedState _state;

        public LogoThrobber mc_throbber;

        public Sprite mc_state;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Same input as SetState. Both take a GameClientComponent.ClientConnectedState.
        /// </summary>
        public GameClientComponent.ClientConnectedState State { set { } }

        public ConnectivityThrobber()
        {
        }
        /// <summary>
        /// Show and start throbber
        /// </summary>
        public override void Show()
        {
        }

        /// <summary>
        /// Hide and stop throbber
        /// </summary>
        public override void Hide()
        {
        }

        /// <summary>
        /// Takes the state in the form that GameClientComponent exposes it.
        /// </summary>
        public void SetState(GameClientComponent.ClientConnectedState state)
        {
        }

        /// <summary>
        /// Fast access token setter
        /// </summary>
        /// <param name="token">Property token</param>
        /// <param name="level">Fast access level</param>
        /// <param name="value">Property value</param>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
