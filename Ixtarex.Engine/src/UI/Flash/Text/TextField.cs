using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using System.Runtime.InteropServices;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.Graphics;
using GameApp = Ixtarex.Engine.GameApplication;

namespace Ixtarex.Engine.UI.Flash.Text
{
    /// <summary>
    /// Backed by a NativeTextfield, created when the field joins a stage, is first displayed or
    /// its Bounds are read, which lays the text out. Until then KeyboardType drops its value, and Length and NumLines
    /// report 0.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class Textfield : InteractiveObject, IFastAccess
	{
        public delegate void TextChangedDelegate(Object sender, EventArgs args);
        public delegate void HyperlinkDelegate(Object sender, HyperlinkEventArgs args);

        private AntiSpillType m_antiSpillType;

        private TextChangedDelegate m_textChangedDelegate;
        private HyperlinkDelegate m_hyperlinkDelegate;


        private TextfieldMetrics metrics;
        protected NativeTextfield nativeTextfield;

        /// <summary>
        /// The native object behind the field: its native text field (null until it is made).
        /// </summary>
        private NativeTextfield nativeObject
        {
            get { return nativeTextfield; }
        }

        private bool hasFocus;

        private float height;
        private bool autoHeight;

        private string text;
        private string htmlText;
        private bool HasHTMLText;

        private StyleSheet styleSheet;

        #region Properties

        /// Color set as a 32 bit color. It doesn't need to have an Alpha value.
        [System.ComponentModel.CategoryAttribute("TextFormat")]
        public Color32 TextColor32 { set; private get; }

        /// Color set with the value available in the original FLASH authoring tool (used this if the component has only one color).
        [System.ComponentModel.CategoryAttribute("TextFormat")]
        public uint TextColor { private get; set; }

        [System.ComponentModel.CategoryAttribute("TextFormat")]
        public string FontName { private get; set; }

        [System.ComponentModel.CategoryAttribute("TextFormat")]
        public int FontSize { internal get; set; }

        [System.ComponentModel.CategoryAttribute("TextFormat")]
        public TextFormatAlign Align { private get; set; }

        [System.ComponentModel.CategoryAttribute("TextFormat")]
        public TextFormatVAlign VAlign { private get; set; }

        [System.ComponentModel.CategoryAttribute("TextFormat")]
        public int Leading { private get; set; }

        [System.ComponentModel.CategoryAttribute("TextFormat")]
        public int LetterSpacing { private get; set; }

        [System.ComponentModel.CategoryAttribute("TextFormat")]
        public int BlockIndent { private get; set; }

        [System.ComponentModel.CategoryAttribute("TextFormat")]
        public bool Bold { private get; set; }

        [System.ComponentModel.CategoryAttribute("TextFormat")]
        public int Indent { private get; set; }

        [System.ComponentModel.CategoryAttribute("TextFormat")]
        public bool Italic { private get; set; }

        [System.ComponentModel.CategoryAttribute("TextFormat")]
        public int LeftMargin { private get; set; }

        [System.ComponentModel.CategoryAttribute("TextFormat")]
        public int RightMargin { private get; set; }

        [System.ComponentModel.CategoryAttribute("TextOptions")]
        public bool DisplayAsPassword { private get; set; }

        [System.ComponentModel.CategoryAttribute("TextOptions")]
        public bool Multiline { private get; set; }

        [System.ComponentModel.CategoryAttribute("TextOptions")]
        public bool WordWrap { private get; set; }

        [System.ComponentModel.CategoryAttribute("TextOptions")]
        public TextFieldAutoSize AutoSize { get; set; }

        /// <summary>
        /// Text appended to the field is laid out at the field's size, not scaled again.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("TextOptions")]
        public bool AppendNoScale { private get; set; }

        /// <summary>
        /// Whether the field draws a border around its text.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("TextOptions")]
        public bool HasBorder { get; set; }

        /// <summary>
        /// Whether the device's back button is kept from the menus while the field takes the touches.
        /// </summary>
        public bool BlockBackButton { private get; set; }

        /// <summary>
        /// The getter is internal so AntiSpill can read the mode.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("TextOptions")]
        public AntiSpillType AntiSpillType {  internal get { return m_antiSpillType; } set { m_antiSpillType = value; } }

        [System.ComponentModel.CategoryAttribute("TextOptions")]
        public string Restrict { private get; set; }

        [System.ComponentModel.CategoryAttribute("TextOptions")]
        public int MaxChars { private get; set; }

        [System.ComponentModel.CategoryAttribute("TextOptions")]
		public int MaxLines { private get; set; }

        [System.ComponentModel.CategoryAttribute("TextOptions")]
        public GridFitType GridFitType { private get; set; }

        [System.ComponentModel.CategoryAttribute("TextOptions")]
        public TextfieldType TextfieldType { private get; set; }

        public StyleSheet StyleSheet
        {
            private get { return styleSheet; }
            set { styleSheet = value; UpdateStyleSheet(); }
        }

        /// <summary>
        /// The getter always returns an empty format. Setting copies the format's fields into this
        /// field's properties and marks the text as HTML.
        /// </summary>
        public TextFormat TextFormat
        {
            private get { return default(TextFormat); }
            set { SetTextFormat(value); }
        }

        /// <summary>
        /// The id of the localized text shown (see Localized).
        /// </summary>
        public string LabelID { get; set; }

        /// <summary>
        /// A localized textfield shows the text of LabelID again each time the running world's
        /// language changes.
        /// </summary>
        public bool Localized
        {
            get { return localized; }
            set
            {
                if (localized == value)
                    return;
                localized = value;
                if (value)
                    LocalizationComponent.SubscribeLanguageUpdateHandler(LanguageChangedHandler);
                else
                    LocalizationComponent.UnsubscribeLanguageUpdateHandler(LanguageChangedHandler);
            }
        }

        private bool localized;

        private void LanguageChangedHandler(Culture? from, Culture to)
        {
            if (!string.IsNullOrEmpty(LabelID))
                Text = LocalizationComponent.Instance.GetText(LabelID);
        }

        public string HtmlText
        {
            get { return htmlText; }
            set
            {
                htmlText = value; HasHTMLText = true;
                if (nativeTextfield != null) { nativeTextfield.HtmlText = value; }
                FormatText();
            }
        }

        /// <summary>
        /// Shows the text in the style of that name of the field's style sheet (as HTML, the text
        /// in a span of that class).
        /// </summary>
        public void SetMultiStyle(string styleName)
        {
            MultiStyleRef = new MultiStyle(this, styleName);
            HtmlText = MultiStyleRef.HtmlOf(Text);
        }

        /// <summary>
        /// The multi-style SetMultiStyle gave the text (null before): its styles are filled by name.
        /// </summary>
        public MultiStyle MultiStyleRef { get; private set; }

        public virtual string Text
        {
            get { return text; }
            set
            {
                text = value; HasHTMLText = false;
                if (nativeTextfield != null) { nativeTextfield.Text = value; }
                FormatText();
            }
        }

        [System.ComponentModel.CategoryAttribute("TextMetrics")]
        public int Length { get { return nativeTextfield == null ? 0 : nativeTextfield.TextLength; } }

        [System.ComponentModel.CategoryAttribute("TextMetrics")]
        public int NumLines { get { return nativeTextfield == null ? 0 : nativeTextfield.LineCount; } }

        /// <summary>
        /// Set only by UpdateMetrics, in values multiplied by ContentScaleFactor.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("TextMetrics")]
        public int TextWidth { private set; get; }

        [System.ComponentModel.CategoryAttribute("TextMetrics")]
        public int TextHeight { private set; get; }

        /// <summary>
        /// For CENTER and RIGHT alignment, X moves by the change in bounds width so the text keeps
        /// its anchor. Example: bounds going from 200 to 160 give dx = 20 for CENTER and 40 for
        /// RIGHT. This branch reads Bounds, which needs the native field.
        /// </summary>
        public override float Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                if (this.Align == TextFormatAlign.LEFT)
                {
                    base.Width = value;
                }
                else
                {
                    var prevBounds = Bounds;

                    base.Width = value;

                    var currBounds = Bounds;
                    float dx = (prevBounds.Width - currBounds.Width) * 0.5f;

                    if (Align == TextFormatAlign.RIGHT)
                    {
                        dx *= 2.0f;
                    }

                    X = X + dx;
                }

                if (nativeTextfield != null)
                {
                    // Native size is in device pixels and truncated. Example: value 300, X 20 and
                    // factor 2 give 560.
                    nativeTextfield.Width = (int)((value - X) * (float)ContentScaleFactor);
                    UpdateMetrics();
                }
            }
        }

        /// <summary>
        /// Mirrors Width: with MIDDLE-style alignment Y moves by half the height change, and with
        /// BOTTOM by the whole change.
        /// </summary>
        public override float Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                if (this.VAlign == TextFormatVAlign.TOP)
                {
                    base.Height = value;
                }
                else
                {
                    var prevBounds = Bounds;

                    base.Height = value;

                    var currBounds = Bounds;
                    float dy = (prevBounds.Height - currBounds.Height) * 0.5f;

                    if (VAlign == TextFormatVAlign.BOTTOM)
                    {
                        dy *= 2.0f;
                    }

                    Y = Y + dy;
                }

                if (nativeTextfield != null)
                {
                    nativeTextfield.Height = (int)((value - Y) * (float)ContentScaleFactor);
                    UpdateMetrics();
                }
            }
        }

        /// <summary>
        /// Only entries whose exact type is GlowFilter are forwarded; subclasses and null entries
        /// are skipped. Nothing happens before nativeObject exists. A null array throws.
        /// </summary>
        public override Filter[] Filters
        {
            set
            {
                this.filters = value;
                if (nativeObject != null)
                {
                    for (int i = 0; i < value.Length; ++i)
                    {
                        if (value[i] != null)
                        {
                            if (value[i].GetType() == typeof(GlowFilter))
                            {
                                nativeObject.AddGlowFilter((GlowFilter)(value[i]));
                            }
                        }
                    }
                }
            }
        }

        /// Array of TextLineMetrics with information about the TextField's Line.
        [System.ComponentModel.CategoryAttribute("TextMetrics")]
        public TextLineMetrics[] LineMetrics { private set; get; }

        /// Array of Rectangle with boundaries for each char in TextField.
        [System.ComponentModel.CategoryAttribute("TextMetrics")]
        public Rectangle[] CharBoundaries { private set; get; }

        #endregion
        

        #region Events

        /// <summary>
        /// Handlers live in private delegate fields so this class can raise them directly.
        /// </summary>
        public event TextChangedDelegate TextChanged
        {
            add { m_textChangedDelegate += value; }
            remove { m_textChangedDelegate -= value; }
        }

        public event HyperlinkDelegate Hyperlink 
        {
			add { m_hyperlinkDelegate += value; }
		    remove { m_hyperlinkDelegate -= value; }
        } 
        #endregion

        #region Functions

        public NativeTextfield.SoftKeyboardType KeyboardType
        {
            set
            {
                if (nativeTextfield != null)
                {
                    nativeTextfield.KeyboardType = value;
                }
            }
        }
        /// <summary>
        /// The field subscribes to its own TextChanged. Focus hooks attach now if the field is
        /// already on a stage, otherwise when it is added to one.
        /// </summary>
        public Textfield()
        {
            IsTouchable = true;
            BlockBackButton = true;
            TextChanged += NativeTextfieldContentChanged;
            TouchTap += TouchTapHandler;
            if (Stage != null)
            {
                AddedToStageHandler(this, EventArgs.Empty);
            }
            else
            {
                this.AddedToStage += AddedToStageHandler;
            }
        }

        public Textfield(EditTextDefinition textDef) : this()
        {
            TextDefinition = textDef;
        }

        /// <summary>
        /// On a stage the field gets its native text field and lays its text out.
        /// Each call adds another FocusChanged handler to the current stage. On focus the soft
        /// keyboard switches to NativeTextfield's keyboard type; on losing focus it goes back to
        /// SYSTEM_AREA_TOUCH.
        /// </summary>
        private void AddedToStageHandler(Object sender, EventArgs e)
        {
            Stage stage = Stage;
            if (stage != null)
            {
                CheckNative("added to stage");
                stage.FocusChanged += (focusSender, focusChangedArgs) =>
                {
                    if (IsFocus == true)
                    {
                        HasFocus = true;
                        stage.ChangeKeyboard(nativeTextfield.KeyboardType);
                    }
                    else
                    {
                        stage.ChangeKeyboard(NativeTextfield.SoftKeyboardType.SYSTEM_AREA_TOUCH);
                        HasFocus = false;
                    }
                };
            }
        }

        /// <summary>
        /// Whether the field holds the focus; the native field takes the keyboard with it and lets
        /// it go without it.
        /// </summary>
        private bool HasFocus
        {
            get { return hasFocus; }
            set
            {
                hasFocus = value;
                if (nativeTextfield != null)
                {
                    nativeTextfield.SetFocus(value);
                }
            }
        }

        /// <summary>
        /// Creates the native text field once, when what needs it first asks, and hands it the
        /// text.
        /// </summary>
        private void CheckNative(string what)
        {
            if (nativeTextfield == null)
            {
                Log.Debug("TextField " + Name + ": native field made for " + what);
                nativeTextfield = new NativeTextfield();
                nativeTextfield.Init();
                nativeTextfield.Width = (int)(Width * ContentScaleFactor);
                nativeTextfield.Height = (int)(Height * ContentScaleFactor);
                nativeTextfield.ContentChanged += (nativeSender, args) => m_textChangedDelegate?.Invoke(this, EventArgs.Empty);
                InitData();
            }
        }

        /// <summary>
        /// tf must not be null. Its color goes to TextColor32, which takes precedence over
        /// TextColor when displayed.
        /// </summary>
        private void SetTextFormat(TextFormat tf)
        {
            this.HasHTMLText = true;

            TextColor32 = new Color32(tf.Color);
            FontName = tf.FontName;
            FontSize = tf.FontSize;
            Align = tf.Align;
            BlockIndent = tf.BlockIndent;
            Bold = tf.Bold;
            Indent = tf.Indent;
            Italic = tf.Italic;
            Leading = tf.Leading;
            LeftMargin = tf.LeftMargin;
            LetterSpacing = tf.LetterSpacing;
            RightMargin = tf.RightMargin;
            FormatText();
        }

        /// <summary>
        /// Alignment is set to LEFT and TOP before Width and Height are assigned, so those setters
        /// skip the branch that reads Bounds.
        /// </summary>
        private EditTextDefinition TextDefinition
        {
            set
            {
                this.Align = TextFormatAlign.LEFT;
                this.VAlign = TextFormatVAlign.TOP;

                AppendNoScale = true;

                this.TextColor32 = value.BorderColor;

                this.Leading = 0;
                this.LetterSpacing = 0;

                this.DisplayAsPassword = value.Password;
                this.Multiline = value.Multiline;
                this.WordWrap = false;

                // Bounds are in twips and converted to pixels here. Example: xMin 200, xMax 2200
                // and a scale of 0.05 give X 10 and Width 100.
                this.X = value.bounds.xMin * GameApp.ScreenScaleTwipsToPixel;
                this.Y = value.bounds.yMin * GameApp.ScreenScaleTwipsToPixel;
                this.Width = (value.bounds.xMax * GameApp.ScreenScaleTwipsToPixel) - (value.bounds.xMin * GameApp.ScreenScaleTwipsToPixel);
                this.Height = (value.bounds.yMax * GameApp.ScreenScaleTwipsToPixel) - (value.bounds.yMin * GameApp.ScreenScaleTwipsToPixel);
            }
        }

        public Rectangle Bounds
        {
            get
            {
                CheckNative("get Bounds");
                return nativeTextfield.Bounds;
            }
        }

        private void InitData()
        {
            UpdateStyleSheet();
            FormatText();
        }
        
        private void UpdateStyleSheet()
        {
            if (this.styleSheet != null)
            {
                nativeTextfield?.SetStyleSheet(this.styleSheet.Css);
            }
        }

        /// <summary>
        /// Hands the text and its format to the native field, which lays it out, then reads the
        /// layout back; a password shows one '*' a character. Nothing happens before the native
        /// field exists.
        /// </summary>
        private void FormatText(bool forceFormat = false)
        {
            if (nativeTextfield == null)
                return;
            string content = (HasHTMLText ? htmlText : text) ?? string.Empty;
            if (DisplayAsPassword)
                content = new string('*', content.Length);
            IntPtr textPtr = Marshal.StringToCoTaskMemUTF8(content);
            IntPtr fontPtr = Marshal.StringToCoTaskMemUTF8(FontName ?? string.Empty);
            try
            {
                TextfieldData data = new TextfieldData();
                data.Text = textPtr;
                data.FontName = fontPtr;
                data.IsHtml = HasHTMLText;
                data.FontSize = FontSize;
                data.Color = TextColor32 != default ? TextColor32.UIntColor() : TextColor;
                data.Align = (int)Align;
                data.VAlign = (int)VAlign;
                data.Leading = Leading;
                data.LetterSpacing = LetterSpacing;
                data.Width = Width;
                data.Height = Height;
                data.Multiline = Multiline;
                data.WordWrap = WordWrap;
                data.MaxLines = MaxLines;
                nativeTextfield.bold = (this.Bold);
                nativeTextfield.italic = (this.Italic);
                nativeTextfield.IsPasswordDisabled = !DisplayAsPassword;
                unsafe { nativeTextfield.SetData((IntPtr)(&data)); }
            }
            finally
            {
                Marshal.FreeCoTaskMem(textPtr);
                Marshal.FreeCoTaskMem(fontPtr);
            }
            innerPropertiesChanged = false;
            UpdateMetrics();
        }
        /// <summary>
        /// Measures at the current width in device pixels. Callers must ensure nativeTextfield
        /// exists.
        /// Text that spills out of the field is then dealt with as AntiSpillType says.
        /// </summary>
        private void UpdateMetrics()
        {
            var size = nativeTextfield.GetTextSizeForWidth((int)(Width * ContentScaleFactor), FontSize);

            TextWidth = (int)(size.Width * ContentScaleFactor);
            TextHeight = (int)(size.Height * ContentScaleFactor);
            if (m_antiSpillType != AntiSpillType.NONE && TextWidth > Width)
            {
                AntiSpill.Process(this);
            }
        }
        /// <summary>
        /// Hidden fields return before the native field is created or updated. The initial native
        /// position comes from base X and Y; later frames take it from the pushed matrix.
        /// Native positions and sizes are in device pixels: stage pixels times the stage's contents
        /// scale factor.
        /// </summary>
        internal override void DoDisplay(DisplayParams displayParams)
        {
            if (Visible == false)
                return;

            if (nativeTextfield == null)
            {
                nativeTextfield = new NativeTextfield();
                nativeTextfield.TargetTopLeftX = (int)(base.X * ContentScaleFactor);
                nativeTextfield.TargetTopLeftY = (int)(base.Y * ContentScaleFactor);
                nativeTextfield.Width = (int)(Width * ContentScaleFactor);
                nativeTextfield.Height = (int)(Height * ContentScaleFactor);
                nativeTextfield.FontId = 0xFFFFFFFF;
                nativeTextfield.Text = this.Text;
                nativeTextfield.WordWrap = this.WordWrap;
                nativeTextfield.Multiline = this.Multiline;
                nativeTextfield.bold = (this.Bold);
                nativeTextfield.italic = (this.Italic);
                nativeTextfield.Id = new UInt32[(int)NativeTextfield.IndexType.NUM_TYPES];
                for (int i = 0; i < (int)NativeTextfield.IndexType.NUM_TYPES; i++)
                {
                    nativeTextfield.Id[i] = 0;
                }
            }

            if (nativeTextfield != null)
            {
                nativeTextfield.Update();
            }

            // Tag 254 updates the native field but skips coloring, positioning and drawing.
            if (Tag is 254)
                return;

            if (nativeObject.Visible)
            {
                // Push is paired with the Pop at the end of this block; both happen only when the
                // native object is visible.
                var m = displayParams.Push().Concat(Bounds.Matrix);

                uint color = TextColor;

                // A set TextColor32 overrides TextColor.
                if (TextColor32 != default)
                {
                    color = TextColor32.UIntColor();
                }

                if (nativeTextfield != null)
                {
                    nativeTextfield.color = color;
                    nativeTextfield.TargetTopLeftX = (int)(m.X * ContentScaleFactor);
                    nativeTextfield.TargetTopLeftY = (int)(m.Y * ContentScaleFactor);
                    // When password masking applies, one '*' is written per character, so "abc"
                    // becomes "***". Empty or null text leaves res null.
                    if (nativeTextfield.IsPasswordDisabled)
                    {
                        nativeTextfield.content_text = this.Text;
                    }
                    else
                    {
                        string res = null;
                        for (int x = 0; this.Text != null && x < this.Text.Length; x++)
                        {
                            res += '*';
                        }
                        nativeTextfield.content_text = res;
                    }
                    nativeTextfield.Display();
                }

                displayParams.Pop();
            }
        }

        private void ActivateHandler(Object sender, Event e)
        {
        }
        private void DeactivateHandler(Object sender, Event e)
        {
        }
        /// <summary>
        /// A tap on a link of the text raises Hyperlink with its address.
        /// </summary>
        private void TouchTapHandler(Object sender, TouchEventArgs touchEvent)
        {
            Logger.Trace("TextField " + Tag + " ,TouchTapHandler ");
            if (nativeTextfield == null)
                return;
            Vector2 local = new Vector2(touchEvent.LocationInStage.X - WorldBounds.X, touchEvent.LocationInStage.Y - WorldBounds.Y);
            string hyperlink = nativeTextfield.GetHyperlink(local.X, local.Y);
            if (hyperlink != null && m_hyperlinkDelegate != null)
            {
                m_hyperlinkDelegate(this, new HyperlinkEventArgs(hyperlink));
            }
        }
        #endregion Functions

        /// <summary>
        /// The native field is released later on LateUpdateQueue, so it can still exist after
        /// base.Dispose returns. Nulling it inside the delegate stops a second release.
        /// </summary>
        public override void Dispose()
        {
            LateUpdateQueue.EnqueueSafe(delegate
            {
                if (nativeTextfield != null)
                {
                    nativeTextfield.Dispose();
                    nativeTextfield = null;
                }
            });

            if (HasBorder == true)
            {
                HasBorder = false;
            }
            base.Dispose();
        }
        /// <summary>
        /// Sets the flag and lays the text out again; before the native field exists the flag
        /// waits for the next display.
        /// </summary>
        public override void InnerPropertyChanged(Object innerObject)
        {
            innerPropertiesChanged = true;
            FormatText();
        }

        /// <summary>
        /// An inner property (a font size, ...) changed since the text was last laid out.
        /// </summary>
        private bool innerPropertiesChanged;
        private void NativeTextfieldContentChanged(Object sender, EventArgs e)
        {
            LateUpdateQueue.EnqueueSafe(delegate
            {
                if (nativeTextfield != null)
                {
                    UpdateMetrics();
                }
            });
        }

        #region IFastAccess Members
        private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>(2, FastTokenKey.Comparer)
        {
        };

        void Aspects.IFastAccess.SetFastValue(int token, int level, Object value)
        {
            switch (token)
            {
            }
        }
        #endregion
    }

    /// <summary>
    /// The layout the native field gives back: the size of the text, its lines and characters.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct TextfieldMetrics
    {
        public int Width;
        public int Height;
        public int NumLines;
        public int Length;
    }

    /// <summary>
    /// The text and format handed to the native field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct TextfieldData
    {
        public IntPtr Text;
        public IntPtr FontName;
        [MarshalAs(UnmanagedType.U1)] public bool IsHtml;
        [MarshalAs(UnmanagedType.U1)] public bool Multiline;
        [MarshalAs(UnmanagedType.U1)] public bool WordWrap;
        public int FontSize;
        public uint Color;
        public int Align;
        public int VAlign;
        public int Leading;
        public int LetterSpacing;
        public int MaxLines;
        public float Width;
        public float Height;
    }

    /// <summary>
    /// Fields are private, and there is no constructor or setter, so every instance reads all
    /// zeros.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public struct TextLineMetrics
    {
        private float ascent;
        private float descent;
        private float x;
        private float y;
        private float width;
        private float height;
        private int charIndex;
        private int charCount;

        public float Ascent
        {
            get { return ascent; }
        }

        public float Descent
        {
            get { return descent; }
        }

        public float X
        {
            get { return x; }
        }

        public float Y
        {
            get { return y; }
        }

        public float Width
        {
            get { return width; }
        }

        public float Height
        {
            get { return height; }
        }

        public int CharIndex
        {
            get { return charIndex; }
        }

        public int CharCount
        {
            get { return charCount; }
        }
    }
}
