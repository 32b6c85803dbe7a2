using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.Menus.MOBA.Controls
{
    /// <summary>
    /// The lobby's filter tabs (the leagues of its rankings): the one selected is shown marked.
    /// </summary>
    public class MobaFilterTabsModule : Sprite
    {
        private TextBase tf_selectedFilter;

        public MobaFilterTabsModule()
        {
            InitSymbols();
        }

        public string SelectedFilter { get; private set; }

        /// <summary>
        /// The filter of that key is the selected one.
        /// </summary>
        public void SelectFilter(string key)
        {
            SelectedFilter = key;
            tf_selectedFilter.Text = key;
        }
    }
}
