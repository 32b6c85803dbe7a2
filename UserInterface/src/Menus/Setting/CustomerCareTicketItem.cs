/*
 * Renders one support ticket row and its red-dot marker. SetData binds four named text fields to
 * the ticket's latest response, title, preview message and creation time, turning null strings
 * into empty text. The red dot is a NewsIcon handed in through AssetRedDot and toggled through
 * ShowRedDot.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Managers;

namespace UserInterface.Menus.Setting
{
    public class CustomerCareTicketItem : Sprite, IHasRedDot
    {
        private CustomerCareIssueVO ccIssueVO;
        // Compoment
        protected NewsIcon mc_newsIcon;
        private BitmapBase mc_icon;
        private TextBase tf_title;
        private TextBase tf_message;
        private TextBase tf_dateTime;

        public CustomerCareIssueVO IssueVO
        {
            set { ccIssueVO = value; }
        }
        public NewsIcon AssetRedDot
        {
            set { mc_newsIcon = value; }
        }

        public bool ShowRedDot
        {
            // AssetRedDot must be set before this setter is used, since it writes straight to
            // mc_newsIcon.
            set { mc_newsIcon.Visible = value; }
        }

        public CustomerCareTicketItem()
        {
        }

        public void SetData(CustomerCareIssueVO vo, RootManager root)
        {
            if (vo == null)
                return;

            // The status field is bound through a local TextBase and is not kept as a field.
            TextBase tf_icon = new TextBase();
            // GetChildByName with "as" gives a null label when the child is missing or is not a
            // Textfield.
            tf_icon.label = GetChildByName("tf_iconStatus") as Textfield;
            tf_icon.Text = vo.LatestResponse != null ? vo.LatestResponse : String.Empty;

            tf_title = new TextBase();
            tf_title.label = GetChildByName("tf_title") as Textfield;
            tf_title.Text = vo.Title != null ? vo.Title : String.Empty;

            tf_message = new TextBase();
            tf_message.label = GetChildByName("tf_message") as Textfield;
            tf_message.Text = vo.PreviewMessage != null ? vo.PreviewMessage : String.Empty;

            tf_dateTime = new TextBase();
            tf_dateTime.label = GetChildByName("tf_dateTime") as Textfield;
            tf_dateTime.Text = vo.TicketCreated != null ? vo.TicketCreated : String.Empty;
        }
    }
}
