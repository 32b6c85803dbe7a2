/*
 * Wraps a native movie-file object through "__Internal" P/Invoke, with the same pointer and
 * dispose scheme as the video wrapper: the constructor creates the native object, and Dispose runs
 * the Disposing handlers that destroy it. Load stores the file name, has the native side load the
 * file, then builds symbolMapping by asking for the symbol count, copying the ids into a pinned
 * array and fetching one name per id. The constructor must create definitions and symbolMapping
 * before any Load, because the symbol pass clears symbolMapping. ReleaseAvmResources empties both
 * dictionaries but leaves the native object alive, and MainClass reads the name stored for id 0.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    public class SWFFile : IDisposable, INativeReference
    {
        // ---------------------------------- native handle interops -------------------------------------
        #region native handle interops

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_load")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern void SWFFile_load(IntPtr self, String fname);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_getCharactersCount")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern int SWFFile_getCharactersCount(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_getCharacterIds")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern void SWFFile_getCharacterIds(IntPtr self, IntPtr ids);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_getCharacterTypes")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern void SWFFile_getCharacterTypes(IntPtr self, IntPtr types);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_getFrameCount")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern int SWFFile_getFrameCount(IntPtr self, int id);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_getPlaylistEventCount")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern int SWFFile_getPlaylistEventCount(IntPtr self, int id, int frame);
        /// <summary>
        /// The bool comes back as one byte, hence U1.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_getPlaylistEvent")]         [MethodImpl(MethodImplOptions.NoInlining)] [return: MarshalAs(UnmanagedType.U1)] private static extern  bool SWFFile_getPlaylistEvent(IntPtr self, int id, int frame, int eventNo, IntPtr swf);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_getFrameLabelCount")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern int SWFFile_getFrameLabelCount(IntPtr self, int id);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_getFrameLabel")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern void SWFFile_getFrameLabel(IntPtr self, int id, int frame, IntPtr label);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_GetEditTextDefinition")]         [MethodImpl(MethodImplOptions.NoInlining)] [return: MarshalAs(UnmanagedType.U1)] private static extern  bool SWFFile_GetEditTextDefinition(IntPtr self, int id, IntPtr data);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_GetBitmapTexture")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern IntPtr SWFFile_GetBitmapTexture(IntPtr self, int id);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_getSymbolCount")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern int SWFFile_getSymbolCount(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_getSymbols")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern void SWFFile_getSymbols(IntPtr self, IntPtr s);
        /// <summary>
        /// The StringBuilder is marshalled as a single-byte char buffer, and length tells the
        /// native side how much room it has.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_getSymbol")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern void SWFFile_getSymbol(IntPtr self, int id, [MarshalAs(UnmanagedType.LPStr)] StringBuilder symb, int length);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_getImportURLCount")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern int SWFFile_getImportURLCount(IntPtr self);
        /// <summary>
        /// Same buffer contract as getSymbol, with a bool result marshalled as one byte.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_getImportURL")]         [MethodImpl(MethodImplOptions.NoInlining)] [return: MarshalAs(UnmanagedType.U1)] private static extern  bool SWFFile_getImportURL(IntPtr self, int index, [MarshalAs(UnmanagedType.LPStr)] StringBuilder url, int length);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_GetCameraDistance")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern float SWFFile_GetCameraDistance(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_BeginRender")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern void SWFFile_BeginRender(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_EndRender")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern void SWFFile_EndRender(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_BeginPreRender")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern void SWFFile_BeginPreRender(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_EndPreRender")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern void SWFFile_EndPreRender(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_ResetGlyphTextureCaches")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern void SWFFile_ResetGlyphTextureCaches(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_HitTest")]         [MethodImpl(MethodImplOptions.NoInlining)] [return: MarshalAs(UnmanagedType.U1)] private static extern  bool SWFFile_HitTest(IntPtr self, IntPtr data);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_GetBound")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern void SWFFile_GetBound(IntPtr self, int id, IntPtr bound);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_Construct")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern IntPtr SWFFile_Construct();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_Destruct")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern void SWFFile_Destruct(IntPtr self);
        #endregion
        /// <summary>
        /// Zero before construction and after CloseHandle; Load's result tests this value.
        /// </summary>
        [TemplateIgnore(true)] private IntPtr self;
        [TemplateIgnore(true)] IntPtr INativeReference.Self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get { return self; }
        }
        private Action onDisposing;
        protected event Action Disposing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]add
            {
                onDisposing += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]remove
            {
                onDisposing -= value;
            }
        }
        /// <summary>
        /// When false, Dispose leaves the native object alive because CloseHandle is not run.
        /// </summary>
        private bool autoDestroy;
        private bool disposed;
        [MethodImpl(MethodImplOptions.NoInlining)] protected void InitSelf(IntPtr _self, bool autoDestroy = true) { self = _self; this.autoDestroy = autoDestroy; }
        /// <summary>
        /// Zeroing after Destruct stops a second destruct and makes later Load calls return false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] private  void CloseHandle() { if (self != IntPtr.Zero) { SWFFile_Destruct(self); self = IntPtr.Zero; } }
        [MethodImpl(MethodImplOptions.NoInlining)] void IDisposable.Dispose() { Dispose(); }
        /// <summary>
        /// Dispose does not clear definitions or symbolMapping, so their contents stay readable
        /// after the native object is gone.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public  void Dispose() { if (!disposed) { if (autoDestroy && onDisposing != null) onDisposing(); Dispose2(true); disposed = true; } }
        [MethodImpl(MethodImplOptions.NoInlining)] protected virtual void Dispose2(bool disposing) { }
        /// <summary>
        /// SWFFile(string) calls this after both dictionaries exist, so an override may use them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] protected virtual void ConstructNative() { if (self == IntPtr.Zero) { InitSelf(SWFFile_Construct()); Disposing += CloseHandle; } }
        /// <summary>
        /// The raw native load, without refreshing symbolMapping; Load calls this and then reads
        /// the symbols.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public  void load(String fname) { SWFFile_load(self, fname); }
        [MethodImpl(MethodImplOptions.NoInlining)] public  void getCharacterIds(IntPtr ids) { }
        [MethodImpl(MethodImplOptions.NoInlining)] public  void getCharacterTypes(IntPtr types) { }
        [MethodImpl(MethodImplOptions.NoInlining)] public  void getFrameLabel(int id, int frame, IntPtr label) { }
        /// <summary>
        /// s must point to room for at least SWFFile_getSymbolCount ints; GetSWFDataFromNative pins
        /// an array of exactly that size.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public  void getSymbols(IntPtr s) { SWFFile_getSymbols(self, s); }
        /// <summary>
        /// length is the buffer's room as the native side sees it; GetSWFDataFromNative passes the
        /// StringBuilder's capacity.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public  void getSymbol(int id, [MarshalAs(UnmanagedType.LPStr)] StringBuilder symb, int length) { SWFFile_getSymbol(self, id, symb, length); }
        [MethodImpl(MethodImplOptions.NoInlining)] public  void BeginRender() { }
        [MethodImpl(MethodImplOptions.NoInlining)] public  void EndRender() { }
        [MethodImpl(MethodImplOptions.NoInlining)] public  void BeginPreRender() { }
        [MethodImpl(MethodImplOptions.NoInlining)] public  void EndPreRender() { }
        [MethodImpl(MethodImplOptions.NoInlining)] public  void ResetGlyphTextureCaches() { }
        [MethodImpl(MethodImplOptions.NoInlining)] public  void RenderShape(RenderShapeData data) { }
        [MethodImpl(MethodImplOptions.NoInlining)] public  void GetBound(int id, IntPtr bound) { }

        /// <summary>
        /// Set by Load before the native load runs, so it holds the last name passed even if that
        /// load failed.
        /// </summary>
        public string filename;
        /// <summary>
        /// Keyed by character id; created empty by the constructor and emptied by
        /// ReleaseAvmResources.
        /// </summary>
        public Dictionary<int, UI.Flash.CharacterDefinition> definitions;
        /// <summary>
        /// Maps character id to symbol name, filled by GetSWFDataFromNative; MainClass looks up key
        /// 0.
        /// </summary>
        public Dictionary<int, string> symbolMapping;



        /// <summary>
        /// The class name the movie gives its main timeline (the symbol of character 0); null for
        /// a movie that names none, such as the blank placeholder of a movie that isn't there.
        /// </summary>
        public string MainClass
        {
            // TryGetValue gives null instead of an exception when id 0 has no entry, such as after
            // ReleaseAvmResources.
            get { return symbolMapping.TryGetValue(0, out string name) ? name : null; }
        }

        /// <summary>
        /// Loads the movie in the player and reads what it holds; true once the player has it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Load(String fname) {
            // Stored before the native call.
            filename = fname;
            load(fname);
            GetSWFDataFromNative();
            // The result depends only on the pointer being non-zero, so after Dispose it is false
            // even though load was called.
            return self != IntPtr.Zero;
        }

        /// <summary>
        /// Reads the symbol names of the movie's characters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetSWFDataFromNative() {
            // Clearing first stops ids from an earlier Load lingering beside the new ones.
            symbolMapping.Clear();
            // With a count of 0 the array is empty, the loop is skipped and symbolMapping stays
            // empty.
            int count = SWFFile_getSymbolCount(self);
            int[] ids = new int[count];
            // Pinning keeps the garbage collector from moving the array while the native side
            // writes ids through its raw address; freeing in finally releases the pin even if the
            // native call throws.
            GCHandle handle = GCHandle.Alloc(ids, GCHandleType.Pinned);
            try {
                getSymbols(handle.AddrOfPinnedObject());
            } finally {
                handle.Free();
            }
            // The indexer assignment means a repeated id overwrites its earlier name instead of
            // throwing as Add would.
            foreach (int id in ids) {
                // A fresh 256-capacity buffer per id, whose capacity is passed as the length, so
                // the native side is told it has room for 256 characters.
                StringBuilder name = new StringBuilder(256);
                getSymbol(id, name, name.Capacity);
                symbolMapping[id] = name.ToString();
            }
        }

        /// <summary>
        /// Releases what the movie's scripts hold: its character definitions and symbol names. A
        /// new Load reads the symbols again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReleaseAvmResources() {
            // The native object and filename are untouched, and symbolMapping fills again only on
            // the next Load.
            definitions.Clear();
            symbolMapping.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Render(RenderShapeData data) {
        }
        
        /// <summary>
        /// A file with no movie loaded yet (see Load).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public SWFFile() : this(null) {
        }

        /// <summary>
        /// The dictionaries are created before ConstructNative and Load, because the symbol pass
        /// calls Clear on symbolMapping and would throw on null. A null file skips loading, which
        /// is the path the parameterless constructor takes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public SWFFile(String file) {
            definitions = new Dictionary<int, UI.Flash.CharacterDefinition>();
            symbolMapping = new Dictionary<int, string>();
            ConstructNative();
            if (file != null)
                Load(file);
        }
    }
}
