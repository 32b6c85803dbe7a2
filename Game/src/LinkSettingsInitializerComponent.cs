/*
 * Configures client links for multiplayer play. The settings are an AutoConnect flag, the id of
 * the current link, and a list of per-link overrides for server locations and for whether
 * synchronization starts on connection. ResetLink takes a single ClientLink, while ResetLinks
 * takes no argument. OnCreate, OnStart and OnStop are the engine entries.
 * ClientLink_SettingsRestored is shaped as a handler for a ClientLink event that carries
 * ClientLink.EventArgs.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
namespace Game
{
    [Component("Game Specific/Multiplayer/Link Settings", false)]
    internal class LinkSettingsInitializerComponent : Component, IFastAccess
    {
        /// <summary>
        /// Static, so every instance shares one map.
        /// </summary>
        private static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        private bool autoConnect;
        private string currentLinkId;
        /// <summary>
        /// Each entry names its link by LinkId. Because the entries sit in a plain List, nothing in
        /// the type stops two entries from naming the same id.
        /// </summary>
        private List<LinkSettingsOverride> settingsOverride;
        public bool AutoConnect { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set {; } }
        public string CurrentLinkId { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set {; } }
        public List<LinkSettingsOverride> SettingsOverride { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set {; } }
        /// <summary>
        /// This property is get-only, so neither the editor nor SetFastValue can set it, and it has
        /// no token in the dispatch below.
        /// </summary>
        public string ClientIdVersion { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LinkSettingsInitializerComponent()
        {
        }
        /// <summary>
        /// Update the info on the client link
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ResetLink(ClientLink link)
        {
        }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ResetLinks()
        {
        }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
        }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
        }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
        }
        /// <summary>
        /// The (object sender, ClientLink.EventArgs e) signature fits an event handler, and because
        /// the method is private it can only be attached from inside this class.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ClientLink_SettingsRestored(object sender, ClientLink.EventArgs e)
        {
        }
        /// <summary>
        /// Only three tokens are handled. As in the other components, only level &gt;= 0 is a real
        /// test, and an unknown token is ignored.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            {
                if (token == -201245664 && level >= 0 && level <= int.MaxValue) this.AutoConnect = (((bool)(value)));
                else if (token == 534290820 && level >= 0 && level <= int.MaxValue) this.CurrentLinkId = (((string)(value)));
                else if (token == 1472148587 && level >= 0 && level <= int.MaxValue) this.SettingsOverride = (((global::System.Collections.Generic.List<LinkSettingsInitializerComponent.LinkSettingsOverride>)(value)));
            }
        }
        /// <summary>
        /// A single override entry. The editor location and the default location are separate
        /// fields of type ClientComponent.ServerLocation, so each can take its own value.
        /// </summary>
        public class LinkSettingsOverride
        {
            /// <summary>
            /// The LinkId to override the desired settings for (i.e. ServerLocation)
            /// </summary>
            private string linkId;
            /// <summary>
            /// The new DefaultServerLocation settings for the Client Link with the specified LinkId
            /// </summary>
            private ClientComponent.ServerLocation defaultServerLocation;
            /// <summary>
            /// The new EditorServerLocation settings for the Client Link with the specified LinkId
            /// </summary>
            private ClientComponent.ServerLocation editorServerLocation;
            /// <summary>
            /// The new StartSynchronizationUponConnection settings for the Client Link with the specified LinkId
            /// </summary>
            private bool startSynchronizationUponConnection;
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public LinkSettingsOverride()
            {
            }
            /// <summary>
            /// These are write-only public setters that match the private fields by name; none of
            /// them can be read back through a getter.
            /// </summary>
            public string LinkId { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set {; } }
            public ClientComponent.ServerLocation DefaultServerLocation { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set {; } }
            public ClientComponent.ServerLocation EditorServerLocation { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set {; } }
            public bool StartSynchronizationUponConnection { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set {; } }
        }
    }
}
