using System;
using System.Collections.Concurrent;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;

namespace Game
{
    public class TwitchGood
    {
        public void ParseFromJson( Newtonsoft.Json.Linq.JToken obj )
        {
        }

        public String SKU;
        public TwitchGoodState NextInstruction;
        public String ReceiptId;
    }
}
