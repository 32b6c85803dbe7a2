/*
 * Shows one customer-care message in a list row: SetData looks up the row's tf_message and
 * tf_dateTime children and fills them from the value object.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using UserInterface.Components;
using UserInterface.Managers;

namespace UserInterface.Menus.Setting
{
    public class CustomerCareMessageItem : Sprite
    {
        private CustomerCareMessageVO messageVO;

        //Compoment
        private TextBase tf_message;
        private TextBase tf_dateTime;

        public CustomerCareMessageVO MessageVO
        {
            set { messageVO = value; }
        }

        public CustomerCareMessageItem()
        {
        }

        public void SetData(CustomerCareMessageVO vo, RootManager root)
        {
            // A null value object leaves the row's fields unbound and empty.
            if (vo == null)
                return;

            tf_message = new TextBase();
            tf_message.label = GetChildByName("tf_message") as Textfield;
            // A null MessageContent is shown as an empty string.
            tf_message.Text = vo.MessageContent != null ? vo.MessageContent : String.Empty;

            tf_dateTime = new TextBase();
            tf_dateTime.label = GetChildByName("tf_dateTime") as Textfield;
            // The time is shown in the form its ToString() gives.
            tf_dateTime.Text = vo.Time.ToString() != null ? vo.Time.ToString() : String.Empty;
        }
    }
}
