using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Aspects;

namespace UserInterface.Components
{
    /// \addtogroup UserInterface
    /// @{

    // -------------------------- Doxygen-1.8.16 type aliasing bug -------------------------

    /// Base class for managing textfields
    /**
    *	The TextBase is a Textfield. In addition to the normal properties of a 
    *	textfield, it can handle embedding inline images in the form {icon:ItemID}, 
    *	where ItemID is the name of the item/id minus the path and extension.
    *	Localization strings should wrap this ID in quotes {icon:"ItemID"}, since
    *	the Localization system infrastructure requires it.\n
    *	This class also adds some convenience wrapper functions for common formatting and
    *	filtering.\n
    *	This class also handles caching and updating the text, so when setting the
    *	textfield's strings in code, it is important to access the \ref Text property
    *	rather than the inherited textfield's text property. The inherited property
    *	will bypass these routines and display as provided.\n
    */
	public class TextBase : Textfield, IFastAccess
	{
		// Font name strings are for internal use. They are not necessarily the same as
		// what the Toolkit thinks they should be, but the TextBase class will keep them
		// in a given order.
		public const string FONT_TITLE = "BebasNeue";			///< The Large title font
		/// <summary>
		/// Same string as FONT_TITLE, so a comparison by font name cannot tell title text from
		/// subtitle text. Giving this constant its own value is what would separate them.
		/// </summary>
		public const string FONT_SUBTITLE = "BebasNeue";		///< The Large subtitle font - currently the same as title
		public const string FONT_TEXT = "Roboto";				///< The font used for normal text
		public const string FONT_TEXT_BOLD = "Roboto-Bold";		///< The font used for bold text and subtitles
		public const string FONT_LATIN_TEXT = "LatinRegular";	///< The font used for latin text
		public const string FONT_LATIN_TITLE = "LatinTitle";	///< The font used for latin titles

		// Font size definitions help maintain consistency across the textfields.
		// With the exception of SIZE_MIN and SIZE_SUBTITLE, sizes are multiples of 5 to help
		// ensure eqaulity of height and consistency of numbers in displays like:
		//						20/20
		public const int SIZE_TITLE_HUGE = 100;		///< Largest title size - only used sparingly
		/// <summary>
		/// Public const values are compiled into every caller, so changing a size here means
		/// rebuilding the code that reads it.
		/// </summary>
		public const int SIZE_TITLE = 80;			///< Normal title size
		public const int SIZE_TITLE_SMALL = 70;		///< A smallish title
		public const int SIZE_SUBTITLE = 50;		///< Large, Bold text
		public const int SIZE_TEXT_BIG = 35;		///< Normal, Bold text
		public const int SIZE_TEXT = 30;			///< Normal, Regular text
		/// <summary>
		/// At 26, this is the only size here that is not a multiple of 5, so it falls outside the
		/// height-matching scheme described above.
		/// </summary>
		public const int SIZE_MIN = 26;				///< Smallest Size - for timestamps, etc.
		/// <summary>
		/// Declared last, but 40 falls between SIZE_SUBTITLE (50) and SIZE_TEXT_BIG (35) in the
		/// size order.
		/// </summary>
		public const int SIZE_SUBTITLE_SMALL = 40;	///< Small subtitle size

		// A safaguard against resetting properties
		private bool _isInitialized;
		/// <summary>
		/// These back the set-only properties below. With no getters, their values can be read only
		/// inside TextBase.
		/// </summary>
		private bool _useDefaultShadow;
		private string _stringID;
		private bool _supportsEmbeddedImage;
		private int _embedImageSize;
		private int _embedImageMargin;

		// RegEx for handling embedded images in textfield
		private static Regex _iconPattern;

        // The fonts that compose the UPPER case group.
        // This distinction is important because TextBase has a relationship with how the toolkit
        // embeds certain types of text, so we want to enforce the fonts that are destined
        // for all upper case treatment.
        private List<String> _upperCaseFonts;

		// A flag for stashing styling information on close Stage instances
		private bool _isFilterGlow;
		/// <summary>
		/// Glow parameters are kept apart from Filters so a later font or style change can reapply
		/// them. The color is held as a uint, while the DebugFilterColor wrapper takes a string.
		/// </summary>
		private uint _filterColor;
		private float _filterStrength;
		private float _filterDistance;
		private float _filterAngle;

		// A flag for persisting and displaying debug bounds
		private static bool _debugShowBoundsAll = false;

		// Debug Bounds' Sprite container
		private Sprite mc_debugBounds;
		/// <summary>
		/// This is the per-instance switch. The static _debugShowBoundsAll covers every TextBase at
		/// once.
		/// </summary>
		private bool _debugShowBounds;

