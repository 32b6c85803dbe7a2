using Ixtarex.Engine.UI.Controls;
using UserInterface.Components;

namespace UserInterface.Menus.Debug.Cheat
{
    /// <summary>
    /// Base of the debug gear tabs (add, edit): the filter list and the shared gear list.
    /// </summary>
    public abstract class AbstractGearTab : ContainerBase
    {
        protected abstract void FilterItemSelectHandler(object sender, ListViewItemEventArgs e);

        public abstract void RefreshData();
    }
}
