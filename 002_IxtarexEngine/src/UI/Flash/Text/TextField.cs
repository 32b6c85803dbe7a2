using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.Util;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.Graphics;
using Logger = Ixtarex.Engine.Log.Log;

namespace Ixtarex.Engine.UI.Flash.Text
{
    /// <summary>
    /// Backed by a NativeTextfield that is created on the first visible DoDisplay. Until then,
    /// Text, HtmlText and KeyboardType drop their values, and Length and NumLines report 0.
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

        private bool hasFocus;

        private float height;
        private bool autoHeight;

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
        public int FontSize { private get; set; }

        [System.ComponentModel.CategoryAttribute("TextFormat")]
        public TextFormatAlign Align { private get; set; }

        [System.ComponentModel.CategoryAttribute("TextFormat")]
        public TextFormatVAlign VAlign { private get; set; }

        [System.ComponentModel.CategoryAttribute("TextFormat")]
        public int Leading { private get; set; }

        [System.ComponentModel.CategoryAttribute("TextFormat")]
        public int LetterSpacing { private get; set; }

        [System.ComponentModel.CategoryAttribute("TextOptions")]
        public bool DisplayAsPassword { private get; set; }

        [System.ComponentModel.CategoryAttribute("TextOptions")]
        public bool Multiline { private get; set; }

        [System.ComponentModel.CategoryAttribute("TextOptions")]
        public bool WordWrap { private get; set; }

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
            set { UpdateStyleSheet(); styleSheet = value; }
        }

        /// <summary>
        /// The getter always returns null. Setting copies the format's fields into this field's
        /// properties and marks the text as HTML.
        /// </summary>
        public TextFormat TextFormat
        {
            private get { return null; }
            set { SetTextFormat(value); }
        }

        public string HtmlText
        {
            private get { return null; }
            set { if (nativeTextfield != null) { nativeTextfield.HtmlText = value; } }
        }

        public virtual string Text
        {
            private get { return null; }
            set { if (nativeTextfield != null) { nativeTextfield.Text = value; } }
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
                    float dx = (prevBounds.width - currBounds.width) * 0.5f;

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
                    nativeTextfield.Width = (int)((value - X) * (float)GoogleAnalytic.ContentScaleFactor);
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
                    float dy = (prevBounds.height - currBounds.height) * 0.5f;

                    if (VAlign == TextFormatVAlign.BOTTOM)
                    {
                        dy *= 2.0f;
                    }

                    Y = Y + dy;
                }

                if (nativeTextfield != null)
                {
                    nativeTextfield.Height = (int)((value - Y) * (float)GoogleAnalytic.ContentScaleFactor);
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
            if (stage != null)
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
        /// Each call adds another FocusChanged handler to the current stage. On focus the soft
        /// keyboard switches to NativeTextfield's keyboard type; on losing focus it goes back to
        /// SYSTEM_AREA_TOUCH.
        /// </summary>
        private void AddedToStageHandler(Object sender, EventArgs e)
        {
            if (stage != null)
            {
                stage.FocusChanged += (focusSender, focusChangedArgs) =>
                {
                    if (IsFocus == true)
                    {
                        HasFocus = true;
                        stage.ChangeKeyboard(NativeTextfield.KeyboardType);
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
        /// tf must not be null. Its color goes to TextColor32, which takes precedence over
        /// TextColor when displayed.
        /// </summary>
        private void SetTextFormat(TextFormat tf)
        {
            this.HasHTMLText = true;

            TextColor32 = new Color32(tf.Color);
            FontName = tf.Font;
            FontSize = tf.Size;
            Align = tf.Align;
            BlockIndent = tf.BlockIndent;
            Bold = tf.Bold;
            Indent = tf.Indent;
            Italic = tf.Italic;
            Leading = tf.Leading;
            LeftMargin = tf.LeftMargin;
            LetterSpacing = tf.LetterSpacing;
            RightMargin = tf.RightMargin;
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
                var res = nativeTextfield.Bounds;
                return res;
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
            }
        }

        private void FormatText(bool forceFormat = false)
        {
        }
        /// <summary>
        /// Measures at the current width in device pixels. Callers must ensure nativeTextfield
        /// exists.
        /// </summary>
        private void UpdateMetrics()
        {
            var size = nativeTextfield.GetTextSizeForWidth((int)(Width * GoogleAnalytic.ContentScaleFactor), (int)FontSize);

            TextWidth = (int)(size.width * GoogleAnalytic.ContentScaleFactor);
            TextHeight = (int)(size.height * GoogleAnalytic.ContentScaleFactor);
        }
        /// <summary>
        /// Hidden fields return before the native field is created or updated. The initial native
        /// position comes from base X and Y; later frames take it from the pushed matrix.
        /// </summary>
        internal override void DoDisplay(DisplayParams displayParams)
        {
            if (Visible == false)
                return;

            if (nativeTextfield == null)
            {
                nativeTextfield = new NativeTextfield();
                nativeTextfield.TargetTopLeftX = (int)(base.X * GoogleAnalytic.ContentScaleFactor);
                nativeTextfield.TargetTopLeftY = (int)(base.Y * GoogleAnalytic.ContentScaleFactor);
                nativeTextfield.Width = (int)(Width * GoogleAnalytic.ContentScaleFactor);
                nativeTextfield.Height = (int)(Height * GoogleAnalytic.ContentScaleFactor);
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
            if (Tag == 254)
                return;

            if (nativeObject.Visible)
            {
                // Push is paired with the Pop at the end of this block; both happen only when the
                // native object is visible.
                var m = displayParams.Push().Concat(Bounds.Matrix);

                uint thecolor = TextColor;

                // A set TextColor32 overrides TextColor.
                if (TextColor32 != null)
                {
                    thecolor = TextColor32.UIntColor();
                }

                if (nativeTextfield != null)
                {
                    nativeTextfield.color = thecolor;
                    nativeTextfield.TargetTopLeftX = (int)(m.X * GoogleAnalytic.ContentScaleFactor);
                    nativeTextfield.TargetTopLeftY = (int)(m.Y * GoogleAnalytic.ContentScaleFactor);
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
        private void TouchTapHandler(Object sender, TouchEventArgs touchEvent)
        {
            Logger.Trace("TextField " + Tag + " ,TouchTapHandler ");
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
        /// Only sets the flag; nothing is rebuilt here.
        /// </summary>
        public override void InnerPropertyChanged(Object innerObject)
        {
            innerProperiesChanged = true;
        }
        private void NativeTextfieldContentChanged(Object sender, EventArgs e)
        {
            LateUpdateQueue.EnqueueSafe(delegate
            {
                if (nativeTextfield != null)
                {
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
