using System;
using Ixtarex.Aspects;
using Ixtarex.Logs;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Game;

namespace Game
{
    /// <summary>
    /// Overriden version of the GameClanChatComponent
    /// </summary>
    public partial class GameClanChatComponent
    {
        /// <summary>
        /// Binds the clan component of this chat's session: the chat follows its player's clan from its
        /// loads and reloads on, and joins it at once when the player already has one.
        /// </summary>
        public override void OnPostStart()
        {
            base.OnPostStart();
            if (!GameClanComponent.GetClanComponent(out GameClanComponent clan, Session))
                return;
            clanComponent = clan;
            clanComponent.ClanReloaded += OnClanReloaded;
            if (clan.HasClan)
                OnClanReloaded(clan, clan.Clan);
        }

        /// <summary>
        /// Overriden version of GameChatComponent's OnDestory method
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            // The null check covers a destroy with no bound clan component, and a second destroy
            // after the field was cleared.
            if (clanComponent != null)
            {
                // Unsubscribe so the clan component no longer calls back into a destroyed chat.
                clanComponent.ClanReloaded -= OnClanReloaded;
                // Clearing the field makes a repeated OnDestroy skip this block.
                clanComponent = null;
            }
        }

        /// <summary>
        /// Event handler called when the clan component loads Or reloads a clan
        /// </summary>
        /// <param name="sender">The clan component event sender</param>
        /// <param name="clan">The new clan</param>
        private async void OnClanReloaded(ClanComponent sender, Clan clan)
        {
            // A non-null clan starts the cloud chat on ChatRoom on every load or reload. A null
            // clan means the player has no clan, so the chat is stopped.
            if (clan != null)
            {
                // The clan's chat is the private room of its id (the online platform's clan/chat/{clanId}).
                SetChatRoomInfo(clan.Id, false);
                await StartChatWithCloud(ChatRoom);
            }
            else
                OnClanLeft();
        }

        /// <summary>
        /// Method called when the local player leaves a clan
        /// </summary>
        private async void OnClanLeft()
        {
            await StopChatWithCloud();
        }

        /// <summary>
        /// The clan members' info read anew: the player's clan (its members with it) reloaded through the
        /// bound clan component, else the game's clan component of this chat's session. Nothing when neither is there.
        /// </summary>
        public void GetMembersInfo()
        {
            ClanComponent clan = clanComponent;
            if (clan == null && GameClanComponent.GetClanComponent(out GameClanComponent gameClan, Session))
                clan = gameClan;
            if (clan != null)
                _ = clan.ReloadClan();
        }
    }
}
