using System.Collections.ObjectModel;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;

namespace UserInterface.Menus.Setting
{
    /// <summary>
    /// Designer code for SelectionMenu: the arrows of its timeline, each a touch area and its normal
    /// state; and the options it offers, which its owner may add after making it.
    /// </summary>
    public partial class SelectionMenu
    {
        private SelectionMenuArrow btn_left;
        private SelectionMenuArrow btn_right;

        public class SelectionMenuArrow : Sprite
        {
            private Sprite mc_touchArea;
            private Sprite mc_normal;
        }

        /// <summary>
        /// A menu of the timeline, whose options its owner adds.
        /// </summary>
        public SelectionMenu() : this(new string[0])
        {
        }

        /// <summary>
        /// The options offered, in order; while the range is the whole of them, it follows what is
        /// added or taken off.
        /// </summary>
        public Collection<string> Options
        {
            get { return new OptionList(this); }
        }

        private class OptionList : Collection<string>
        {
            private readonly SelectionMenu menu;

            public OptionList(SelectionMenu menu) : base(menu.Contents)
            {
                this.menu = menu;
            }

            protected override void InsertItem(int index, string item)
            {
                bool whole = menu.maxContent == Count - 1;
                base.InsertItem(index, item);
                if (whole)
                    menu.maxContent = Count - 1;
            }

            protected override void RemoveItem(int index)
            {
                bool whole = menu.maxContent == Count - 1;
                base.RemoveItem(index);
                if (whole)
                    menu.maxContent = Count - 1;
            }
        }

        /// <summary>
        /// Wakes the menu before its options are added: the children of its timeline are made, and
        /// its title and option fields found as Init finds them.
        /// </summary>
        public new void InvokeAwake()
        {
            base.InvokeAwake();
            tf_menuTitle = new TextBase();
            tf_menuTitle.label = GetChildByName("tf_menuTitle").AsTextField();
            tf_currentOption = new TextBase();
            tf_currentOption.label = GetChildByName("tf_currentOption").AsTextField();
        }

        /// <summary>
        /// The option shown grows from its center (else from its left).
        /// </summary>
        public void SetIsCentered(bool isCentered)
        {
            tf_currentOption.AutoSize = isCentered ? TextFieldAutoSize.Center : TextFieldAutoSize.Left;
        }
    }
}
