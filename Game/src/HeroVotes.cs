/*
 * Holds hero votes in an int array with one slot per started group of 32 heroes, and serializes
 * them through a custom Json.NET converter. The converter writes the slot count under "A" and the
 * first NbVote slots under "B", and reads both back into a new HeroVotes. InitNbVote only computes
 * the count, so the array must be set through Votes before the indexer or WriteJson use it.
 */
using System;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class HeroVotesConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var tmpObj = value as HeroVotes;

            writer.WriteStartObject();

            writer.WritePropertyName("A");
            writer.WriteValue(tmpObj.NbVote);

            writer.WritePropertyName("B");
            writer.WriteStartArray();
            // NbVote bounds the loop, so Votes needs at least NbVote entries or the indexer
            // throws.
            for (int i = 0; i < tmpObj.NbVote; ++i)
                writer.WriteValue(tmpObj[i]);
            writer.WriteEndArray();

            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var jsonObj = JObject.Load(reader);
            var tmpObj = new HeroVotes();
            tmpObj.NbVote = jsonObj["A"].Value<int>();
            // Votes takes the array exactly as read, so its length follows the JSON and not
            // NbVote.
            tmpObj.Votes = jsonObj["B"].ToObject<int[]>();
            return tmpObj;
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(HeroVotes);
        }
    }

    public class HeroVotes
    {
        private int nbVote;

        private int[] votes;

        /// <summary>
        /// The player's vote for the hero (category) these votes belong to.
        /// </summary>
        public HeroVote Vote { get; set; }

        public int NbVote { get { return nbVote; } set { nbVote = value; } }
        public int[] Votes { set { votes = value; } }

        public void InitNbVote()
        {
            // Rounds the hero count up to whole groups of 32: 70 heroes give 70 / 32 = 2, plus 1
            // for the remainder of 6, so 3.
            nbVote = GameDatabase.Instance.Heroes.Count() / 32 + (GameDatabase.Instance.Heroes.Count() % 32 != 0 ? 1 : 0);
        }

        public int this[int idx] { get { return votes[idx]; } set { votes[idx] = value; } }
    }
}
