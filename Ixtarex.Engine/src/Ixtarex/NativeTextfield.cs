/*
 * Wraps a native text field object reached through P/Invoke into code linked into the process
 * itself. Each instance creates its native object in the constructor and records the pointer in a
 * static map. Native code reports content changes through one static callback, registered by the
 * static constructor, which finds the wrapper in that map and raises ContentChanged. Layout
 * queries fill a metrics struct on the stack, while box position, size, colour and display text
 * live in managed properties sent only by Update or Display. Dispose clears the change handlers,
 * destroys the native object and unregisters it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Ixtarex.Templates;

#pragma warning disable CS0109 // Member does not hide an inherited member; new keyword is not required
#pragma warning disable CA1707 // Identifiers should not contain underscores
#pragma warning disable CA1069 // Allow enum value duplicates for magic numbers
#pragma warning disable CA1031 // Disable catching general exceptions
#pragma warning disable CA1401 // Disable check for accesible of fields in interop types

namespace Ixtarex
{
    namespace Engine
    {
        public class NativeTextfield : IDisposable, INativeReference
        {
            /// <summary>
            /// These are the ContentChanged handlers. They are set to null when the field is
            /// disposed, so none is called afterwards.
            /// </summary>
            private EventHandler contentChanged;

            /// <summary>
            /// Lets the static callback find the wrapper for a native pointer. It holds each
            /// wrapper strongly, so a field stays alive until Dispose removes its entry.
            /// </summary>
            private static Dictionary<System.IntPtr, NativeTextfield> instanceMap = new Dictionary<System.IntPtr, NativeTextfield>();

            /// <summary>
            /// The delegate is kept in a static field so it is not garbage collected while native
            /// code holds its function pointer.
            /// </summary>
            private static NativeTextfield.ContentChangedFunction OnEmitterStateChangedDelegate;

            [TemplateIgnore(true)]
            private System.IntPtr self;

            private Action disposingHandler;
            private bool autoDestroy;
            private bool disposed;

            [DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl,
                EntryPoint="NativeTextfield_Destruct")]
            private static extern void NativeTextfield_Destruct(global::System.IntPtr self);

            [DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl,
                EntryPoint="NativeTextfield_Construct")]
            private static extern global::System.IntPtr NativeTextfield_Construct();

            [DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl,
                EntryPoint="NativeTextfield_SetContentChangedDelegate")]
            private static extern void NativeTextfield_SetContentChangedDelegate(NativeTextfield.ContentChangedFunction contentChangedDelegate);

            [DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl,
                EntryPoint="NativeTextfield_Init")]
            private static extern void NativeTextfield_Init(global::System.IntPtr self);

            [DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl,
                EntryPoint="NativeTextfield_SetData")]
            private static extern void NativeTextfield_SetData(global::System.IntPtr self, global::System.IntPtr data);

            [DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl,
                EntryPoint="NativeTextfield_SetStyleSheet")]
            private static extern void NativeTextfield_SetStyleSheet(global::System.IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string css);

            [DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl,
                EntryPoint="NativeTextfield_GetMetrics")]
            private static extern void NativeTextfield_GetMetrics(global::System.IntPtr self, global::System.IntPtr metrics);

            /// <summary>
            /// The bool results of these imports are marshalled as one byte (U1) rather than the
            /// four-byte default.
            /// </summary>
            [DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl,
                EntryPoint="NativeTextfield_GetLineMetrics")]
            [return: MarshalAsAttribute(UnmanagedType.U1)]
            private static extern bool NativeTextfield_GetLineMetrics(global::System.IntPtr self, int line, global::System.IntPtr lineMetrics);

            [DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl,
                EntryPoint="NativeTextfield_GetCharBoundaries")]
            [return: MarshalAsAttribute(UnmanagedType.U1)]
            private static extern bool NativeTextfield_GetCharBoundaries(global::System.IntPtr self, int charIndex, global::System.IntPtr bound);

            [DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl,
                EntryPoint="NativeTextfield_SetFocus")]
            private static extern void NativeTextfield_SetFocus(global::System.IntPtr self, [MarshalAs(UnmanagedType.U1)] bool hasFocus);

            [DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl,
                EntryPoint="NativeTextfield_GetHyperlink")]
            private static extern global::System.IntPtr NativeTextfield_GetHyperlink(global::System.IntPtr self, float x, float y);

            [DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl,
                EntryPoint="NativeTextfield_AddFilter")]
            private static extern void NativeTextfield_AddFilter(global::System.IntPtr self, global::System.IntPtr fParams, global::System.IntPtr bParams, int Id);

            [DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl,
                EntryPoint="NativeTextfield_RemoveFilters")]
            private static extern void NativeTextfield_RemoveFilters(global::System.IntPtr self);

            [DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl,
                EntryPoint="NativeTextfield_PreloadGlyphs")]
            [return: MarshalAsAttribute(UnmanagedType.U1)]
            private static extern bool NativeTextfield_PreloadGlyphs(global::System.IntPtr self);

            [DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl,
                EntryPoint="NativeTextfield_SetGlyphTransforms")]
            private static extern void NativeTextfield_SetGlyphTransforms(global::System.IntPtr self, global::System.IntPtr list);

            [DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl,
                EntryPoint="NativeTextfield_GetKeyboardType")]
            private static extern global::Ixtarex.Engine.NativeTextfield.SoftKeyboardType NativeTextfield_GetKeyboardType(global::System.IntPtr self);

            [DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl,
                EntryPoint="NativeTextfield_SetKeyboardType")]
            private static extern void NativeTextfield_SetKeyboardType(global::System.IntPtr self, global::Ixtarex.Engine.NativeTextfield.SoftKeyboardType type);

            [DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl,
                EntryPoint="NativeTextfield_SetBold")]
            private static extern void NativeTextfield_SetBold(global::System.IntPtr self, [MarshalAs(UnmanagedType.U1)] bool bold);

            [DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl,
                EntryPoint="NativeTextfield_SetItalic")]
            private static extern void NativeTextfield_SetItalic(global::System.IntPtr self, [MarshalAs(UnmanagedType.U1)] bool italic);

            [DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl,
                EntryPoint="NativeTextfield_IsKeyboardVisible")]
            [return: MarshalAsAttribute(UnmanagedType.U1)]
            private static extern bool NativeTextfield_IsKeyboardVisible(global::System.IntPtr self);

            [DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl,
                EntryPoint="NativeTextfield_SetTarget")]
            private static extern void NativeTextfield_SetTarget(global::System.IntPtr self, int x, int y, int width, int height);

            /// <summary>
            /// The text is marshalled as UTF-8, whereas SetStyleSheet's css goes as LPStr.
            /// </summary>
            [DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl,
                EntryPoint="NativeTextfield_Display")]
            private static extern void NativeTextfield_Display(global::System.IntPtr self, uint color, [MarshalAs(UnmanagedType.LPUTF8Str)] string text);

            [DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl,
                EntryPoint="NativeTextfield_GetTextSizeForWidth")]
            private static extern void NativeTextfield_GetTextSizeForWidth(global::System.IntPtr self, int width, int fontSize, global::System.IntPtr size);

            /// <summary>
            /// This is the native callback's signature; it receives the native pointer of the field
            /// whose content changed.
            /// </summary>
            public delegate void ContentChangedFunction(System.IntPtr instance);

            public event System.EventHandler ContentChanged
            {
                add => contentChanged += value;
                remove => contentChanged -= value;
            }

            /// <summary>
            /// The members are declared out of numeric order; only their values matter across the
            /// native boundary.
            /// </summary>
            public enum SoftKeyboardType
            {
                Default = 0,
                Number = 1,
                SYSTEM_AREA_TOUCH = 3,
                URL = 2
            }

            static NativeTextfield()
            {
                // This runs once, before the type is first used, so every field shares this single
                // native registration.
                OnEmitterStateChangedDelegate = ContentChangedDelegate;
                NativeTextfield_SetContentChangedDelegate(OnEmitterStateChangedDelegate);
            }

            public NativeTextfield()
            {
                // The native object is created and registered in the map before Disposing is
                // hooked, so a change callback can reach this wrapper from here on.
                InitSelf(NativeTextfield_Construct());
                Disposing += NativeTextfield_Disposing;
            }

            void NativeTextfield_Disposing()
            {
                contentChanged = null;
            }

            void OnContentChanged()
            {
                var handler = contentChanged;
                // The handler list is copied to a local so it cannot change between the null check
                // and the call. The sender is this wrapper and the event args are null.
                if (handler != null)
                    handler(this, null);
            }

            /// <summary>
            /// The attribute lets the ahead-of-time compiler produce a native-callable entry for
            /// this static method.
            /// </summary>
            [MonoTouch.MonoPInvokeCallback(typeof(NativeTextfield.ContentChangedFunction))]
            private static void ContentChangedDelegate(System.IntPtr instance)
            {
                NativeTextfield target;
                // A pointer with no wrapper is ignored. For example, after Dispose has
                // unregistered a field, a late callback for its pointer finds nothing and returns.
                if (!instanceMap.TryGetValue(instance, out target) || target == null)
                    return;

                target.OnContentChanged();
            }

            [TemplateIgnore(true)]
            System.IntPtr INativeReference.Self
            {
                get { return self; }
            }

            protected event Action Disposing
            {
                add => disposingHandler += value;
                remove => disposingHandler -= value;
            }

            /// <summary>
            /// With autoDestroy false, the native object's destruction is left to its owner, and
            /// Dispose only unregisters it.
            /// </summary>
            protected void InitSelf(System.IntPtr _self, bool autoDestroy = true)
            {
                self = _self;
                this.autoDestroy = autoDestroy;
                instanceMap[_self] = this;
            }

            void CloseHandle()
            {
                if (self == System.IntPtr.Zero)
                    return;
                // The entry is removed before the pointer is zeroed, because the map is keyed by
                // it.
                instanceMap.Remove(self);
                self = System.IntPtr.Zero;
            }

            void IDisposable.Dispose()
            {
                Dispose();
            }

            public void Dispose()
            {
                // Only an explicit Dispose releases the native object and removes the map entry.
                Dispose2(true);
                GC.SuppressFinalize(this);
            }

            protected virtual void Dispose2(bool disposing)
            {
                // A zero handle means the field was never bound or is already closed, so a second
                // Dispose does nothing.
                if (self == System.IntPtr.Zero)
                    return;

                if (!disposed)
                {
                    // Disposing handlers, including NativeTextfield_Disposing, run while the
                    // native object still exists.
                    var handler = disposingHandler;
                    if (handler != null)
                        handler();

                    if (autoDestroy)
                        NativeTextfield_Destruct(self);
                    // Unregistering happens only after Destruct. The change handlers were cleared
                    // just before, so a callback fired during destruction reaches no handler.
                    CloseHandle();
                    disposed = true;
                }
            }

            /// <summary>
            /// This calls the same native Init as the public Init method.
            /// </summary>
            protected virtual void ConstructNative()
            {
                NativeTextfield_Init(self);
            }

            /// <summary>
            /// This goes to the same native setter the static constructor uses, so it affects every
            /// field, not just this one. The caller must keep the delegate referenced for as long
            /// as native code may call it.
            /// </summary>
            public static void SetContentChangedDelegate(NativeTextfield.ContentChangedFunction contentChangedDelegate)
            {
                {
                    NativeTextfield_SetContentChangedDelegate(contentChangedDelegate);
                }
            }

            public void Init()
            {
                {
                    NativeTextfield_Init(self);
                }
            }

            public void SetData(System.IntPtr data)
            {
                {
                    var __arg0 = data;
                    NativeTextfield_SetData(self, __arg0);
                }
            }

            public void SetStyleSheet(string css)
            {
                {
                    var __arg0 = css;
                    NativeTextfield_SetStyleSheet(self, __arg0);
                }
            }

            public void GetMetrics(System.IntPtr metrics)
            {
                {
                    var __arg0 = metrics;
                    NativeTextfield_GetMetrics(self, __arg0);
                }
            }

            /// <summary>
            /// The number of characters of the laid-out text, as the metrics give it.
            /// </summary>
            public unsafe int TextLength
            {
                get
                {
                    // Each read makes a full native metrics query into a struct on the stack, so
                    // reading several of these properties costs one query per read.
                    var metrics = new UI.Flash.Text.TextfieldMetrics();
                    GetMetrics((System.IntPtr)(&metrics));
                    return metrics.Length;
                }
            }

            /// <summary>
            /// The laid-out text in the field's own space: its size, as the metrics give it.
            /// </summary>
            public unsafe UI.Flash.Geom.Rectangle Bounds
            {
                get
                {
                    var metrics = new UI.Flash.Text.TextfieldMetrics();
                    GetMetrics((System.IntPtr)(&metrics));
                    // The origin is always 0,0; only the width and height come from the metrics.
                    return new UI.Flash.Geom.Rectangle(0, 0, metrics.Width, metrics.Height);
                }
            }

            /// <summary>
            /// The size the field's text takes laid out at that width and font size (in device
            /// pixels); the field keeps its own layout.
            /// </summary>
            public unsafe UI.Flash.Geom.Rectangle GetTextSizeForWidth(int width, int fontSize)
            {
                var metrics = new UI.Flash.Text.TextfieldMetrics();
                NativeTextfield_GetTextSizeForWidth(self, width, fontSize, (System.IntPtr)(&metrics));
                return new UI.Flash.Geom.Rectangle(0, 0, metrics.Width, metrics.Height);
            }

            /// <summary>
            /// The number of lines of the laid-out text, as the metrics give it.
            /// </summary>
            public unsafe int LineCount
            {
                get
                {
                    var metrics = new UI.Flash.Text.TextfieldMetrics();
                    GetMetrics((System.IntPtr)(&metrics));
                    return metrics.NumLines;
                }
            }

            public void Render(RenderNativeData data)
            {
                if (data == null)
                    throw new ArgumentNullException("data", "Cannot be null because it is a C++ reference (&).");
                // The render data's native pointer is taken through INativeReference after the
                // null check.
                var __ptrdata = ((INativeReference) data).Self;
                {
                    var __arg0 = __ptrdata;
                    Ixtarex.Engine.Render.Internal.NativeTextfieldRender(self, __arg0);
                }
            }

            /// <summary>
            /// The address of the link at a point of the field (pixels from its top left); null
            /// where there is none.
            /// </summary>
            public string GetHyperlink(float x, float y)
            {
                // PtrToStringUTF8 copies the native bytes up to the first null into a new managed
                // string.
                return Marshal.PtrToStringUTF8(NativeTextfield_GetHyperlink(self, x, y));
            }

            public void SetFocus([MarshalAs(UnmanagedType.U1)] bool hasFocus)
            {
                {
                    // The byte round trip yields the same bool, and the import marshals it as one
                    // byte.
                    var __arg0 = hasFocus ? (byte)1 : (byte)0;
                    NativeTextfield_SetFocus(self, __arg0 != 0);
                }
            }

            public void AddFilter(System.IntPtr fParams, System.IntPtr bParams, int Id)
            {
                {
                    var __arg0 = fParams;
                    var __arg1 = bParams;
                    var __arg2 = Id;
                    // fParams and bParams are raw pointers whose layout depends on Id;
                    // AddGlowFilter shows the layout for GlowFilterId.
                    NativeTextfield_AddFilter(self, __arg0, __arg1, __arg2);
                }
            }

            /// <summary>
            /// The id that AddFilter gives a glow.
            /// </summary>
            public const int GlowFilterId = 1;

            /// <summary>
            /// Draws the text through a glow: its colour (red, green, blue, alpha, each 0 to 1) and
            /// strength are the float parameters, its inner switch the bool one.
            /// </summary>
            public unsafe void AddGlowFilter(UI.Flash.Filters.GlowFilter filter)
            {
                Color32 color = filter.Color;
                // The stack buffers are valid only until AddGlowFilter returns, so native code has
                // to be done with them by then. The float layout is red, green, blue and alpha at
                // indices 0 to 3, then strength at 4. Each colour byte is scaled by 1/255, so 255
                // gives 1.0 and 128 gives about 0.502.
                float* fParams = stackalloc float[5];
                fParams[0] = color.R / 255f;
                fParams[1] = color.G / 255f;
                fParams[2] = color.B / 255f;
                fParams[3] = color.A / 255f;
                fParams[4] = filter.Strength;
                byte* bParams = stackalloc byte[1];
                // The inner-glow switch is passed as a single byte, 1 or 0.
                bParams[0] = (byte)(filter.InnerGlow ? 1 : 0);
                AddFilter((System.IntPtr)fParams, (System.IntPtr)bParams, GlowFilterId);
            }

            public void RemoveFilters()
            {
                {
                    // This removes every filter on the field; nothing here removes a single filter
                    // by id.
                    NativeTextfield_RemoveFilters(self);
                }
            }

            public void SetGlyphTransforms(System.IntPtr list)
            {
                {
                    var __arg0 = list;
                    NativeTextfield_SetGlyphTransforms(self, __arg0);
                }
            }

            /// <summary>
            /// The enum is passed to native code by its numeric value.
            /// </summary>
            public NativeTextfield.SoftKeyboardType KeyboardType
            {
                get
                {
                    return NativeTextfield_GetKeyboardType(self);
                }
                set
                {
                    var arg0 = value;
                    NativeTextfield_SetKeyboardType(self, arg0);
                }
            }

            /// <summary>
            /// Write-only. The text is drawn in the bold face of its font; the next SetData lays it
            /// out so.
            /// </summary>
            public bool bold
            {
                set
                {
                    NativeTextfield_SetBold(self, value);
                }
            }

            /// <summary>
            /// Write-only. The text is drawn in the italic face of its font; the next SetData lays
            /// it out so.
            /// </summary>
            public bool italic
            {
                set
                {
                    NativeTextfield_SetItalic(self, value);
                }
            }

            /// <summary>
            /// The native draw resources of a field, one id each in Id (0 until the renderer gives
            /// one).
            /// </summary>
            public enum IndexType
            {
                TEXT,
                FILTERS,
                /// <summary>
                /// NUM_TYPES is not a resource. Its value, 2, equals the count of the members
                /// before it, so it sizes an array indexed by this enum.
                /// </summary>
                NUM_TYPES
            }

            /// <summary>
            /// Nothing in this class allocates the array, so it stays null until assigned.
            /// </summary>
            public uint[] Id { get; set; }

            /// <summary>
            /// Where the field's top left is drawn, in device pixels; Update hands it on.
            /// </summary>
            public int TargetTopLeftX { get; set; }

            public int TargetTopLeftY { get; set; }

            /// <summary>
            /// The size of the field's box, in device pixels; Update hands it on.
            /// </summary>
            public int Width { get; set; }

            public int Height { get; set; }

            /// <summary>
            /// The font the text is drawn in; 0xFFFFFFFF for the default font.
            /// </summary>
            public uint FontId { get; set; }

            /// <summary>
            /// Text, HtmlText, WordWrap and Multiline are managed state only; setting them makes no
            /// native call here.
            /// </summary>
            public string Text { get; set; }

            /// <summary>
            /// The field's text as HTML, when it was set as such.
            /// </summary>
            public string HtmlText { get; set; }

            public bool WordWrap { get; set; }

            public bool Multiline { get; set; }

            /// <summary>
            /// Whether the field is drawn (see Display).
            /// </summary>
            public bool Visible { get; set; } = true;

            /// <summary>
            /// False for a password field, whose characters are drawn as '*'.
            /// </summary>
            public bool IsPasswordDisabled { get; set; } = true;

            /// <summary>
            /// The colour (0xAARRGGBB) and text Display draws.
            /// </summary>
            public uint color { get; set; }

            /// <summary>
            /// This is the text Display sends, and it is separate from Text and HtmlText.
            /// </summary>
            public string content_text { get; set; }

            /// <summary>
            /// Hands the native field the place and size of its box on the screen.
            /// </summary>
            public void Update()
            {
                // The four current values are sent together; changing the properties alone does
                // not move the native box.
                NativeTextfield_SetTarget(self, TargetTopLeftX, TargetTopLeftY, Width, Height);
            }

            /// <summary>
            /// Draws content_text in color in the field's box.
            /// </summary>
            public void Display()
            {
                // content_text is sent as UTF-8 and color as its raw 32-bit value.
                NativeTextfield_Display(self, color, content_text);
            }
        }
    }
}
