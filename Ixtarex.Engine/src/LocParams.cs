/*
 * Defines closed sets of text layout options (direction, alignment and formatting style) and
 * bundles one of each in LocParams. The option classes have private constructors, so only their
 * static instances exist. Each set's values are built in static field initializers, and its All
 * list is built from them afterwards. LocParams' setters only store a choice, and its
 * parameterless constructor starts from each set's Default.
 */
using System.Collections.Generic;

using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    #region LocParams
    public class LocDirection
    {
        /// <summary>
        /// Each option is one shared instance made through the private constructor. No equality is
        /// overridden, so two options match only when they are the same instance.
        /// </summary>
        public static readonly LocDirection Default = new LocDirection() { Direction = "Default" };
        public static readonly LocDirection LeftToRight = new LocDirection() { Direction = "LTR" };
        public static readonly LocDirection RightToLeft = new LocDirection() { Direction = "RTL" };
        
        public string Direction
        {
            get;
            private set;
        }

        /// <summary>
        /// Static initializers run in text order, so this list must stay below the three instances;
        /// moved above them, it would hold three nulls.
        /// </summary>
        public static List<LocDirection> All
            = new List<LocDirection> { Default, LeftToRight, RightToLeft };

        private LocDirection()
        {

        }

        private LocDirection(string direction)
        {
            this.Direction = direction;
        }
    }

    public class LocAlignment
    {
        public static readonly LocAlignment Default = new LocAlignment() { Alignment = "Default" };
        public static readonly LocAlignment Right = new LocAlignment() { Alignment = "Right" };
        public static readonly LocAlignment Left = new LocAlignment() { Alignment = "Left" };
        public static readonly LocAlignment Center = new LocAlignment() { Alignment = "Center" };
        public static readonly LocAlignment Justify = new LocAlignment() { Alignment = "Justify" };
        
        public string Alignment { get; private set; }

        /// <summary>
        /// The same order rule as LocDirection.All applies: declared after the five instances, it
        /// holds Default, Right, Left, Center and Justify in that order.
        /// </summary>
        public static List<LocAlignment> All
            = new List<LocAlignment> { Default, Right, Left, Center, Justify };

        private LocAlignment()
        {
        }

        private LocAlignment(string alignment)
        {
            Alignment = alignment;
        }
    }
    /// <summary>
    /// How numbers and dates in a string are formatted; Default follows the language.
    /// </summary>
    public class LocFormattingType
    {
        /// <summary>
        /// This is the only value the type offers, since no other can be constructed outside the
        /// class.
        /// </summary>
        public static readonly LocFormattingType Default = new LocFormattingType() { FormattingType = "Default" };

        public string FormattingType { get; private set; }

        private LocFormattingType()
        {
        }
    }

    public class LocParams
    {
        /// <summary>
        /// The parameterless constructor already sets all three defaults; this initializer then
        /// assigns the same alignment and direction again.
        /// </summary>
        public static readonly LocParams Default = new LocParams() { Alignment = LocAlignment.Default, Direction = LocDirection.Default };

        /// <summary>
        /// Each field is set only through the write-only properties below.
        /// </summary>
        LocAlignment alignment = null;
        LocDirection direction = null;

        LocFormattingType formattingType = null;

        public LocAlignment Alignment
        {
            set
            {
                alignment = value;
            }
        }
        public LocDirection Direction
        {
            set
            {
                direction = value;
            }
        }

        public LocFormattingType LocFormattingType
        {
            set
            {
                formattingType = value;
            }
        }

        public LocParams()
        {
            Alignment = LocAlignment.Default;
            Direction = LocDirection.Default;
            LocFormattingType = LocFormattingType.Default;
        }

        /// <summary>
        /// Arguments are stored as given, so a null argument stays null instead of falling back to
        /// a Default instance.
        /// </summary>
        public LocParams(LocAlignment alignment, LocDirection direction, LocFormattingType locFormattingType)
        {
            Alignment = alignment;
            Direction = direction;
            LocFormattingType = locFormattingType;
        }
    }
    #endregion
}
