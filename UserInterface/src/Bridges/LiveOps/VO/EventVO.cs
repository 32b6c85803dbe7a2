/*
 * Describes one activity-journal event for display and is built from an ActivityJournalEventInfo.
 * It exposes setter-only properties for type, label, title, name and description ids, image path,
 * end date, redirection, id and text colour. No property here can be read back.
 */
using System;
using Game;

namespace UserInterface.Bridges.LiveOps.VO
{
    public class EventVO : VariableObject
    {
        private ActivityJournalType _type;

        private string _strLabelId;

        private string _strTitleId;

        private string _strNameId;

        private string _strDescId;

        private string _imagePath;

        /// <summary>
        /// The end date is stored as a DateTime, with no separate time-zone field.
        /// </summary>
        private DateTime _endDate;

        private string _redirection;

        private string _id;

        /// <summary>
        /// As in DungeonEventVO, the text colour is held as a uint.
        /// </summary>
        private uint _textColor;

        public ActivityJournalType Type
        {
            set
            {
            }
        }

        public string LabelStrId
        {
            set
            {
            }
        }

        public string TitleStrId
        {
            set
            {
            }
        }

        public string NameStrId
        {
            set
            {
            }
        }

        public string DescStrId
        {
            set
            {
            }
        }

        public string ImagePath
        {
            set
            {
            }
        }

        public DateTime EndDate
        {
            set
            {
            }
        }

        public string Redirection
        {
            set
            {
            }
        }

        public string Id
        {
            set
            {
            }
        }

        public uint TextColor
        {
            set
            {
            }
        }

        /// <summary>
        /// The journal event info passed in is the source for this VO's values.
        /// </summary>
        public EventVO(ActivityJournalEventInfo info)
        {
        }
    }
}
