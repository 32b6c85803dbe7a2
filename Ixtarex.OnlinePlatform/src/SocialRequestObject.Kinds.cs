using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// A request whose sender is read from its requester connection: its avatar, names and the
    /// attributes the game stored on it (never null here).
    /// </summary>
    public abstract class SenderRequestObject : SocialRequestObject
    {
        public string SenderAvatar { get { return Requester?.Avatar; } }

        public string SenderPrimaryName { get { return Requester?.ConnectionPrimarySearchString; } }

        public string SenderName { get { return Requester?.Name; } }

        public Dictionary<string, string> Attributes { get { return Requester?.Attributes ?? new Dictionary<string, string>(); } }

        /// <summary>
        /// The sender's level from its "Level" attribute, 0 when missing or no number.
        /// </summary>
        public int SenderLevel { get { return AttributeNumber("Level") ?? 0; } }

        /// <summary>
        /// The number stored under that attribute, null when missing or no number.
        /// </summary>
        protected int? AttributeNumber(string key)
        {
            string text;
            int value;
            return Attributes.TryGetValue(key, out text) && int.TryParse(text, out value) ? value : (int?)null;
        }
    }

    /// <summary>
    /// A friend request: the sender's arena and MOBA scores come from its attributes.
    /// </summary>
    public class FriendRequestObject : SenderRequestObject
    {
        public int? SenderArenaScore { get { return AttributeNumber("ArenaScore"); } }

        public int? SenderMobaScore { get { return AttributeNumber("MobaScore"); } }
    }

    /// <summary>
    /// A clan request: the sender's family name comes from its "FamilyName" attribute.
    /// </summary>
    public class ClanRequestObject : SenderRequestObject
    {
        public string SenderFamilyName
        {
            get
            {
                string familyName;
                return Attributes.TryGetValue("FamilyName", out familyName) ? familyName : null;
            }
        }
    }

    /// <summary>
    /// A request's owner and receiver types travel as their type names ("fed_id", "facebook"...).
    /// </summary>
    public class CredentialTypeNameConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(CredentialType) || objectType == typeof(CredentialType?);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            string name = reader.Value as string;
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            try
            {
                return new Credential(name + ":-").CredentialType;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(((CredentialType)value).type);
        }
    }
}
