/*
 * A chat participant holding a credential, a nickname and an avatar URL, mapped to the JSON names
 * credential, nickname and avatar; setting the nickname or the avatar raises PropertyChanged,
 * while setting the credential does not.
 */
using Newtonsoft.Json;
using System.ComponentModel;

namespace Ixtarex.OnlinePlatform {
    public class ChatUser: ICustomProperties, INotifyPropertyChanged {
        private Credential credential;
        private string nickname;
        private string avatarUrl;

        private CustomProperties customProperties;

        public ChatUser() {
        }

        public ChatUser(Credential credential, string nickname) {
            this.credential = credential;
            this.nickname = nickname;
        }

        [JsonProperty(PropertyName = "credential")]
        public Credential Credential{
            get {
                return credential;
            }
            set{
                credential = value;
            }
        }

        [JsonProperty(PropertyName = "nickname")]
        public string Nickname {
            get {
                return nickname;
            }
            set{
                nickname = value;
                // The event carries the JSON key "nickname", not the C# name Nickname, so
                // listeners have to compare against that lowercase string.
                OnPropertyChanged("nickname");
            }
        }

        /// <summary>
        /// Set-only: the URL is stored and announced as "avatar", but this class exposes no getter
        /// for it.
        /// </summary>
        [JsonProperty(PropertyName = "avatar")]
        public string AvatarUrl {
            set{
                avatarUrl = value;
                OnPropertyChanged("avatar");
            }
        }

        public CustomProperties CustomProperties{
            get {
                return customProperties;
            }
            protected set {
                customProperties = value;
            }
        }

        protected void OnPropertyChanged(string propertyName) {
            // Copying the handler first means an unsubscribe on another thread, between the null
            // check and the call, can't leave a null delegate to invoke.
            var handler = PropertyChanged;
            if(handler != null) {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The user's credential (Credential).
        /// </summary>
        [JsonIgnore]
        public Credential Credentials {
            // Read-only view of the same field Credential sets; it is excluded from JSON so the
            // credential isn't written twice.
            get {
                return credential;
            }
        }

        /// <summary>
        /// True for this side's own player: only such a user takes a nickname change of the local profile.
        /// </summary>
        [JsonIgnore]
        public bool IsLocal { get; set; }
    }
}
