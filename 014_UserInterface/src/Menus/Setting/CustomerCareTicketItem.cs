using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using System;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Managers;

namespace UserInterface.Menus.Setting
{
    /// <summary>
    /// Row for one customer care ticket, with a red dot through IHasRedDot.
    /// </summary>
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

        /// <summary>
        /// AssetRedDot must be assigned before this is set, since it writes to mc_newsIcon
        /// directly.
        /// </summary>
        public bool ShowRedDot
        {
            set { mc_newsIcon.visible = value; }
        }

        public CustomerCareTicketItem()
        {
        }

        /// <summary>
        /// A null vo leaves the row unchanged. Null fields are shown as empty text, and the status
        /// label shows latestResponse.
        /// </summary>
        public void SetData(CustomerCareIssueVO vo, RootManager root)
        {
            if (vo == null)
                return;

            TextBase tf_icon = new TextBase();
            tf_icon.label = GetChildByName("tf_iconStatus") as TextField;
            tf_icon.Text = vo.latestResponse != null ? vo.latestResponse : String.Empty;

            tf_title = new TextBase();
            tf_title.label = GetChildByName("tf_title") as TextField;
            tf_title.Text = vo.title != null ? vo.title : String.Empty;

            tf_message = new TextBase();
            tf_message.label = GetChildByName("tf_message") as TextField;
            tf_message.Text = vo.previewMessage != null ? vo.previewMessage : String.Empty;

            tf_dateTime = new TextBase();
            tf_dateTime.label = GetChildByName("tf_dateTime") as TextField;
            tf_dateTime.Text = vo.ticketCreated != null ? vo.ticketCreated : String.Empty;
        }
    }
}