		/// The property for settting text filters  
        /**
        *	The text filter wrapper has special case treatment for the GlowFilter.
        *	If the GlowFilter is used, the parameters are stashed in this object. This allows other properties,
        *	such as font changes, to reapply the glow.
        */
		public override Filter[] Filters
		{
			// NoInlining keeps this accessor a separate call rather than letting the JIT fold it
			// into the caller. Every accessor in this class carries it.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// The upper case setter
        /**
        *	Upper case controls whether this instance of Textfield is part of the \ref UpperCaseFonts group.
        *	When set to true, it will use only upper case embedding for increased compatibility with certain fonts that
        *	react erratically with lower case characters.
        */
		public bool IsUpperCase
		{
			// Set-only: there is no getter, so the current case mode cannot be read back through
			// this property.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// Use or un-use the built-in default shadow
		public bool UseDefaultShadow
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// A convenience setter for the space between lines of text
		public int Leading
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// The string ID wrapper
		/**
		*	The Bridges will use this to reference a TextBase via its Resources interface. This is needed
		*	for bi-directional lookup.
		*/
		public string StringID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_stringID = value;
				Text = UserInterface.Managers.LocalizationManager.GetString(_stringID);
			}
		}

		/// Flags the TextBase as containing embedded images
        /**
        *	The TextBase class monitors strings for the formatting operation {icon:ItemID}. When this 
        *	is encountered, it flags the textfield as using this format. In addition to getter, the setter
        *	can be used to flag this as containing icons as well. This is vital with styling TextArea
        *	instances, which use internal Textfield instances. Setting this allows the TextArea to know
        *	how to scroll correctly so that strings of text don't disappear entirely, since icons are taller
        *	than most characters.\n
        */
		public bool SupportsEmbeddedImage
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// Whether the text is shown with a bitmap font (a BitmapText beside it) rather than this field
		public bool IsUsingBitmapFont { get; set; }

		/// An embedded image size setter
        /**
        *	This defines an embedded image size, if the string contains any. We use
        *	FontUtils to handle the scaling for us.
        */
		public int EmbedImageSize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// An embedded image margin setter
		public int EmbedImageMargin
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// A string wrapper
		/**
		*	Since TextBase doesn't implement IStylable, it is not constricted to using the
		*	generic style(string) translator, so we're able to declare this property directly as a string.
		*/
		public override string Text
		{
			// Because this overrides Text, a write through a Textfield-typed reference also lands
			// here.
			get
			{
				return label != null ? label.Text : base.Text;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				base.Text = value;
				if (label != null)
					label.Text = value;
			}
		}

		/// <summary>
		/// The movie's text field that this text is shown in, when it stands for one.
		/// </summary>
		public Textfield label { get; set; }

		/// <summary>
		/// The text field the text shows in: the movie's (label), else this one.
		/// </summary>
		public Textfield TextRef
		{
			get { return label ?? this; }
		}

		/// <summary>
		/// True while the touches' focus is on this field.
		/// </summary>
		public bool Focused
		{
			get { return FlashEngine.Instance.TouchManager.Focus == this; }
		}

		/// <summary>
		/// Shows the text, as setting Text does.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetText(string text)
		{
			Text = text;
		}

		/// <summary>
		/// The text's layers drawn over each other, each a string followed by its style's name
		/// (e.g. { name, "ORANGE_RND", name, "WHITE_RND" }); Refresh shows them.
		/// </summary>
		public string[] Texts { get; set; }

		/// <summary>
		/// Shows the Texts set: the field holds the first layer's string.
		/// </summary>
		public void Refresh()
		{
			if (Texts != null && Texts.Length > 0)
				Text = Texts[0];
		}

		/// <summary>
		/// The object called name that is shown with this text (a button or image set in it), kept
		/// beside the text in its container; null when there is none.
		/// </summary>
		public DisplayObject GetChildByName(string name)
		{
			return Parent?.GetChildByName(name);
		}

		/// <summary>
		/// Shows the text: as it is when it is already localized, else as the string id's text in the
		/// current language.
		/// </summary>
		public void SetText(string text, bool localized)
		{
			Text = localized ? text : UserInterface.Managers.LocalizationManager.GetString(text);
		}

		/// <summary>
		/// Aligns the text by its alignment's name ("left", "center", "right").
		/// </summary>
		public void AlignTextMCName(string align)
		{
			Align = (TextFormatAlign)Enum.Parse(typeof(TextFormatAlign), align, true);
		}

		/// <summary>
		/// Lays the text out at the given width and fits the height to it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AdjustTextHeight(float width)
		{
			Width = width;
			Height = TextHeight;
		}

