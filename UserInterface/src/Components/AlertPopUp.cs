using Ixtarex.Engine.UI.Controls;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;

namespace UserInterface.Components
{
    /// <summary>
    /// An alert over a menu, shown through the root's generic alert.
    /// </summary>
    public class AlertPopUp
    {
        /// <summary>
        /// The menu the alert is shown over.
        /// </summary>
        public Menu Parent { get; private set; }

        public AlertPopUp(Menu parent)
        {
            Parent = parent;
        }

        /// <summary>
        /// Tells about a resource: a currency by its name and icon (throws for a currency the
        /// profile bridge doesn't know), another resource by its id.
        /// </summary>
        public void ShowInfo(Resource.ResourceType type, string id)
        {
            PopUpArgs args = new PopUpArgs { TitleStrID = id };
            if (type == Resource.ResourceType.CURRENCY_SOFT)
            {
                args.TitleStrID = CurrencyData.CurrencyLocIds[id];
                args.IconPath = CurrencyData.CurrencyPaths[id];
            }
            RootManager.Instance.GlobalEventDispatcher.DispatchOnGenericAlertShow(args);
        }
    }
}
