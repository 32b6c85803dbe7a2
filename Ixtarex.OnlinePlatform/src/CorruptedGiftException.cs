/*
 * An exception that carries a gift's JSON data, set only from within.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
    public class CorruptedGiftException : Exception
    {
        private JObject giftData;

        public JObject GiftData { private set; get; }
    }
}
