/*
 * Defines the vocabulary for describing app preference screens. Four classes act as closed,
 * string-named enumerations: a private constructor makes their static readonly fields the only
 * instances, compared by reference, with Name giving the string. One attribute marks a class as a
 * preferences class. An abstract property attribute, with one subclass per control kind, marks its
 * properties, and each subclass passes its fixed control type up to the base constructor. The
 * text-box attribute derives from the read-only text-box one through a protected constructor, and
 * most settings are set-only, so only Key and IsSecure can be read back.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Control kinds a preference property can use; each attribute subclass below picks one of
    /// these instances.
    /// </summary>
    public class AppPreferencesControlType
    {
        public static readonly AppPreferencesControlType GroupLabel = new AppPreferencesControlType("GroupLabel");
        public static readonly AppPreferencesControlType TextBox = new AppPreferencesControlType("TextBox");
        public static readonly AppPreferencesControlType ReadOnlyTextBox = new AppPreferencesControlType("ReadOnlyTextBox");
        public static readonly AppPreferencesControlType CheckBox = new AppPreferencesControlType("CheckBox");
        public static readonly AppPreferencesControlType Slider = new AppPreferencesControlType("Slider");
        public static readonly AppPreferencesControlType ComboBox = new AppPreferencesControlType("ComboBox");

        /// <summary>
        /// Static fields initialise in textual order, so this list must stay below the instances;
        /// moved above them, it would be filled with nulls.
        /// </summary>
        private static System.Collections.Generic.List<AppPreferencesControlType> All = new System.Collections.Generic.List<AppPreferencesControlType>
        {
            GroupLabel, TextBox, CheckBox, Slider, ComboBox
        };

        /// <summary>
        /// Assigned once by the private constructor and never changed.
        /// </summary>
        private readonly string mName;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private AppPreferencesControlType(string name)
        {
            mName = name;

        }

        /// <summary>
        /// Returns the construction string; for example, Slider.Name is "Slider".
        /// </summary>
        public String Name { [MethodImpl(MethodImplOptions.NoInlining)] get {
            return mName;
        } }
    }

    /// <summary>
    /// Keyboard kinds for a text field, built in the same pattern with five instances.
    /// </summary>
    public class AppPreferencesKeyboardType
    {
        public static readonly AppPreferencesKeyboardType Alphabet = new AppPreferencesKeyboardType("Alphabet");
        public static readonly AppPreferencesKeyboardType NumbersAndPunctuation = new AppPreferencesKeyboardType("NumbersAndPunctuation");
        public static readonly AppPreferencesKeyboardType NumberPad = new AppPreferencesKeyboardType("NumberPad");
        public static readonly AppPreferencesKeyboardType URL = new AppPreferencesKeyboardType("URL");
        public static readonly AppPreferencesKeyboardType EmailAddress = new AppPreferencesKeyboardType("EmailAddress");

        /// <summary>
        /// Same ordering rule: it is declared after the five instances it lists.
        /// </summary>
        private static System.Collections.Generic.List<AppPreferencesKeyboardType> All = new System.Collections.Generic.List<AppPreferencesKeyboardType>
        {
            Alphabet, NumbersAndPunctuation, NumberPad, URL, EmailAddress
        };

        private readonly string mName;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private AppPreferencesKeyboardType(string name)
        {
            mName = name;

        }

        public String Name { [MethodImpl(MethodImplOptions.NoInlining)] get {
            return mName;
        } }
    }
    /// <summary>
    /// Auto-capitalisation modes, four instances built the same way.
    /// </summary>
    public class AppPreferencesAutoCapitalizationType
    {
        public static readonly AppPreferencesAutoCapitalizationType None = new AppPreferencesAutoCapitalizationType("None");
        public static readonly AppPreferencesAutoCapitalizationType Sentences = new AppPreferencesAutoCapitalizationType("Sentences");
        public static readonly AppPreferencesAutoCapitalizationType Words = new AppPreferencesAutoCapitalizationType("Words");
        public static readonly AppPreferencesAutoCapitalizationType AllCharacters = new AppPreferencesAutoCapitalizationType("AllCharacters");

        /// <summary>
        /// Follows the instances, so each entry is already set when the list is built.
        /// </summary>
        private static System.Collections.Generic.List<AppPreferencesAutoCapitalizationType> All = new System.Collections.Generic.List<AppPreferencesAutoCapitalizationType>
        {
            None, Sentences, Words, AllCharacters
        };

        private readonly string mName;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private AppPreferencesAutoCapitalizationType(string name)
        {
            mName = name;

        }

        public String Name { [MethodImpl(MethodImplOptions.NoInlining)] get {
            return mName;
        } }
    }
    /// <summary>
    /// Three-valued auto-correction setting in the same pattern; Default is an instance of its own,
    /// separate from No and Yes, not a null.
    /// </summary>
    public class AppPreferencesAutoCorrectionType
    {
        public static readonly AppPreferencesAutoCorrectionType Default = new AppPreferencesAutoCorrectionType("Default");
        public static readonly AppPreferencesAutoCorrectionType No = new AppPreferencesAutoCorrectionType("No");
        public static readonly AppPreferencesAutoCorrectionType Yes = new AppPreferencesAutoCorrectionType("Yes");

        private static System.Collections.Generic.List<AppPreferencesAutoCorrectionType> All = new System.Collections.Generic.List<AppPreferencesAutoCorrectionType>
        {
            Default, No, Yes
        };

        private readonly string mName;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private AppPreferencesAutoCorrectionType(string name)
        {
            mName = name;

        }

        public String Name { [MethodImpl(MethodImplOptions.NoInlining)] get {
            return mName;
        } }
    }

    /// <summary>
    /// Marks a class as holding preference properties, and AllowMultiple false allows one per
    /// class. Omitting the argument passes true, so a bare [AppPreferencesClass] marks development.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class AppPreferencesClassAttribute : Attribute
    {
        bool _isDevelopment;

        /// <summary>
        /// Being set-only, it cannot be a named argument in an attribute usage; the constructor
        /// parameter is the only way to give it, and the value cannot be read back.
        /// </summary>
        public bool IsDevelopment { [MethodImpl(MethodImplOptions.NoInlining)] set {
            _isDevelopment = value;
        } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AppPreferencesClassAttribute(bool isDevelopment = true)
        {
            IsDevelopment = isDevelopment;
        }
    }

    /// <summary>
    /// Common base for the property attributes, holding the control kind and the key. Because it is
    /// abstract, its public constructor is reachable only through a subclass's base(...) call.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public abstract class AppPreferencesPropertyAttribute : Attribute
    {
        /// <summary>
        /// Control kind, written by the constructor and not readable through the set-only property.
        /// </summary>
        AppPreferencesControlType mControlType;
        string mKey;

        /// <summary>
        /// Set-only; subclasses fix it by the value they pass to the constructor.
        /// </summary>
        public AppPreferencesControlType ControlType { [MethodImpl(MethodImplOptions.NoInlining)] set {
            mControlType = value;
        } }

        /// <summary>
        /// Has a public get and set, so Key can be read back and can also be given as a named
        /// argument.
        /// </summary>
        public String Key { [MethodImpl(MethodImplOptions.NoInlining)] set {
            mKey = value;
        } [MethodImpl(MethodImplOptions.NoInlining)] get {
            return mKey;
        } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AppPreferencesPropertyAttribute(AppPreferencesControlType controlType, string key)
        {
            ControlType = controlType;
            Key = key;
        }
    }
    /// <summary>
    /// Heading row in a preference list; no AllowMultiple is given, so the AttributeUsage default
    /// of false applies.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class AppPreferencesGroupLabelPropertyAttribute : AppPreferencesPropertyAttribute
    {
        string mTitle;

        public String Title { [MethodImpl(MethodImplOptions.NoInlining)] set {
            mTitle = value;
        } }

        /// <summary>
        /// Supplies GroupLabel itself, so callers give only the key and the title.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AppPreferencesGroupLabelPropertyAttribute(string key, string title)
            : base(AppPreferencesControlType.GroupLabel, key)
        {
            Title = title;
        }
    }

    /// <summary>
    /// Text row that shows a value without editing it; it is also the base of the editable text-box
    /// attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class AppPreferencesReadOnlyTextBoxPropertyAttribute : AppPreferencesPropertyAttribute
    {
        string mTitle;
        string mDefaultValue;

        public String Title { [MethodImpl(MethodImplOptions.NoInlining)] set {
            mTitle = value;
        } }

        public String DefaultValue { [MethodImpl(MethodImplOptions.NoInlining)] set {
            mDefaultValue = value;
        } }

        /// <summary>
        /// Chains to the protected constructor with ReadOnlyTextBox as the control kind.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AppPreferencesReadOnlyTextBoxPropertyAttribute(string key, string title, string defaultValue)
            : this(AppPreferencesControlType.ReadOnlyTextBox, key, title, defaultValue)
        {
        }

        /// <summary>
        /// Lets a subclass choose its own control kind while reusing the title and default-value
        /// storage; the text-box attribute passes TextBox here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected AppPreferencesReadOnlyTextBoxPropertyAttribute(AppPreferencesControlType controlType, string key, string title, string defaultValue)
            : base(controlType, key)
        {
            Title = title;
            DefaultValue = defaultValue;
        }
    }

    /// <summary>
    /// Editable text row. The keyboard, capitalisation and correction settings are not constructor
    /// parameters, so they stay null unless their setters are called.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple =false)]
    public class AppPreferencesTextBoxPropertyAttribute : AppPreferencesReadOnlyTextBoxPropertyAttribute
    {
        bool mIsSecure;
        AppPreferencesKeyboardType mKeyboardType;
        AppPreferencesAutoCapitalizationType mAutoCapitalizationType;
        AppPreferencesAutoCorrectionType mAutoCorrectionType;

        /// <summary>
        /// Readable as well as writable, so it can be checked on the attribute; the constructor
        /// sets it to false by default.
        /// </summary>
        public bool IsSecure { [MethodImpl(MethodImplOptions.NoInlining)] set {
            mIsSecure = value;
        } [MethodImpl(MethodImplOptions.NoInlining)] get {
            return mIsSecure;
        } }

        public AppPreferencesKeyboardType KeyboardType { [MethodImpl(MethodImplOptions.NoInlining)] set {
            mKeyboardType = value;
        } }

        public AppPreferencesAutoCapitalizationType AutoCapitalizationType { [MethodImpl(MethodImplOptions.NoInlining)] set {
            mAutoCapitalizationType = value;
        } }

        public AppPreferencesAutoCorrectionType AutoCorrectionType { [MethodImpl(MethodImplOptions.NoInlining)] set {
            mAutoCorrectionType = value;
        } }

        /// <summary>
        /// For example, ("user", "User", "guest") yields ControlType TextBox, Title "User",
        /// DefaultValue "guest" and IsSecure false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AppPreferencesTextBoxPropertyAttribute(string key, string title, string defaultValue, bool isSecure = false)
            : base(AppPreferencesControlType.TextBox, key, title, defaultValue)
        {
            IsSecure = isSecure;
        }
    }

    /// <summary>
    /// Boolean row. It stores the same keyboard, capitalisation and correction fields as the text
    /// box, left null unless set, while its constructor takes only the key, title and default.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class AppPreferencesCheckBoxPropertyAttribute : AppPreferencesPropertyAttribute
    {
        string mTitle;
        bool mDefaultValue;
        AppPreferencesKeyboardType mKeyboardType;
        AppPreferencesAutoCapitalizationType mAutoCapitalizationType;
        AppPreferencesAutoCorrectionType mAutoCorrectionType;

        public String Title { [MethodImpl(MethodImplOptions.NoInlining)] set {
            mTitle = value;
        } }

        public bool DefaultValue { [MethodImpl(MethodImplOptions.NoInlining)] set {
            mDefaultValue = value;
        } }

        public AppPreferencesKeyboardType KeyboardType { [MethodImpl(MethodImplOptions.NoInlining)] set {
            mKeyboardType = value;
        } }

        public AppPreferencesAutoCapitalizationType AutoCapitalizationType { [MethodImpl(MethodImplOptions.NoInlining)] set {
            mAutoCapitalizationType = value;
        } }

        public AppPreferencesAutoCorrectionType AutoCorrectionType { [MethodImpl(MethodImplOptions.NoInlining)] set {
            mAutoCorrectionType = value;
        } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AppPreferencesCheckBoxPropertyAttribute(string key, string title, bool defaultValue)
            : base(AppPreferencesControlType.CheckBox, key)
        {
            Title = title;
            DefaultValue = defaultValue;
        }
    }

    /// <summary>
    /// Numeric row with a float default and range; the constructor stores all three as given,
    /// leaving any ordering among minimum, default and maximum to the caller.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class AppPreferencesSliderPropertyAttribute : AppPreferencesPropertyAttribute
    {
        float mDefaultValue;
        float mMinimumValue;
        float mMaximumValue;
        string mMinimumValueImageFilename;
        string mMaximumValueImageFilename;

        public float DefaultValue { [MethodImpl(MethodImplOptions.NoInlining)] set {
            mDefaultValue = value;
        } }

        public float MinimumValue { [MethodImpl(MethodImplOptions.NoInlining)] set {
            mMinimumValue = value;
        } }

        public float MaximumValue { [MethodImpl(MethodImplOptions.NoInlining)] set {
            mMaximumValue = value;
        } }

        public String MinimumValueImageFilename { [MethodImpl(MethodImplOptions.NoInlining)] set {
            mMinimumValueImageFilename = value;
        } }

        public String MaximumValueImageFilename { [MethodImpl(MethodImplOptions.NoInlining)] set {
            mMaximumValueImageFilename = value;
        } }

        /// <summary>
        /// The two image file names are optional and default to null; for example, ("volume", 0.5f,
        /// 0f, 1f) leaves both null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AppPreferencesSliderPropertyAttribute(string key, float defaultValue, float minimumValue, float maximumValue, string minimumValueImageFilename = null, string maximumValueImageFilename = null)
            : base(AppPreferencesControlType.Slider, key)
        {
            DefaultValue = defaultValue;
            MinimumValue = minimumValue;
            MaximumValue = maximumValue;
            MinimumValueImageFilename = minimumValueImageFilename;
            MaximumValueImageFilename = maximumValueImageFilename;
        }
    }

    /// <summary>
    /// Choice row. Titles and Values are separate arrays whose lengths the constructor does not
    /// compare, and DefaultValue is an object, so a value type arrives boxed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class AppPreferencesComboBoxPropertyAttribute : AppPreferencesPropertyAttribute
    {
        string mTitle;
        object mDefaultValue;
        string[] mTitles;
        object[] mValues;

        public String Title { [MethodImpl(MethodImplOptions.NoInlining)] set {
            mTitle = value;
        } }

        public Object DefaultValue { [MethodImpl(MethodImplOptions.NoInlining)] set {
            mDefaultValue = value;
        } }

        public String[] Titles { [MethodImpl(MethodImplOptions.NoInlining)] set {
            mTitles = value;
        } }

        public Object[] Values { [MethodImpl(MethodImplOptions.NoInlining)] set {
            mValues = value;
        } }

        /// <summary>
        /// The arrays are stored by reference, so later changes to the arrays passed in show
        /// through these fields.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AppPreferencesComboBoxPropertyAttribute(string key, string title, object defaultValue, string[] titles, object[] values)
            : base(AppPreferencesControlType.ComboBox, key)
        {
            Title = title;
            DefaultValue = defaultValue;
            Titles = titles;
            Values = values;
        }
    }
}
