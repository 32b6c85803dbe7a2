#region

using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Ixtarex.Aspects;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.OnlinePlatform;

#endregion

namespace Ixtarex.Engine
{
    [Component("Online Platform/Profile", false)]
    public partial class ProfileComponent : ProfileBaseComponent, Ixtarex.Aspects.IFastAccess
    {
        uint autoSaveIntervalMinutes;
        DateTime lastSave;

        /// <summary>
        /// Event data for ProfileLoaded and ProfileUnloaded, carrying the component that raised the
        /// event.
        /// </summary>
        public class ProfileEventArgs : RoutedEventArgs
        {
            public readonly ProfileComponent Profile;

            /// <summary>
            /// The name of what happened to the profile (e.g. the task or stage reached), when the event carries one.
            /// </summary>
            public readonly string name;

            public ProfileEventArgs(ProfileComponent profile)
            {
                this.Profile = profile;
            }

            public ProfileEventArgs(ProfileComponent profile, string name)
                : this(profile)
            {
                this.name = name;
            }
        }

        /// <summary>
        /// The user id of the profile's owner: the user of its federation id.
        /// </summary>
        public string OwnerId
        {
            get { return FedId.Username; }
        }

        /// <summary>
        /// The profile of the local player, with the player's level and GUID.
        /// </summary>
        public class LocalProfile : ProfileComponent
        {
            public int Level { get; set; }

            public string Guid { get; set; }
        }

        /// <summary>
        /// A player's credential with the GUID of the player's profile; it stands for its credential.
        /// </summary>
        public class ProfileCredential
        {
            public Credential Credential { get; set; }

            public string Guid { get; set; }

            public static implicit operator Credential(ProfileCredential profileCredential)
            {
                return profileCredential.Credential;
            }
        }

        /// <summary>
        /// Both events bubble, so handlers on ancestor nodes receive them as well as handlers on
        /// the profile itself.
        /// </summary>
        public static readonly RoutedEvent<ProfileEventArgs> ProfileLoaded = RoutedEvent.Create<ProfileEventArgs>(RoutingStrategy.Bubble);
        public static readonly RoutedEvent<ProfileEventArgs> ProfileUnloaded = RoutedEvent.Create<ProfileEventArgs>(RoutingStrategy.Bubble);

        /// <summary>
        /// Raised with ProfileLoaded each time a profile of the local player loads, for listeners
        /// that hold no node of the profile's world.
        /// </summary>
        public static event RoutedEventHandler<ProfileEventArgs> LocalProfileLoadedEvent;

        /// <summary>
        /// A field serialized in a database cell (a template in Ixtarex.Templates' JSON format) decoded: the
        /// template itself as a TObject, else the object it makes of type T. An empty cell gives
        /// null; a cell that does not decode is logged with the field's name and gives null.
        /// </summary>
        public static Task<T> DecodeDeserializedField<T>(string field, Database database, int row, int column) where T : class
        {
            string text = database[row, column].ToValue<string>();
            if (string.IsNullOrEmpty(text))
                return Task.FromResult<T>(null);
            try
            {
                TObject template;
                using (var stream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(text)))
                using (var reader = new JsonTemplateReader(stream, field))
                    template = reader.ReadDefaultTemplate();
                if (template is T)
                    return Task.FromResult((T)(object)template);
                return Task.FromResult((T)TemplateActivator.Create(template, typeof(T)));
            }
            catch (Exception e)
            {
                Ixtarex.Log.Error(string.Format("Field {0} at row {1}, column {2} does not decode: {3}", field, row, column, e.Message));
                return Task.FromResult<T>(null);
            }
        }
        private int version;
        private bool enableSave;
        /// <summary>
        /// Hides the map declared in ProfileBaseComponent, so lookups through this type use this
        /// table.
        /// </summary>
        static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        [TemplateIgnore]
        public CheatSection CheatProfileSection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public uint AutoSaveIntervalMinutes
        {
            get { return autoSaveIntervalMinutes; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                autoSaveIntervalMinutes = value;
            }
        }

        public int Version
        {
            get { return version; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                version = value;
            }
        }

        /// <summary>
        /// The player's game section as the storage service keeps it: a value by property name.
        /// Null until the profile is loaded.
        /// </summary>
        [TemplateIgnore]
        protected JObject Properties { get; private set; }

