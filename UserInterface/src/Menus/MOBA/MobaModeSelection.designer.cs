using System.Collections.Generic;
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.Multiplayer.VO;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;

namespace UserInterface.Menus.MOBA
{
    public partial class MobaModeSelection
    {
        /// <summary>
        /// Seconds a tooltip of the screen stays on the notification banner.
        /// </summary>
        private const float TOOLTIP_SECONDS = 2f;

        /// <summary>
        /// The screen's content: the panel of the game modes.
        /// </summary>
        private ModeSelectionContent mc_contentHolder;

        private Dictionary<string, object> _pushParams;

        public MobaModeSelection()
        {
            RemovedFromStage += (sender, e) => _pushParams = null;
        }

        private SelectionPanel mc_selectionPanel
        {
            get { return mc_contentHolder.mc_selectionPanel; }
        }

        /// <summary>
        /// The params the screen was pushed with, by name (a pushed dictionary; none for another param),
        /// kept while the screen is on the stage.
        /// </summary>
        private Dictionary<string, object> pushParams
        {
            get { return _pushParams ??= Params as Dictionary<string, object> ?? new Dictionary<string, object>(); }
        }

        /// <summary>
        /// The generic alert with the message and the two buttons; the button the player taps answers.
        /// </summary>
        private void OpenGenericAlertPopup(string message, LabelButton confirm, LabelButton cancel)
        {
            RootManager.Instance.GlobalEventDispatcher.DispatchOnGenericAlertShow(new PopUpArgs
            {
                MessageStrID = message,
                ConfirmLabelID = confirm.Label,
                CancelLabelID = cancel.Label,
                ShowConfirmButton = true,
                ShowCancelButton = true,
                Callback = (sender, answer) => (answer.Action == PopUpAnswer.PopUpAction.Confirm ? confirm : cancel).Handler?.Invoke(sender, answer)
            });
        }

        /// <summary>
        /// The promotion the player sees once back on the home screen: the generic alert with its content.
        /// </summary>
        private void ShowLoginPromo(string content)
        {
            RootManager.Instance.GlobalEventDispatcher.DispatchOnGenericAlertShow(new PopUpArgs { MessageStrID = content, ShowConfirmButton = true });
        }

        /// <summary>
        /// The button takes no touch and shows disabled; its call to action is hidden.
        /// </summary>
        private void DisableScriptedButton(ref ModeButton button, FlashCTA cta)
        {
            button.SetEnabled(false);
            cta.Visible = false;
        }

        /// <summary>
        /// The button takes touches again and its call to action shows (looping when fluid, else on its
        /// first frame); the button's and its response clip's animations play when asked.
        /// </summary>
        private void EnableScriptedButton(ref ModeButton button, FlashCTA cta, bool isFluid, bool hasButtonClipToPlay, bool hasRespondClipToPlay)
        {
            button.SetEnabled(true);
            cta.Visible = true;
            if (isFluid)
                cta.CTAStateShine.Play();
            else
                cta.CTAStateShine.GotoAndStop(1);
            if (hasButtonClipToPlay)
                button.Play();
            if (hasRespondClipToPlay)
                button.ResponsivelyControlMC.Play();
        }

        /// <summary>
        /// The guild's match room was found: its champion selection opens.
        /// </summary>
        private void FindGuildMatchResponse(MobaRoomVO room)
        {
            if (room != null && room.RoomId != null)
                _mobaBridge.DisplayWaitingForReadyScreen();
        }

        /// <summary>
        /// The guild war's status, asked for: with only its rewards left, they are shown on the guild's
        /// screen; otherwise nothing more happens.
        /// </summary>
        private void GuildStatusCheckCallback(PlayerProfileComponent.EventStatusResponse response)
        {
            if (response.EventStatus == PlayerProfileComponent.EventStatus.ONLY_REWARDS)
                RootManager.Instance.routerManager.RoutePage(new[] { "router" }, new[] { "pages" }, "UserInterface.Menus.Guild.Guild", true, new Dictionary<string, object> { { "eventStatusResponse", response } });
        }

        /// <summary>
        /// The cooldown skipped, the screen shows the guild war again; without a diamond to pay, the store
        /// opens.
        /// </summary>
        private void SkipGuildWarCooldownCallback(UserInterfaceRequestResponse response)
        {
            if (response.IsSuccess)
                RefreshDisplay();
            else
                RootManager.Instance.routerManager.RouteIAP(pushParams);
        }

        /// <summary>
        /// The holder of the screen's panel.
        /// </summary>
        public class ModeSelectionContent : Sprite
        {
            public SelectionPanel mc_selectionPanel;
        }

        /// <summary>
        /// The game modes: the MOBA and the arena's enter-fight button.
        /// </summary>
        public class SelectionPanel : Sprite
        {
            public ModeButtonHolder mc_moba;
            public EnterFightPanel mc_enterFight;
        }

        /// <summary>
        /// A mode's clip with its button; the button may sit in the clip's own inner clip of the same name.
        /// </summary>
        public class ModeButtonHolder : Sprite
        {
            public readonly ModeButton directionBtn;
            private ModeButtonHolder _inner;

            public ModeButtonHolder()
            {
                directionBtn = new ModeButton { Name = "directionBtn" };
                AddChild(directionBtn);
            }

            public ModeButtonHolder mc_moba
            {
                get
                {
                    if (_inner == null)
                    {
                        _inner = new ModeButtonHolder { Name = "mc_moba" };
                        AddChild(_inner);
                    }
                    return _inner;
                }
            }
        }

        /// <summary>
        /// The arena's enter-fight button and its call to action.
        /// </summary>
        public class EnterFightPanel : Sprite
        {
            public ModeButton linkBtn;
            public FlashCTA mc_flashCTA;

            public EnterFightPanel()
            {
                linkBtn = new ModeButton { Name = "linkBtn" };
                AddChild(linkBtn);
            }
        }

        /// <summary>
        /// A call to action whose shine clip draws the eye to its button.
        /// </summary>
        public class FlashCTA : Sprite
        {
            public readonly MovieClip CTAStateShine = new MovieClip { Name = "CTAStateShine" };

            public FlashCTA()
            {
                AddChild(CTAStateShine);
            }
        }

        /// <summary>
        /// A mode's button, whose response clip plays as the player taps it.
        /// </summary>
        public class ModeButton : ButtonBase
        {
            public readonly MovieClip ResponsivelyControlMC = new MovieClip { Name = "ResponsivelyControlMC" };

            public ModeButton()
            {
                AddChild(ResponsivelyControlMC);
            }

            public bool Enabled
            {
                set { SetEnabled(value); }
            }

            /// <summary>
            /// Shows the button up (NORMAL) or over.
            /// </summary>
            public void SetActiveState(IControlStates state)
            {
                State = state == IControlStates.NORMAL ? BUTTON_STATE.BUTTON_STATE_OFF : BUTTON_STATE.BUTTON_STATE_OVER;
            }
        }

        /// <summary>
        /// The states a mode's button shows.
        /// </summary>
        public enum IControlStates
        {
            NORMAL,
            OVER,
        }
    }
}
