/*
 * One row of the general clan rules table, keyed by its Index string. It holds limits, gift
 * settings, cooldowns and a creation cost. Most columns go into set-only properties; only the cost
 * table name, member cap, creation cost and guild bank value can be read back. CreationCostTable
 * holds only a cost table's name, and nothing in this class turns that name into CreationCost.
 */
using System;
using System.Xml.Serialization;

namespace Game
{
    public class ClanSpecsData : Ixtarex.Engine.TableLoader.GenericElement<string>
    {
        private String element = "";
        private String creationCostTable = "";
        private Int32 maxMemb = 0;
        private Int32 maxInv = 0;
        private Int32 maxMsg = 0;
        private String giftType = "";
        private Int32 giftAmount = 0;
        private Int32 giftMax = 0;
        private Int32 kickHrs = 0;
        /// <summary>
        /// Unlike the other limits this is nullable, so it can hold no value at all instead of
        /// zero.
        /// </summary>
        private Int32? offlineKickDays = null;
        private Int32 joinCD = 0;

        private CurrencyCost creationCost = null;

        [Ixtarex.Engine.ColumnName("Index")]
        public String Id
        {
            set
            {
                element = value;
            }
        }

        /// <summary>
        /// Holds the cost table's name as text, not the parsed cost.
        /// </summary>
        [Ixtarex.Engine.ColumnName("Creation.Cost")]
        public String CreationCostTable
        {
            get
            {
                return creationCostTable;
            }
            set
            {
                creationCostTable = value;
            }
        }
        
        [Ixtarex.Engine.ColumnName("Members.Max")]
        public int MaxMembers
        {
            get
            {
                return maxMemb;
            }
            set
            {
                maxMemb = value;
            }
        }

        [Ixtarex.Engine.ColumnName("Invite.Max")]
        public int MaxInvites
        {
            set
            {
                maxInv = value;
            }
        }

        [Ixtarex.Engine.ColumnName("Messages.Max")]
        public int MaxMessages
        {
            set
            {
                maxMsg = value;
            }
        }

        public String GiftType
        {
            set
            {
                giftType = value;
            }
        }

        public int GiftAmount
        {
            set
            {
                giftAmount = value;
            }
        }

        [Ixtarex.Engine.ColumnName("GiftMax")]
        public int GiftMax
        {
            set
            {
                giftMax = value;
            }
        }

        [Ixtarex.Engine.ColumnName("Kick.CooldownHours")]
        public int KickHours
        {
            set
            {
                kickHrs = value;
            }
        }

        [Ixtarex.Engine.ColumnName("Kick.DaysOffline")]
        public int? OfflineKickDays
        {
            set
            {
                offlineKickDays = value;
            }
        }

        /// <summary>
        /// The column is Join.CooldownHour, singular, unlike Kick.CooldownHours. The attribute text
        /// ties the property to its column, so keep the spelling as it is.
        /// </summary>
        [Ixtarex.Engine.ColumnName("Join.CooldownHour")]
        public int JoinCooldown
        {
            set
            {
                joinCD = value;
            }
        }
        
        /// <summary>
        /// Starts null and changes only through this setter.
        /// </summary>
        public CurrencyCost CreationCost
        {
            get
            {
                return creationCost;
            }
            set
            {
                creationCost = value;
            }
        }

        /// <summary>
        /// The most guild bank money one addition gives (its column in the clan's general info).
        /// </summary>
        public int GuildBankMonetValue { get; set; }

    }
}