        /// <summary>
        /// Public read but protected write, so only this class and its subclasses can change it.
        /// </summary>
        public bool EnableSave { get { return enableSave; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                enableSave = value;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DisableSave()
        {
            EnableSave = false;
        }

        /// <summary>
        /// The profile loads once the player's session is there.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            Initialized += ProfileComponent_Initialized;
            Uninitialized += ProfileComponent_Uninitialized;
            base.OnCreate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProfileComponent_Uninitialized(object sender, EventArgs e)
        {
            OnProfileUnloaded();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProfileComponent_Initialized(object sender, EventArgs e)
        {
            // The login's callback comes on the HTTP client's thread: the profile loads on its world's
            // thread, at its next frame, where the objects being made add their handlers.
            World.Context.Post(state => _ = LoadAsync(), null);

            async Task LoadAsync()
            {
                try
                {
                    await LoadPropertiesAsync(CancellationToken.None);
                }
                catch (Exception ex)
                {
                    Log.Error("The profile could not be loaded: " + ex.Message, exception: ex);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
            Initialized -= ProfileComponent_Initialized;
            Uninitialized -= ProfileComponent_Uninitialized;
            base.OnDestroy();
        }

        /// <summary>
        /// A changed property of the profile goes into its section, to be saved.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            var property = GetType().GetProperty(propertyName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            if (Properties != null && property != null && property.GetMethod != null)
                Properties[propertyName] = JToken.FromObject(property.GetValue(this), propertySerializer);
        }

        /// <summary>
        /// Saves the section when the interval since the last save has passed.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();
            if (enableSave && autoSaveIntervalMinutes > 0 && DateTime.UtcNow - lastSave >= TimeSpan.FromMinutes(autoSaveIntervalMinutes))
            {
                lastSave = DateTime.UtcNow;
                _ = SaveAsync(CancellationToken.None);
            }
        }

        /// <summary>
        /// Reads the player's game section from the storage service (an empty one for a new player)
        /// and sets the profile's properties from it; then the profile counts as loaded.
        /// </summary>
        public async Task LoadPropertiesAsync(CancellationToken ct)
        {
            // The values set are read from the section as stored; what their setters mark changed goes to the loaded
            // section (a save they ask writes it), where a value marked before its own was read is put back as stored first.
            var loaded = await ReadSectionAsync(ct);
            Properties = loaded;
            EnableSave = true;
            foreach (var value in ((JObject)loaded.DeepClone()).Properties())
            {
                loaded[value.Name] = value.Value;
                SetStoredProperty(value);
            }
            lastSave = DateTime.UtcNow;
            OnProfileLoaded();
        }

        /// <summary>
        /// The player's game section as the storage service keeps it (an empty one for a new player).
        /// </summary>
        protected async Task<JObject> ReadSectionAsync(CancellationToken ct)
        {
            string text = null;
            try
            {
                text = await Session.GetService<StorageService>().getPlistV2(Session.Credential, null, Profile.GameSectionName, ct);
            }
            catch (RequestException e) when (e.StatusCode == HttpStatusCode.NotFound)
            {
            }
            return string.IsNullOrEmpty(text) ? new JObject() : JObject.Parse(text);
        }

        static readonly Newtonsoft.Json.JsonSerializer propertySerializer = Newtonsoft.Json.JsonSerializer.Create(new Newtonsoft.Json.JsonSerializerSettings { TypeNameHandling = Newtonsoft.Json.TypeNameHandling.Auto });

        /// <summary>
        /// Sets the profile's property of a stored value's name from it (a member of an abstract type by
        /// the class its "$type" names); nothing when the profile has no such property to set.
        /// </summary>
        protected void SetStoredProperty(JProperty value)
        {
            // A synchronized property the server sets may be private to the profile (its scenarios).
            var property = GetType().GetProperty(value.Name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            if (property != null && property.SetMethod != null)
                property.SetValue(this, value.Value.ToObject(property.PropertyType, propertySerializer));
        }

        /// <summary>
        /// Writes the section to the storage service, unless saving is disabled.
        /// </summary>
        public async Task SaveAsync(CancellationToken ct)
        {
            if (!EnableSave || Properties == null)
                return;
            await Session.GetService<StorageService>().setPlistEntry(Profile.GameSectionName, Properties.ToString(Newtonsoft.Json.Formatting.None), null, Session.Credential, ct);
        }

        /// <summary>
        /// Raised on the profile's object; a profile held outside the application's world (on the
        /// game definition) is heard in that world too.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnProfileLoaded()
        {
            GameObject.RaiseEvent(ProfileLoaded, new ProfileEventArgs(this));
            World world = GameApplication.Instance?.World;
            if (world != null && world != World)
                world.RaiseEvent(ProfileLoaded, new ProfileEventArgs(this));
            LocalProfileLoadedEvent?.Invoke(GameObject, new ProfileEventArgs(this));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnProfileUnloaded()
        {
            GameObject.RaiseEvent(ProfileUnloaded, new ProfileEventArgs(this));
        }

        /// <summary>
        /// Explicit implementation, reachable only through an IFastAccess reference; it forwards to
        /// the shared helper.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            __SetFastValueProfileComponentHelper(token, level, value);
        }

        /// <summary>
        /// Sets the member of this class that the token names in __FastAccessMap.
        /// </summary>
        void __SetFastValueProfileComponentHelper(int token, int level, object value)
        {
            if (token == __FastAccessMap[new FastTokenKey("AutoSaveIntervalMinutes", level)])
                AutoSaveIntervalMinutes = (uint)value;
            else if (token == __FastAccessMap[new FastTokenKey("Version", level)])
                Version = (int)value;
        }
    }
}
