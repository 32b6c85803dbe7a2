using System;
using System.Globalization;

namespace Ixtarex.Engine
{
    #region LocId
    /// <summary>
    /// Identifies a localised string by combining a Table Id and a String Id and a Float used for numbers.
    /// </summary>

    public partial struct LocId : IComparable<LocId>, IComparable
    {
        private string tableId;
        private string stringId;
        private bool isUrl;
        private bool isMoney;
        private bool isName;
        private bool isNumber;
        private float number;
        private bool isInteger;

        public string TableId
        {
            // Flags are reset when a table id was already set or the value is null or empty. The
            // stored string id gets the table as a prefix.
            set
            {
                if ((tableId != null) || string.IsNullOrEmpty(value))
                {
                    isMoney = false;
                    isName = false;
                    isNumber = false;
                    isUrl = false;
                    number = 0;
                }
                tableId = value;
                stringId = value + "." + stringId;
            }
        }

        public string StringId
        {
            set
            {
                if ((stringId != null) || string.IsNullOrEmpty(value))
                {
                    isMoney = false;
                    isName = false;
                    isNumber = false;
                    isUrl = false;
                    number = 0;
                }
                // Stored with the table prefix; for example, tableId "Menu" and value "Play" give
                // "Menu.Play". FullId is never changed here.
                stringId = value;
                stringId = tableId + "." + value;
            }
        }

        /// <summary>
        /// A combination between Table Id and the localized String Id.
        /// </summary>
        public string FullId
        {
            get;
        }

        /// <summary>
        /// Defines if the localisation has been initialised.
        /// </summary>
        public bool Valid
        {
            // False for default(LocId); every constructor sets it to true.
            get;
        }

        public bool IsMoney
        {
            get
            {
                return isMoney;
            }
            internal set
            {
                isMoney = value;
            }
        }

        /// <summary>
        /// Operation for checking string Id is number
        /// </summary>
        /// <returns>Returns true if string Id is a number</returns>
        public bool IsNumber
        {
            get
            {
                return isNumber;
            }
            internal set
            {
                isNumber = value;
            }
        }

        public bool IsUrl
        {
            get
            {
                return isUrl;
            }
            internal set
            {
                isUrl = value;
            }
        }

        public bool IsName
        {
            get
            {
                return isName;
            }
            internal set
            {
                isName = value;
            }
        }

        public float Number
        {
            get
            {
                return number;
            }
            internal set
            {
                isNumber = true;
                number = value;
            }
        }

        /// <summary>
        /// Computed from number, ignoring isInteger. A non-number has Number 0 and so reads as an
        /// integer. Example: 3.0 gives true, 2.5 gives false.
        /// </summary>
        public bool IsInteger
        {
            get
            {
                return Math.Floor(number) == number;
            }
            internal set
            {
                isInteger = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the LocId struct.
        /// </summary>
        /// <param name="tableId">
        /// The ID of the StringTable containing the localized string.
        /// </param>
        /// <param name="stringId">
        /// The ID of the localized string.
        /// </param>
        public LocId(string tableId, string stringId)
        : this(tableId + '.' + stringId)
        {
        }

        /// <summary>
        /// Initializes a new instance of the LocId struct.
        /// </summary>
        /// <param name="fullId">
        /// The combined ID of the StringTable and the localized string.
        /// </param>
        /// <param name="isNamedParam">
        /// Defines if the localisation has been initialized based on a parameter identified by a name.
        /// </param>
        public LocId(string fullId, bool isNamedParam = false)
        : this()
        {
            FullId = fullId;
            Valid = true;

            // Markers are checked in this order and only the first found applies, so "~$" wins
            // over "~|" and "~#". A null fullId throws at Contains.
            if (fullId.Contains("~$"))
            {
                isMoney = true;
            }
            else if (fullId.Contains("~|"))
            {
                isUrl = true;
            }
            else if (fullId.Contains("~#"))
            {
                isName = true;
            }
            else if (isNamedParam)
            {
                // Parses with the invariant culture, so '.' is the decimal separator on every device.
                if (float.TryParse(fullId, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out float num))
                {
                    this.number = num;
                    isNumber = true;
                }
            }
            else
            {
                // An id whose last character is a digit, ',', '.' or ':' is a number when it parses
                // whole; the loop stops at the first other character. Example: "100" gives Number
                // 100, while "11:11" or "Menu.Level2" fails to parse and stays a text id.
                for (int i = fullId.Length - 1; i >= 0; i--)
                {
                    // assuming the whole thing is a number instead of a localisation (i.e. 100, 123.2, 11:11, 1/2)
                    if (!(Char.IsNumber(fullId[i]) || fullId[i] == ',' || fullId[i] == '.' || fullId[i] == ':'))
                    {
                        break;
                    }

                    var lastCharacter = fullId.Length == i + 1;
                    if (lastCharacter)
                    {
                        if (float.TryParse(fullId, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out float num))
                        {
                            isNumber = true;
                            this.number = num;
                            // Table and string ids are cleared only when the parse succeeds.
                            this.tableId = null;
                            this.stringId = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Orders ids by their full id, ordinal.
        /// </summary>
        public int CompareTo(LocId other)
        {
            return string.CompareOrdinal(FullId, other.FullId);
        }

        int IComparable.CompareTo(object obj)
        {
            return CompareTo((LocId)obj);
        }
        #endregion
    }
}
