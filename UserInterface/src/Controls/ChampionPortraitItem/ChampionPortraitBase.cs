/*
 * Base for champion portraits. It holds the champion's data object and checks it on each
 * assignment and each time the sprite joins the stage. It can also open the champion's preview
 * popup on tap or hold. RefreshData only validates here: a null champion, or an empty HeroID or
 * Portrait, puts a message in a text field created on first need. Subclasses override Init and
 * RefreshData to draw their own parts and call these base versions. Opening details refreshes the
 * inventory first, then finds the hero in the profile and pushes the preview.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.OnlinePlatform;
using UserInterface.Bridges.DataProvider;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Utilities;


namespace UserInterface.Controls.ChampionPortraitItem
{
    public class ChampionPortraitBase : Sprite
    {
        /// <summary>
        /// Write-only. Each assignment runs the virtual RefreshData at once, whether or not the
        /// sprite is on the stage.
        /// </summary>
        public ChampionVO ChampionVO
        {
            set
            {
                _championVO = value;
                RefreshData();
            }
        }

        /// <summary>
        /// True subscribes the tap handler and false unsubscribes it. Tap and hold both lead to
        /// ShowChampionDetails.
        /// </summary>
        public bool UseTouchTap
        {
            set
            {
                __useTouchTap = value;
                if (value == true)
                    TouchTap += TouchTapHandler;
                else
                    TouchTap -= TouchTapHandler;
            }
        }

        /// <summary>
        /// Same as UseTouchTap, for the hold gesture.
        /// </summary>
        public bool UseTouchHold
        {
            set
            {
                __useTouchHold = value;
                if (value == true)
                    TouchHold += TouchHolderHandler;
                else
                    TouchHold -= TouchHolderHandler;
            }
        }

        private const string _path = "./_loaded/";
        protected float PortraitScale;
        protected bool AsyncPortraitLoading;
        protected ChampionVO _championVO;
        bool __useTouchHold;
        bool __useTouchTap;

        protected Sprite mc_content;
        TextBase tf_debug;

        public ChampionPortraitBase()
        {
            // Init runs on every addition to the stage, so a portrait that is removed and added
            // again refreshes again.
            AddedToStage += delegate { Init(); };

            mc_content = new Sprite();

            AddChild(mc_content);
        }

        public virtual void Init()
        {
            // Called directly while off the stage, Init does nothing; the refresh comes when
            // AddedToStage calls it.
            if (Stage != null)
                RefreshData();
        }

        void TouchTapHandler(object sender, TouchEventArgs touchEvent)
        {
            ShowChampionDetails();
        }

        void TouchHolderHandler(object sender, TouchEventArgs touchEvent)
        {
            ShowChampionDetails();
        }

        void ShowChampionDetails()
        {
            Ixtarex.Engine.VoxManager.PlaySound("SOUND_THAN_CHAMPION_SELECTED");
            // The hero lookup and the popup run inside the callback passed to RefreshInventory,
            // not straight after this call.
            UserInterface.Bridges.PlayerProfile.PlayerProfileBridge.Instance.RefreshInventory(false,
                () =>
                {
                    // Matched on HeroID. If no profile hero matches, no selection is made and no
                    // popup opens.
                    var champ = RootManager.Instance.Profile.Heroes.Find(hero => hero.HeroID == _championVO.HeroID);
                    if (champ != null)
                    {
                        // The preview shows the stats and skills of the selected hero.
                        UserInterface.Bridges.PlayerProfile.InventoryBridge.Instance.SelectedChampionID = champ.UniqueID;
                        // The preview type is resolved by its name at run time and receives this
                        // portrait's champion data object.
                        RootManager.Instance.PopUpStack.Push(Type.GetType("UserInterface.Menus.Inventory.ChampionPreview"), _championVO);
                    }
                }
            );
        }

        protected virtual void RefreshData()
        {
            // Null data shows the empty message before any field of the champion is read.
            if (_championVO == null)
            {
                RefreshEmptyDisplay();
                return;
            }

            var heroData = _championVO.HeroID;

            if (string.IsNullOrEmpty(heroData))
            {
                RefreshWrongPathDisplay();
                return;
            }

            var heroVO = _championVO;

            if (heroVO == null || string.IsNullOrEmpty(heroVO.Portrait))
            {
                RefreshWrongPathDisplay();
                return;
            }
        }

        protected virtual void RefreshWrongPathDisplay()
        {
            // One text field serves both messages: it is created once and reused, and whichever
            // method ran last sets its text.
            if (tf_debug == null)
            {
                tf_debug = new TextBase("DEFAULT");
                tf_debug.Align = TextFormatAlign.CENTER;
                tf_debug.Multiline = true;

                AddChild(tf_debug);
            }

            tf_debug.Text = "champ.portrait_path wrong path";
        }

        protected virtual void RefreshEmptyDisplay()
        {
            if (tf_debug == null)
            {
                tf_debug = new TextBase("DEFAULT");
                tf_debug.Align = TextFormatAlign.CENTER;
                tf_debug.Multiline = true;

                AddChild(tf_debug);
            }

            tf_debug.Text = "champ is null";
        }
    }
}
