/*
 * Wraps a native character definition held in self. Init reads a network bundle file and has
 * native code build the definition from it. The rig methods load and unload a rig's animations and
 * count how many users hold each rig. Native code opens and closes animation files through static
 * callbacks, which read each file into a pinned byte array kept per thread under its file name
 * until it is closed. SetNativeCallbacks swaps all four callbacks, and each internal construction
 * re-registers whatever is stored. Dispose raises Disposing and then destroys the native object on
 * the main thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using Ixtarex.Templates;
using Ixtarex.Util;
using MonoTouch;

namespace Ixtarex.Engine
{
    public class CharacterDef : IDisposable, INativeReference
    {
        /// <summary>
        /// These are the signatures of the four callbacks that native code uses for animation
        /// files, each keyed by the file name it passes in; the static constructor supplies only
        /// open and close, so get and size stay null until SetNativeCallbacks sets them.
        /// </summary>
        public delegate void OpenAnimFileFunc(string animFileName);
        public delegate void CloseAnimFileFunc(string animFileName);
        public delegate System.IntPtr GetAnimFileFunc(string animFileName);
        public delegate int GetAnimFileSizeFunc(string animFileName);

        // All loaded animation file data will be stored here
        private static ThreadLocal<Dictionary<string, Tuple<byte[], PinnedPointer>>> animFiles = new ThreadLocal<Dictionary<string, Tuple<byte[], PinnedPointer>>>(() => new Dictionary<string, Tuple<byte[], PinnedPointer>>());

        // Keeps track of how many characters make use of the same rig name
        private Dictionary<string, int> loadedRigs = new Dictionary<string, int>();

        // The path to where the animation files can be loaded
        private string filePath;

        // Determines if this character def will load all animation files
        private bool loadAllAnimations;

        // Determines how many instances of the current character def have been spawned
        public int NumberOfUses;

        /// <summary>
        /// "__Internal" binds these entry points to the running executable itself rather than to a
        /// separate library; where one exists, self is the native definition pointer, and string
        /// arguments are marshalled as ANSI C strings.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void CharacterDef_Destruct(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr CharacterDef_Construct(IntPtr characterDef);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int CharacterDef_GetRigIndex(IntPtr self, string rigName);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr CharacterDef_GetPhysicsRigDef_private(IntPtr self, string rigName);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void CharacterDef_LoadAllAnimations_private(IntPtr self, string animFilesDirectory);

        /// <summary>
        /// U1 reads the native return as a one-byte bool instead of the default four-byte Win32
        /// BOOL.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool CharacterDef_LoadAnimationsForRigName_private(IntPtr self, string rigName, string animFilesDirectory);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool CharacterDef_UnloadAnimationsForRigName_private(IntPtr self, string rigName);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int CharacterDef_GetNodeIDFromNodeName(IntPtr self, string nodeName);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int CharacterDef_GetNumberOfRigs_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr CharacterDef_GetRigNameFromIndex_private(IntPtr self, int rigIndex);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool CharacterDef_Prediction_private(IntPtr self, int nodeId, string modelName, string rigName, IntPtr dataTypeArray, IntPtr dataArray, int numberOfDataEntries);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void CharacterDef_SetNativeCallbacks
            (OpenAnimFileFunc openAnimFileFunc,
            GetAnimFileSizeFunc getAnimFileSizeFunc,
            GetAnimFileFunc getAnimFileFunc,
            CloseAnimFileFunc closeAnimFileFunc);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr CharacterDef_CreateCharacterDef_private(IntPtr bundle, int bundleSize, string filepath);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr MorphemeSystemComponent_GetFormatedNetworkFilename(IntPtr self);

        /// <summary>
        /// Holds one type tag per entry; the Set methods record which kind of value sits at an
        /// index, and an index outside 0 to Count-1 throws IndexOutOfRangeException.
        /// </summary>
        public class PredictionData
        {
            internal int[] dataType;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public PredictionData(int numberOfEntries)
            {
                // Construct each entry as a type of 0.
                dataType = new int[numberOfEntries];
            }

            public int Count { [MethodImpl(MethodImplOptions.NoInlining)] get { return dataType.Length; } }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetFloat(int index, float value)
            {
                dataType[index] = (int)PredictionDataType.Float;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetVector3(int index, Vector3 value)
            {
                dataType[index] = (int)PredictionDataType.Vector3;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetQuaternion(int index, Quaternion value)
            {
                dataType[index] = (int)PredictionDataType.Quaternion;
            }

            /// <summary>
            /// Float is 0, so an entry that is never set stays tagged as Float.
            /// </summary>
            private enum PredictionDataType
            {
                Float,
                Vector3,
                Quaternion
            }
        }

        /// <summary>
        /// Exposes the native pointer only through the interface; it reads IntPtr.Zero once
        /// CloseHandle has run.
        /// </summary>
        [TemplateIgnore(true)]
        System.IntPtr INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.self; } }
        [TemplateIgnore(true)]
        private System.IntPtr self;

        /// <summary>
        /// Static fields keep the callback delegates reachable while native code may still call
        /// them, because a delegate known only to native code could otherwise be garbage collected.
        /// </summary>
        private static OpenAnimFileFunc OpenAnimFileFuncDelegate;

        private static CloseAnimFileFunc CloseAnimFileFuncDelegate;

        private static GetAnimFileFunc GetAnimFileFuncDelegate;
        private static GetAnimFileSizeFunc GetAnimFileSizeFuncDelegate;

        public IEnumerable<string> AvailableRigs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The getter is lazy: native code is asked nothing until enumeration starts, and
                // every new enumeration asks for the count again.
                int numberOfRigs = CharacterDef_GetNumberOfRigs_private(self);

                for (int i = 0; i < numberOfRigs; i++)
                {
                    IntPtr namePointer = CharacterDef_GetRigNameFromIndex_private(self, i);
                    // Each name is copied into a managed string as ANSI text, and a zero pointer
                    // yields null.
                    yield return Marshal.PtrToStringAnsi(namePointer);
                }
            }
        }

        public IEnumerable<string> LoadedRigs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Returns the live key view, not a copy, so reserving a new rig, or releasing one
                // down to zero, while a caller enumerates this throws InvalidOperationException.
                return loadedRigs.Keys;
            }
        }

        /// <summary>
        /// Runs once before the type is first used and registers only open and close, so native
        /// code gets null for size and get until SetNativeCallbacks supplies them.
        /// </summary>
        static CharacterDef()
        {
            OpenAnimFileFuncDelegate = OnOpenAnimFileFunc;
            CloseAnimFileFuncDelegate = OnCloseAnimFileFunc;
            CharacterDef_SetNativeCallbacks(OpenAnimFileFuncDelegate, null, null, CloseAnimFileFuncDelegate);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal CharacterDef(string filePath, bool loadAllAnimations, IntPtr nativeCharacterDef)
        {
            // Both fields are set before InitSelf, which reads loadAllAnimations and, through
            // LoadAllAnimations, reads filePath.
            this.filePath = filePath;
            this.loadAllAnimations = loadAllAnimations;
            
            // Every construction re-registers using the current static delegates, keeping any
            // getters set through SetNativeCallbacks.
            CharacterDef_SetNativeCallbacks(OpenAnimFileFuncDelegate, GetAnimFileSizeFuncDelegate, GetAnimFileFuncDelegate, CloseAnimFileFuncDelegate);

            InitSelf(nativeCharacterDef, true);
        }

        /// <summary>
        /// An empty definition; Init makes its native definition.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CharacterDef()
        {
        }

        /// <summary>
        /// Makes the native definition from the network file of the morpheme system (its
        /// animations are read from the same folder); false when native code cannot make one. A
        /// missing file gives an empty network.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Init(IntPtr morphemeSystem)
        {
            // The network file name comes from native code as an ANSI string and goes through the
            // string overload, so it is resolved against the game's data path.
            return Init(Marshal.PtrToStringAnsi(MorphemeSystemComponent_GetFormatedNetworkFilename(morphemeSystem)));
        }

        /// <summary>
        /// Makes the native definition from that network file of the data folder, as Init(system).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Init(string networkFile)
        {
            // If networkFile is rooted, Path.Combine ignores the data path and uses networkFile as
            // it is; otherwise a data path D and a file n give the path n inside D.
            string networkPath = Path.Combine(((Ixtarex.Sequences.IGame)GameApplication.Instance).GetDataPath(), networkFile);
            // The file is read whole into memory, and a read failure on a file that exists throws
            // out of Init.
            byte[] bundle = File.Exists(networkPath) ? File.ReadAllBytes(networkPath) : new byte[0];
            IntPtr native;
            // The bundle stays pinned only while the create call runs and is unpinned when the
            // using block ends.
            using (var pinned = new PinnedPointer(bundle))
                native = CharacterDef_CreateCharacterDef_private(pinned.IntPtr, bundle.Length, networkPath);
            // On failure neither self nor filePath changes, so any definition this object held
            // before stays in place.
            if (native == IntPtr.Zero)
                return false;
            // Animation files are later looked up in the network file's own folder, which may be
            // below the data path.
            filePath = Path.GetDirectoryName(networkPath);
            // With the public constructor loadAllAnimations is false, so nothing is loaded here
            // and animations come in per rig through ReserveAnimationsForRigName.
            InitSelf(native, true);
            return true;
        }

        /// <summary>
        /// The count is added only after the native load succeeds; a null
        /// rigName throws from the dictionary.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReserveAnimationsForRigName(string rigName)
        {
            // If the loadedRigs contains the rig name, increase it's counter, 
            // otherwise load and add it.
            if (loadedRigs.ContainsKey(rigName))
            {
                // For example, a rig reserved twice has a count of 2 and needs two releases before
                // it unloads.
                loadedRigs[rigName]++;
            }
            else
            {
                // If native loading fails, no entry is added, so the next reserve of the same name
                // tries the load again.
                if (CharacterDef_LoadAnimationsForRigName_private(self, rigName, filePath))
                    loadedRigs.Add(rigName, 1);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReleaseAnimationsForRigName(string rigName)
        {
            // Releasing a name that is not loaded does nothing.
            if (loadedRigs.ContainsKey(rigName))
            {
                loadedRigs[rigName]--;

                // If the number of uses for this is 0, remove the rig from the loaded rigs list.
                // and unload all of the animation files.
                if (loadedRigs[rigName] < 1)
                {
                    CharacterDef_UnloadAnimationsForRigName_private(self, rigName);
                    loadedRigs.Remove(rigName);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CleanupUnusedRigs()
        {
            // Names are gathered first and removed afterwards, because removing from a dictionary
            // while enumerating it throws.
            List<string> rigsToRemove = new List<string>();

            foreach (var loadedRig in loadedRigs)
            {
                if (loadedRigs[loadedRig.Key] < 1)
                {
                    // Each rig with no users is unloaded in native code before its name is queued
                    // for removal.
                    CharacterDef_UnloadAnimationsForRigName_private(self, loadedRig.Key);
                    rigsToRemove.Add(loadedRig.Key);
                }
            }

            foreach (var rigToRemove in rigsToRemove)
            {
                loadedRigs.Remove(rigToRemove);
            }
        }

        /// <summary>
        /// MonoPInvokeCallback marks this static method so that ahead-of-time compilation, as on
        /// Xamarin.iOS, can expose it to native code as a callback.
        /// </summary>
        [MonoPInvokeCallback(typeof(OpenAnimFileFunc))]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnOpenAnimFileFunc(string animFileName)
        {
            // Debug.WriteLine calls are compiled out unless DEBUG is defined.
            System.Diagnostics.Debug.WriteLine(animFileName);
            // The cache is per thread, so a file opened on one thread is invisible to others;
            // opening a name that is already cached neither rereads the file nor counts the open,
            // so a single close frees it.
            if (!animFiles.Value.ContainsKey(animFileName))
            {
                byte[] fileData = System.IO.File.ReadAllBytes(animFileName);
                // The pin holds the array at a fixed address until close, and the tuple also keeps
                // a reference to the array itself.
                PinnedPointer fileRef = new PinnedPointer(fileData);
                animFiles.Value.Add(animFileName, new Tuple<byte[], PinnedPointer>(fileData, fileRef));
            }
        }

        [MonoPInvokeCallback(typeof(CloseAnimFileFunc))]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnCloseAnimFileFunc(string animFileName)
        {
            System.Diagnostics.Debug.WriteLine("CLOSE" + animFileName);
            // Unknown names, including files opened on another thread, are ignored.
            if (animFiles.Value.ContainsKey(animFileName))
            {
                // The pin is released before the entry is dropped, after which the array can be
                // moved or collected.
                animFiles.Value[animFileName].Item2.Dispose();
                animFiles.Value.Remove(animFileName);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadAllAnimations()
        {
            // Reads filePath, so it must run only after that field is set, as both constructors
            // and Init arrange before calling InitSelf.
            CharacterDef_LoadAllAnimations_private(self, filePath);
        }

        /// <summary>
        /// Raised once, by the first Dispose call, before the native object is destroyed.
        /// </summary>
        [TemplateIgnore(true)]
        protected event Action Disposing;
        private bool autoDestroy;

        private bool disposed;
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            self = _self;
            this.autoDestroy = autoDestroy;
            // Clearing disposed lets an object that was already disposed take a new native pointer
            // and be disposed again.
            disposed = false;

            if (loadAllAnimations)
            {
                LoadAllAnimations();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            // A zero self means there is no native object or it was already destroyed, so repeated
            // calls do nothing.
            if (!this.self.Equals(IntPtr.Zero))
            {
                // Dispose2 runs before the destructor, so a subclass can still use the native
                // object while it releases its own resources.
                this.Dispose2(true);

                CharacterDef_Destruct(self);

                // Zeroing self makes later calls see no native object.
                self = IntPtr.Zero;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            Dispose();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            if (!disposed)
            {
                // The flag is set before any handler runs, so a Dispose called from a Disposing
                // handler returns at once.
                disposed = true;
                // Copying the event into a local before the null check means a handler removed
                // between the check and the call cannot cause a null invocation.
                Action d = Disposing;
                if (d != null) d();

                // Native destruction takes place on the main thread; when called from any other
                // thread, the work is handed to MainThread.Invoke.
                if(System.Threading.Thread.CurrentThread == Ixtarex.Engine.MainThread.Instance.Thread)
                    CloseHandle();
                else
                    Ixtarex.Engine.MainThread.Instance.Invoke(() => CloseHandle());
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// This empty hook for subclasses is called from CloseHandle with true while self is still
        /// valid.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative(System.IntPtr characterDef)
        {
            // Sets self straight from the native constructor and skips InitSelf, so the disposed
            // flag and animation loading are left as they were.
            self = CharacterDef_Construct(characterDef);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void LoadAllAnimations_private(string animFilesDirectory)
        {
            // Unlike LoadAllAnimations, this takes the folder as an argument instead of reading
            // filePath.
            CharacterDef_LoadAllAnimations_private(self, animFilesDirectory);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetNativeCallbacks(
            OpenAnimFileFunc openAnimFileFunc,
            GetAnimFileSizeFunc getAnimFileSizeFunc,
            GetAnimFileFunc getAnimFileFunc,
            CloseAnimFileFunc closeAnimFileFunc)
        {
            // Any argument may be null and is passed on to native code as null; storing the values
            // means later internal constructions re-register these same callbacks.
            OpenAnimFileFuncDelegate = openAnimFileFunc;
            GetAnimFileSizeFuncDelegate = getAnimFileSizeFunc;
            GetAnimFileFuncDelegate = getAnimFileFunc;
            CloseAnimFileFuncDelegate = closeAnimFileFunc;

            CharacterDef_SetNativeCallbacks(OpenAnimFileFuncDelegate, GetAnimFileSizeFuncDelegate, GetAnimFileFuncDelegate, CloseAnimFileFuncDelegate);
        }
    }
}
