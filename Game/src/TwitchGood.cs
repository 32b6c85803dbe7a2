using System;
using System.Collections.Concurrent;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;

namespace Game
{
    public class TwitchGood
    {
        /// <summary>
        /// A good of the player's Twitch drops as the goods list gives it: its id, metadata text,
        /// title, description, how many remain (-1 for no limit) and its type.
        /// </summary>
        public TwitchGood( String goodId, String metadata, String title, String description, int remaining, String goodType )
        {
            GoodID = goodId;
            Metadata = metadata;
            Title = title;
            Description = description;
            Remaining = remaining;
            GoodType = goodType;
        }

        public String GoodID;
        public String Metadata;
        public String Title;
        public String Description;
        public int Remaining;
        public String GoodType;

        public void ParseFromJson( Newtonsoft.Json.Linq.JToken obj )
        {
        }

        public String SKU;
        public TwitchGoodState NextInstruction;
        public String ReceiptId;
    }
}
