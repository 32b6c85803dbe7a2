/*
 * Roadmap entry button that shows a map image, locked and completed overlays, and up to four
 * currency rewards for one roadmap action. RefreshData computes the unlock flag from campaign
 * progress and a world-event check, stores the action and root, then calls RefreshDisplay, which
 * reads only the stored state. The currencies module calls back into CurrenciesItemDataHandler to
 * fill each currency slot from the stored action. A touch on a forced starter-pack button reaches
 * the base handler only when a utility pack button is set.
 */
using Game;
using Ixtarex.Aspects;
using UserInterface.Components;
using UserInterface.Managers;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Utilities;
using UserInterface.Menus.ActionResult;

namespace UserInterface.Menus.ActivityJournal
{
    partial class RoadmapActionItem : ButtonBase, IFastAccess
    {
        public RoadmapActionItem() : base()
        {
            SetFastName("RoadmapActionWrapper");

            // The handler is attached here so that currency slots reported by the module are
            // filled from the current action.
            CurrenciesModule currenciesModule = new CurrenciesModule(GetFastContainer("actionCurrenciesItem"));
            currenciesModule.ItemData += CurrenciesItemDataHandler;
            AddModule(currenciesModule);
        }

        public void RefreshData(RoadmapAction roadmapAction, RootManager root)
        {
            // A null action is ignored, leaving the previous action, unlock flag and display
            // untouched.
            if (roadmapAction != null)
            {
                //Map unlocked if the player has completed all the missions before the begin of the unlocked phase
                m_isUnlocked = (roadmapAction.ReachableFromCampaignMissionIndex <= CampaignManager.sharedManager.GetNbCompletedMissions());
                // The compound &= always evaluates its right side, so the world-event check and
                // add runs even when the mission test has already locked the action; for example,
                // index 5 with 4 completed missions stays locked whatever the check returns.
                m_isUnlocked &= RoadmapManager.sharedManager.CheckAndAddRunningWorldEvent(roadmapAction.DynamicEventType, roadmapAction.DynamicEventId);

                m_roadmapAction = roadmapAction;
                m_root = root;
                RefreshDisplay();
            }
        }

        public void RefreshDisplay()
        {
            if (m_roadmapAction != null)
            {
                //Map
                if (m_roadmapAction.MapIcon != null)
                {
                    UpdateImage("map", RoadmapManager.sharedManager.GetMapActionTexturePath(m_roadmapAction.MapIcon));
                }

                //Locked
                Sprite foSpriteLockedFx = GetFastSpriteField("lockedFx");
                Sprite foSpriteLockedPopup = GetFastSpriteField("lockedPopup");
                Sprite foSpriteLockedPopup_newlook = GetFastSpriteField("lockedPopup_newlook");
                bool lockedFxVisible = !m_isUnlocked;
                bool lockedPopupVisible = false;
                if (lockedFxVisible)
                {
                    // The locked popup can appear only when the action is locked and the starter
                    // pack action allows display.
                    lockedPopupVisible = UserInterface.Actions.OpenScenes.OpenStarterPackAction.AllowToDisplay();
                }
                foSpriteLockedFx.Visible = lockedFxVisible;
                foSpriteLockedPopup.Visible = lockedPopupVisible;
                // The alternative popup is always hidden here.
                foSpriteLockedPopup_newlook.Visible = false;

                //Completion
                bool completed = ((m_roadmapAction.State == RoadmapAction.ACTION_STATE.COMPLETED) || (m_roadmapAction.State == RoadmapAction.ACTION_STATE.COMPLETED_BEFORE_MISSION_END));
                Sprite foSpriteCompletion = GetFastSpriteField("completedFx");
                foSpriteCompletion.Visible = completed;

                //Currencies
                Sprite foCurrenticesSprite = GetFastContainer("actionCurrenciesItem");
                // Completed actions hide their currency rewards.
                foCurrenticesSprite.Visible = !completed;

                // The error flag is reset on each refresh, so the button is always selectable and
                // shown in the over state here.
                m_bErrorOfferNotFound = false;
                Selectable = !m_bErrorOfferNotFound;
                // The currency container and its four slots are not selectable, which leaves the
                // item itself as the selectable target.
                foCurrenticesSprite.Selectable = false;
                GetFastContainer("currencyItem1").Selectable = false;
                GetFastContainer("currencyItem2").Selectable = false;
                GetFastContainer("currencyItem3").Selectable = false;
                GetFastContainer("currencyItem4").Selectable = false;

                State = m_bErrorOfferNotFound ? BUTTON_STATE.BUTTON_STATE_OFF : BUTTON_STATE.BUTTON_STATE_OVER;
            }
        }

        override protected void TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            int foButtonID = GetFastSpriteIntField("foButtonID");
            // For a forced starter pack the touch is dropped unless a utility pack button is set;
            // when one is set, a request to complete the next missions is broadcast before the
            // base handling.
            if (foButtonID == (int)GameConstants.StarterPackType.Forced)
            {
                if (m_utilityPackButton != null)
                {
                    UIFramework.GetSingleton().BroadcastEvent("CompleteNextMissionsRequest", null);
                    base.TouchEndHandler(sender, touchEvent);
                }
            }
            else
            {
                base.TouchEndHandler(sender, touchEvent);
            }

        }

        private void CurrenciesItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            if (m_roadmapAction != null)
            {
                MapActionCurrenciesItem mapActionCurrenciesItem = e.MovieClipOwner as MapActionCurrenciesItem;

                if (mapActionCurrenciesItem != null)
                {
                    int currencyItemIndex = e.ItemIndexInList;
                    // Slot indices 0 to 3 map to the action's four currency pairs; any other index
                    // keeps the slot's currency unchanged but still resets its selection.
                    switch (currencyItemIndex)
                    {
                        case 0:
                            mapActionCurrenciesItem.SetCurrency(m_roadmapAction.CurrencyType0, m_roadmapAction.CurrencyAmount0);
                            break;

                        case 1:
                            mapActionCurrenciesItem.SetCurrency(m_roadmapAction.CurrencyType1, m_roadmapAction.CurrencyAmount1);
                            break;

                        case 2:
                            mapActionCurrenciesItem.SetCurrency(m_roadmapAction.CurrencyType2, m_roadmapAction.CurrencyAmount2);
                            break;

                        case 3:
                            mapActionCurrenciesItem.SetCurrency(m_roadmapAction.CurrencyType3, m_roadmapAction.CurrencyAmount3);
                            break;
                    }

                    mapActionCurrenciesItem.SetSelected(false);
                    mapActionCurrenciesItem.SetDeselected(false);                    
                }
            }
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Forwards to the class's own SetFastValue so fast-access updates reach this item.
            SetFastValue(token, level, value);
        }
    }
}
