/*
 * Describes one activity journal entry: its ActivityJournalType, an expiration time and an
 * optional DailyDungeon value, set through the constructor or SetInfo and exposed only through
 * setters.
 */
#pragma warning disable 472

using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;

namespace Game
{
    public class ActivityJournalEventInfo
    {
        private ActivityJournalType type;
        
        public ActivityJournalType Type
        {
            set { this.type = value; }
        }

		private DateTime expiration;
		public DateTime Expiration
		{
			set { this.expiration = value; }
		}

        public Int32? DailyDungeon;

        public ActivityJournalEventInfo(ActivityJournalType type = ActivityJournalType.None, DateTime expiration = default(DateTime))
        {
            this.type = type;
            this.expiration = expiration;
        }

        /// <summary>
        /// Unlike the constructor, this also sets DailyDungeon, so omitting that argument clears
        /// any earlier value to null.
        /// </summary>
        public void SetInfo(ActivityJournalType type = ActivityJournalType.None, DateTime expiration = default(DateTime), Int32? dailyDungeon = default(Int32?))
        {
            this.type = type;
            this.expiration = expiration;
            this.DailyDungeon = dailyDungeon;
        }
    }

    public class ActivityJournal
    {
    }
}
