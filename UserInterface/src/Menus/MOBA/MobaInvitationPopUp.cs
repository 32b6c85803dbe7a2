/*
 * Shows an invitation to a MOBA room with accept and decline buttons. Init wires the two buttons'
 * touch handlers, and Destroy removes them after base cleanup. Accepting passes the popup's room
 * id, mode, invite type and difficulty to MultiplayerBridge.AcceptInvitation. Declining, by button
 * or by the expiry callback, goes to OnDeclineInvitation.
 */
namespace UserInterface.Menus.MOBA
{
    using Game;
    using Ixtarex.Aspects;
    using Ixtarex.Engine;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Events;
    using Ixtarex.Util;
    using System;
    using UserInterface.Bridges.Multiplayer;
    using UserInterface.Bridges.Social.VO;
    using UserInterface.Components;
    using UserInterface.Utilities;
    using Ixtarex.Engine.UI.Controls;
    using static Ixtarex.Engine.UI.Animation.Tween;

    public partial class MobaInvitationPopUp : PopUpMenu
    {
        private FriendVO _friendVo;
        private String _roomId;
        private GameMode _mode;
        private Difficulty _multiplayerDifficulty;
        private GameClientComponent.GroupInviteType _inviteType;

        private TextBase tf_title;
        private TextBase tf_desc;
        private Sprite mc_checkBox;

        public MobaInvitationPopUp() : base()
        {
            Focusable = true;
        }

        /// <summary>
        /// Looks the buttons up by name; both must be BitmapBase children, or the casts throw.
        /// </summary>
        protected override void Init()
        {
            ((BitmapBase)GetChildByName("acceptBtn")).TouchEnd += AcceptTouchEndHandler;
            ((BitmapBase)GetChildByName("declineBtn")).TouchEnd += DeclineTouchEndHandler;
        }

        /// <summary>
        /// Has a tween-callback signature; expiry is handled exactly like pressing decline.
        /// </summary>
        private void OnExpired(ITween tween, object param)
        {
            OnDeclineInvitation();
        }

        protected override void Destroy()
        {
            base.Destroy();
            ((BitmapBase)GetChildByName("acceptBtn")).TouchEnd -= AcceptTouchEndHandler;
            ((BitmapBase)GetChildByName("declineBtn")).TouchEnd -= DeclineTouchEndHandler;
        }

        protected override void OnPush(System.Object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
        }

        protected override void OnFocusIn(System.Object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
        }

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
        }

        private void CheckBoxTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            // Toggles between 0 and 180 degrees. Any non-zero rotation resets to 0, so 90 becomes
            // 0 and 0 becomes 180.
            mc_checkBox.RotationZ = (mc_checkBox.RotationZ != 0.0f) ? (0.0f) : (180.0f);
        }

        private void AcceptTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            // Takes the bridge through AttachBridge and forwards the four stored values unchanged.
            AttachBridge<MultiplayerBridge>().AcceptInvitation(_roomId, _mode, _inviteType, _multiplayerDifficulty);
        }

        private void DeclineTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            OnDeclineInvitation();
        }
    }
}
