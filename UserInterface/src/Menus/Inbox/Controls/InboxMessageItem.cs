/*
 * Draws one row of the inbox list from a MessageVO. Setting ItemVO redraws the row. The message
 * status picks the news icon and the selection frame, unclaimed rewards override the background,
 * and the time left until the message expires, measured against server time, sets the expiry text
 * and can turn the background red. The row's title, subtitle, date and a portrait chosen from the
 * rewards follow. IsSelected shows or hides the selection bitmap; it reads the status, so ItemVO
 * must be set first.
 */
using System;
using UserInterface.Bridges.Inbox;
using UserInterface.Bridges.Inbox.VO;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Controls.CommonMisc;
using Ixtarex.Aspects;
using Game;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Geom;
namespace UserInterface.Menus.Inbox.Controls
{
    class InboxMessageItem : Sprite
    {
        //------------------------------------------------------------------------------
        #region Members
        //------------------------------------------------------------------------------

        private MessageVO _itemVO = null;

        private BitmapBase mc_background = null;
        private BitmapBase mc_selected = null;
        private Sprite mc_portraitHolder = null;
        private BitmapBase mc_portrait = null;
        private Sprite mc_frame = null;
        private TextBase tf_expire = null;
        private TextBase tf_title = null;
        private TextBase tf_subTitle = null;
        private TextBase tf_date = null;
        private NewsIcon newsIcon = null;

        #endregion
        //------------------------------------------------------------------------------
        #region Properties
        public MessageVO ItemVO
        {
            get { return _itemVO; }
            set
            {
                // RefreshDisplay reads _itemVO.Status immediately, so the value assigned is
                // expected to be a message.
                _itemVO = value;
                RefreshDisplay();

            }
        }

        /// <summary>
        /// Write-only. It sets the selection bitmap's frame from the current message's status and
        /// shows it only when the value is true.
        /// </summary>
        public bool IsSelected
        {
            set
            {
                var mc_selected2 = this.GetAS3Member<BitmapBase>("mc_selected");
                // Read and Empty share the "read" frame; any other status uses "unread".
                switch (_itemVO.Status)
                {
                    case MessageStatus.Read:
                    case MessageStatus.Empty:
                        {
                            mc_selected2.GotoAndStop("read");
                        } break;
                    default:
                        {
                            mc_selected2.GotoAndStop("unread");
                        } break;
                }

                if (value)
                {
                    mc_selected2.Visible = true;
                }
                else
                {
                    mc_selected2.Visible = false;
                }

            }
        }

        #endregion
        //------------------------------------------------------------------------------
        #region Cosntructors
        //------------------------------------------------------------------------------
        public InboxMessageItem()
        {
        }
        #endregion
        //------------------------------------------------------------------------------

        #region Display
        //------------------------------------------------------------------------------

        public Rectangle BoundsRect { get; private set; }


