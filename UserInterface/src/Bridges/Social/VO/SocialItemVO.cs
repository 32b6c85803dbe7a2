/*
 * Abstract base for player entries in social lists, so only subclasses are created. It holds ids,
 * a clan flag, name, localised name and alias, level, portrait, last login, battle rating, and
 * online and restricted flags. It has three constructors: a parameterless one, one taking a social
 * data object, and one taking a clan member.
 */
using Game;
using System;
using Ixtarex.OnlinePlatform;

namespace UserInterface.Bridges.Social.VO
{
    public abstract class SocialItemVO : VariableObject
    {
        public string Id
        {
            get;
            set;
        }

        public string FedID
        {
            get;
            set;
        }

        public bool HasClan
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string LocalizedName
        {
            get;
            set;
        }

        public string Alias
        {
            get;
            set;
        }

        public int Level
        {
            get;
            set;
        }

        public string Portrait
        {
            get;
            set;
        }

        /// <summary>
        /// DateTime is a value type, so an entry whose last login was never set holds
        /// DateTime.MinValue.
        /// </summary>
        public DateTime LastLogin
        {
            get;
            set;
        }

        public int BattleRating
        {
            get;
            set;
        }

        public bool IsOnline
        {
            get;
            set;
        }

        public bool IsRestricted
        {
            get;
            set;
        }

        public SocialItemVO()
        {
        }

        /// <summary>
        /// Copies six values from the connection: FedId, Name, Alias, Level, Avatar and LastLogin.
        /// Id, HasClan, LocalizedName, BattleRating, IsOnline and IsRestricted keep their defaults
        /// of null, false or zero. The connection is dereferenced directly, so a null argument
        /// throws a NullReferenceException.
        /// </summary>
        public SocialItemVO(SocialDataObject connection)
        {
            FedID = connection.FedId;
            Name = connection.Name;
            Alias = connection.Alias;
            Level = connection.Level;
            // The source field is named Avatar but is stored as Portrait.
            Portrait = connection.Avatar;
            LastLogin = connection.LastLogin;
        }

        /// <summary>
        /// Overload that takes a clan member as its source.
        /// </summary>
        public SocialItemVO(ClanMember member)
        {
        }
    }
}
