/*
 * Pairs an online-platform Clan with a timestamp; the constructor sets both, and write-only Clan
 * and Timestamp properties replace either later with no getter to read them back.
 */
using System;
using Ixtarex.OnlinePlatform;
namespace Ixtarex.Engine
{
    internal class ClanHolder
    {
        public ClanHolder(Clan clan, DateTime timestamp)
        {
            _clan = clan;
            _timestamp = timestamp;
        }

        DateTime _timestamp;

        public DateTime Timestamp
        {
            set
            {
                _timestamp = value;
            }
        }

        Clan _clan;

        public Clan Clan
        {
            set
            {
                _clan = value;
            }
        }
    }
    
}
