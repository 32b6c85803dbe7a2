/*
 * Detail pane for the selected inbox message. Assigning MessageVO redraws it at once: a message
 * fills the title and body text, and null shows the no-selection sprite and blanks both texts. The
 * display children are looked up by name on each refresh.
 */
using UserInterface.Bridges.Inbox;
using UserInterface.Bridges.Inbox.VO;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Aspects;
using Game;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Utilities;
using Ixtarex.OnlinePlatform;
namespace UserInterface.Menus.Inbox.Controls
{
    class InboxMessageBody : Sprite
    {
        //------------------------------------------------------------------------------
        #region Members
        //------------------------------------------------------------------------------

        private MessageVO _messageVO = null;

        private TextBase tf_title = null;
        private TextBase tf_bodyText = null;

        #endregion
        //------------------------------------------------------------------------------
        #region Properties
        
        public MessageVO MessageVO
        {
            get { return _messageVO; }
            set
            {
                // Each assignment redraws, including the null that Inbox sets when a row is
                // deselected.
                _messageVO = value;
                RefreshDisplay();
            }
        }

        #endregion
        //------------------------------------------------------------------------------
        #region Cosntructors
        //------------------------------------------------------------------------------
        public InboxMessageBody()
        {
           
        }
        #endregion
        //------------------------------------------------------------------------------

        public void RegisterListeners()
        {
        }

        public void UnregisterListeners()
        {

        }


        #region ListItemDataHandler
        /// <summary>
        /// Feeds a GameReward renderer its reward. The list's data items must be Reward objects for
        /// the cast to hold.
        /// </summary>
        private void RewardItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var view = (GameReward)e.DisplayItem;
            view.BundleReward = (Reward)e.Data;
        }
        #endregion


        //------------------------------------------------------------------------------
        #region Display
        //------------------------------------------------------------------------------
        public void RefreshDisplay()
        {
            // Children are found by name on every refresh rather than kept from construction.
            var mc_noselection = this.GetAS3Member<Sprite>("mc_noselection");
            var messageTitle = this.GetAS3Member<TextBase>("tf_title");
            var messageBody = this.GetAS3Member<TextBase>("tf_bodyText");
            

            // Null means nothing is selected: the placeholder is shown and both texts are emptied.
            if (_messageVO != null)
            {
                mc_noselection.Visible = false;
                messageTitle.Text = _messageVO.Title;
                messageBody.Text = _messageVO.Body;
            }
            else
            {
                mc_noselection.Visible = true;
                messageTitle.Text = "";
                messageBody.Text = ""; 
            }
            
           
        }

        #endregion
    }
}
