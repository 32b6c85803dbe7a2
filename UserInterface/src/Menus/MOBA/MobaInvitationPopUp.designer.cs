namespace UserInterface.Menus.MOBA
{
    using UserInterface.Bridges.Multiplayer;

    public partial class MobaInvitationPopUp
    {
        /// <summary>
        /// Closes the invitation and declines it through the multiplayer bridge; a set checkbox blocks the
        /// inviter's invitations for a while.
        /// </summary>
        private void OnDeclineInvitation()
        {
            Root.PopUpStack.Pop();
            AttachBridge<MultiplayerBridge>().DeclineInvitation(mc_checkBox.RotationZ != 0.0f, _friendVo.FedID, _roomId);
        }
    }
}
