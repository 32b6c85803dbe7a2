/*
 * Extends the session component with the social and clan components, friend and clan credential
 * lists, and an online-status event. The properties have setters only, so these values are written
 * from outside but not read back through them.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.OnlinePlatform;

namespace Game
{
    [Component( "Meta/SocialHolosSessions", false )]
    public class GameHolosSessionsComponent : HolosSessionsComponent
    {
        private GameSocialComponent _socialComponent;
        private GameClanComponent _clanComponent;
        /// <summary>
        /// Backing delegate for OnlineStatusChanged; add and remove combine handlers into it, and
        /// it stays null until a handler is added.
        /// </summary>
        private EventHandler<HolosSessionAlertEventArgs> _onlineStatusChanged;
        private bool ClanWasInitialized = false;
        // Whose session alerts are followed: the friends' and the clan members' credentials.
        private List<Credential> HolosFriendList;
        private List<Credential> HolosClanList;
        public List<Credential> FriendsCredentialList { set => HolosFriendList = value; }
        public List<Credential> ClanMembersCredentialList { set => HolosClanList = value; }
        public GameSocialComponent socialComponent { set => _socialComponent = value; }
        public GameClanComponent clanComponent { set => _clanComponent = value; }
        public event EventHandler<HolosSessionAlertEventArgs> OnlineStatusChanged { add => _onlineStatusChanged += value; remove => _onlineStatusChanged -= value; }
    }
}