        /// <summary>
        /// Children are looked up by name on each call; the fields declared above are not used for
        /// them here.
        /// </summary>
        public void RefreshDisplay()
        {

            #region GazelleMember_Init


            var tf_expire = this.GetAS3Member<TextBase>("tf_expire");
            var tf_title = this.GetAS3Member<TextBase>("tf_title");
            var tf_subTitle = this.GetAS3Member<TextBase>("tf_subTitle");
            var tf_date = this.GetAS3Member<TextBase>("tf_date");
        

                var mc_background = this.GetAS3Member<BitmapBase>("mc_background");
                var mc_selected2 = this.GetAS3Member<BitmapBase>("mc_selected");
                var mc_portraitHolder = this.GetAS3Member<Sprite>("mc_portraitHolder");
                var _portrait = this.GetAS3Member<BitmapBase>("mc_portrait");
                var _newsIcon = this.GetAS3Member<NewsIcon>("mc_newsIcon");
                var mFrame = this.GetAS3Member<BitmapBase>("mc_frame");

            #endregion            

            // Only Read counts as opened for the icon. In both branches, unclaimed rewards replace
            // the background and the selection frame with the reward variants.
            switch (_itemVO.Status)
            {
                case MessageStatus.Read:
                {   
                    _newsIcon.IsOpened = true;
                    mc_selected2.GotoAndStop("read");
                    if (_itemVO.HasUnclaimedRewards)
                    {
                        mc_background.GotoAndStop("orange_REWARD");
                        mc_selected2.GotoAndStop("reward");
                    }
                    else
                    {
                        mc_background.GotoAndStop("orange_NORMAL_Read");
                    }
                    break;
                }           
                default:
                {
                    _newsIcon.IsOpened = false;
                    mc_selected2.GotoAndStop("unread");
                    if (_itemVO.HasUnclaimedRewards)
                    {
                        mc_background.GotoAndStop("orange_REWARD");
                        mc_selected2.GotoAndStop("reward");
                    }
                    else
                    {
                        mc_background.GotoAndStop("orange_NORMAL");
                    }
                    break;
                }
            }

            #region Expiry Management

            // Server time is used rather than the device clock, so the remaining time matches the
            // server's view of expiry.
            var timeNow = Ixtarex.Engine.GameApplication.Instance.ServerTime;
            TimeSpan timeStatsPass = _itemVO.ExpirationOfMessage - timeNow;
            // Whole days and the hours part combine into a count that truncates toward zero. 1 day
            // 5 h 40 min gives 29, and a span of -2 h 30 min gives -2.
            var hours = timeStatsPass.Days * 24 + timeStatsPass.Hours;
     
            // This applies at 24 hours or fewer, or once IsExpired. For an expired message the
            // IsExpired block below then replaces the text, so only the red background remains.
            if (hours <= 24 || _itemVO.IsExpired)
            {
                // At exactly 24 h 59 min left, hours is 24, so this branch shows "24 HOURS LEFT".
                tf_expire.Text = hours + " HOURS LEFT";
                mc_background.GotoAndStop("Red");
            }

            if (_itemVO.IsExpired)
            {
                // The span is negative here, so it is negated. When no whole hour has passed, the
                // minutes part of the same span is shown, which is always below one hour in size.
                if (hours < 0)
                {
                    tf_expire.Text = "EXPIRED " + (-hours) + " hours ago";
                }
                else
                {
                    // A span of -40 minutes gives hours 0 and Minutes -40, so the text reads
                    // "EXPIRED 40 minutes ago".
                    tf_expire.Text = "EXPIRED " + (-timeStatsPass.Minutes) + " minutes ago";
                }
            }

            if (!_itemVO.IsExpired && hours > 24)
            {
                // One is added to the truncated hour count, so 29 h 40 min left shows 30 hours.
                tf_expire.Text = "REMANING " + (hours + 1) + " hours";
                // Only this branch sets the text colour.
                tf_expire.TextColor = Colors.White;
            }
            

            #endregion

            tf_title.Text = _itemVO.Title;
            // The subtitle is upper-cased, and the creation date is formatted through the
            // ToHoursMinuteDayMonthYear extension.
            tf_subTitle.Text = _itemVO.SubTitle.ToUpper();
            tf_date.Text = _itemVO.CreatedDate.ToHoursMinuteDayMonthYear();


            #region Hot Objects Registration

           
            // The default portrait and a zero Scale9Grid are set before the reward loop, so a
            // message without matching rewards shows the default.
            _portrait.Img = "DialogScreen_tiles_textures_portraits_bluebox_portrit";
            mFrame.Scale9Grid = new Rectangle(0, 0, 0, 0);
            if (_itemVO != null && !_itemVO.Rewards.IsNullOrEmpty())
            {
                // Each matching reward overwrites the portrait, so the last one wins. Within one
                // reward, a champion is checked before a skin, and a skin before special offers.
                foreach (var reward in _itemVO.Rewards)
                {
                    if (reward.ChampionVO != null)
                    {
                        // The champion's portrait is the icon of the hero definition found by its
                        // HeroID.
                        var hero = GameDatabase.Instance.GetHeroDefinition(reward.ChampionVO.HeroID);
                        _portrait.Img = hero.IconPath;
                    }
                    else if (reward.Skin != null)
                    {
                         // For skins, the frame jumps to the skin's frame, the portrait name is
                         // built from its Sku, and a non-zero Scale9Grid is applied.
                         mFrame.GotoAndStop(reward.Skin.Frame);
                        _portrait.Img = "Common_menu_tiles_textures_skins_"+ reward.Skin.Sku + "_portrait";
                        mFrame.Scale9Grid = new Rectangle(-2, 5, 75, 15);
                    }
                    else if (reward.SpecialOffers != null)
                    {
                        _portrait.Img = "Popup_Gereric_03";
                        mFrame.Scale9Grid = new Rectangle(0, 0, 0, 0);
                    
                    }
                }
            }


            #endregion


        }
        #endregion
    }
}