		/// <summary>
		/// An auto-fit text is laid out at AutoFitWidth when ApplyFormat runs.
		/// </summary>
		public bool AutoFit { get; set; }

		public int AutoFitWidth { get; set; }

		/// <summary>
		/// Applies the format set: an auto-fit text is laid out at its fit width.
		/// </summary>
		public void ApplyFormat()
		{
			if (AutoFit)
				AdjustTextHeight(AutoFitWidth);
		}

		/// A plain text setter
		/**
		*	The plain text setter translates the text string into a "generic" (white)
		*	color and sets the text string. Also allows setting a stringID if desired
		*/
		public string PlainText
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// Upper case font setter
        /**
        *	By assigning \ref IsUpperCase = true, this TextBase can automatically determine which fonts
        *	are included in the upperCaseFonts list. Each time IsUpperCase is set to true, this 
        *	textfield is shifted to the list, and its text is refreshed to format the text accordingly.
        */
		public List<string> UpperCaseFonts
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public TextBase()
		{
		}

		/// <summary>
		/// The pattern that delimits a text's tagged parts in its metadata.
		/// </summary>
		public const string METADATA_DELIMITOR_PATTERN = "{}";

		/// <summary>
		/// A text with the styles (tags) it shows in, in order, and its colour (0: the styles' own).
		/// </summary>
		public class TextBaseMetadata
		{
			public string text;
			public string delimitorPattern;
			public uint color;
			public readonly List<string> tags = new List<string>();

			public void AddTag(string tag)
			{
				tags.Add(tag);
			}
		}

		/// <summary>
		/// The field shows the metadata's text, one layer a style (Refresh shows them), in its colour.
		/// </summary>
		public TextBaseMetadata Metadata
		{
			set
			{
				List<string> texts = new List<string>();
				foreach (string tag in value.tags)
				{
					texts.Add(value.text);
					texts.Add(tag);
				}
				Texts = texts.ToArray();
				Text = value.text;
				if (value.color != 0)
					TextColor = value.color;
			}
		}

		/// A textfield written in the named font
		public TextBase(string fontName) : this()
		{
			FontName = fontName;
		}

		/// Textfield string refresher
        /**
        *	This re-embeds the inner string of the textfield object. Textfield does not come with a cache
        *	for it's text string, so we provide this refresher to give us ability to update all embedded
        *	object sizes, etc. in strings where the underlying tags are unchanged.
        */
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RefreshText()
		{
			// A text shown by its string id is read again, in the current language.
			if (_stringID != null)
				Text = UserInterface.Managers.LocalizationManager.GetString(_stringID);
		}

		/// A wrapper for setting GlowFilter isFilterGlow
		public bool DebugIsFilterGlow
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// A wrapper for setting GlowFilter color
		public string DebugFilterColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// A wrapper for setting GlowFilter strength
		public float DebugFilterStrength
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// A wrapper for setting GlowFilter blurX and blurY at the same time
		public Vector2 DebugFilterBlur
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

        /// A wrapper for setting GlowFilter distance
        public float DebugFilterDistance
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
        }

        /// A wrapper for setting GlowFilter angle
        public float DebugFilterAngle
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
        }

		// Filter wrapper
        /**
        *	This function handles cache/restoring of the GlowFilter. Since it is the only filter that
        *	gets used a lot during development, it is the only filter that gets cached. This allows
        *	for capabilities, such as adjusting the color of TextBase instances that use gradients as
        *	compared to a flat colored TextBase, for example.
        */
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshFilter()
		{
		}

		/// Setter for the static debugShowBounds flag
        /**
        *	This flag provides a global way of setting which textfields to visualize the bounds of.
        *	So far, this has proven to be more convenient than needing to toggle each textfield off an
        *	on individually.
        *
        *	If set to true, it will show all bounds created in the mc_debugBounds container.
        */
		public static bool DebugShowAllBounds
		{
			// Static: setting it through any access point affects every TextBase, not just one
			// instance.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

        /// Setter to show the wire bounds for this specific TextBase on stage.
        /**
        *	Setting this flag to "true" simply creates a container for drawing rectangles on the stage.
        *	Like most Shapes in Flash, the rectangle drawn is empty, and as such is not effected by
        *	removing - this way, it is possible to create a kind of on stage wire frame.
        */
		public bool DebugShowBounds
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// Debug bounds refresher
        /**
        *	This is used after RefreshText, or otherwise when the TextBase rectangular dimensions are
        *	set - this ensures that the debug bounds mirror exactly as needed.
        */
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshDebugBounds()
		{
		}

		/// <summary>
		/// This is an explicit interface implementation. It is reachable only through an
		/// IFastAccess reference, not as a public member of TextBase.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
	/** @} */ // end of group
}
/// \endcond
