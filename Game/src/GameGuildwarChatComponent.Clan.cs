/*
 * Drives the guild-war chat from clan reload events: a GUILDWAR clan starts listening on the
 * current chat room, a null clan stops listening and leaves the room, and destruction detaches the
 * handler.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Game;

namespace Game
{
    public partial class GameGuildwarChatComponent
    {
        private async void OnClanReloaded(ClanComponent sender, Clan clan)
        {
            if (clan != null)
            {
                // Clans of other types change nothing; StartChatWithCloud reuses whatever Room is
                // already set, as no room info is taken from the clan here.
                if (clan.Type == ClanType.GUILDWAR)
                {
                    await StartChatWithCloud(ChatRoom);
                }
            }
            else
                OnClanLeft();
        }

        /// <summary>
        /// Overriden version of GameChatComponent's OnDestory method
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (clanComponent != null)
            {
                clanComponent.ClanReloaded -= OnClanReloaded;
                clanComponent = null;
            }
        }

        /// <summary>
        /// Method called when the local player leaves a clan
        /// </summary>
        private async void OnClanLeft()
        {
            await StopChatWithCloud();
            Log.Debug("On Clan Left", "Chat");
        }
    }
}
