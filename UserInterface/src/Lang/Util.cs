using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;

namespace Lang
{
    /// <summary>
    /// Sets up a screen's components before use: a component's timeline children are made, a list
    /// hears its items' data, selection and deselection and takes its selection mode.
    /// </summary>
    public static class Util
    {
        public static void SetupComponent<T>(T component) where T : DisplayObject
        {
            component.InvokeAwake();
        }

        /// <summary>
        /// The handlers given are added (a null one stays out); selection is the most items the
        /// list lets be selected at once.
        /// </summary>
        public static void SetupComponent(ListView list, ItemDataDelegate data = null, ItemCreatedDelegate created = null, ItemSelectDelegate select = null, ItemDeselectDelegate deselect = null, int selection = 1)
        {
            list.InvokeAwake();
            if (data != null)
                list.ItemData += data;
            if (created != null)
                list.ItemCreated += created;
            if (select != null)
                list.ItemSelect += select;
            if (deselect != null)
                list.ItemDeselect += deselect;
            list.MaxSelectableItems = selection;
        }
    }
}
