/*
 * Collects the full paths of files ending in .anim, .animtree or .3d under a folder. Study is
 * exposed as an editor verb. LoadFolder walks a DirectoryInfo and adds the matches for each
 * directory into the one list it is given. When includeSubfolders is set, it recurses depth-first
 * into every child directory. MainPath, StartFolder and IncludeSubfolders are set by token through
 * SetFastValue or in the editor, where the Folder attribute marks StartFolder as a folder choice.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using Component = Ixtarex.Engine.Component;
namespace Game
{
    internal class LoadedFilesStudy : Component, IFastAccess
    {
        private static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        private string mainPath;
        private string startFolder;
        private bool includeSubfolders;
        [Category("001.Loader")]
        public string MainPath { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set {; } }
        [Folder, Category("001.Loader")]
        public string StartFolder { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set {; } }
        [Category("001.Loader")]
        public bool IncludeSubfolders { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set {; } }
        /// <summary>
        /// Verb("Study") exposes this method as a command named Study, separate from the engine
        /// lifecycle hooks.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining), Verb("Study")]
        public void Study()
        {
        }
        /// <summary>
        /// Add all the files to the list then go to sub folders
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LoadFolder(DirectoryInfo directory, ref List<string> files)
        {
            // Files are never collected from a root directory such as C:\, whose Parent is
            // null.
            if (directory.Parent != null)
            {
                // add files
                DirectoryInfo directoryOb = new DirectoryInfo(directory.FullName);
                // EndsWith with a single string argument is case-sensitive and uses the current
                // culture. So walk.anim and idle.animtree match, while WALK.ANIM and walk.anim.bak
                // do not. No name can end in both .anim and .animtree, so each file is added once
                // per visit.
                foreach (var f in directoryOb.GetFiles().Where(a => a.Name.EndsWith(".anim") || a.Name.EndsWith(".animtree") || a.Name.EndsWith(".3d")).Select(a => a.FullName))
                {
                    // Paths are appended in the order GetFiles returns them, with no sorting and
                    // no duplicate check.
                    files.Add(f);
                }
            }

            // and sub folders
            if (includeSubfolders)
            {
                // This recursion runs only when includeSubfolders is set. GetFiles or
                // GetDirectories throws on a folder that cannot be read, and the exception ends
                // the whole walk.
                foreach (var d in directory.GetDirectories())
                {
                    // Every child receives the same list, so a folder's files come before those of
                    // its subfolders. A root passed in skips its own files but still has its
                    // children scanned, because the Parent test guards only the file step.
                    LoadFolder(d, ref files);
                }
            }
        }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LoadedFilesStudy()
        {
        }
        /// <summary>
        /// Only three tokens are handled. The string casts accept null, while the bool cast throws
        /// on a null or on any value that is not a boxed bool.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            {
                if (token == 65007854 && level >= 0 && level <= int.MaxValue) this.MainPath = (((string)(value)));
                else if (token == 534716816 && level >= 0 && level <= int.MaxValue) this.StartFolder = (((string)(value)));
                else if (token == -90061435 && level >= 0 && level <= int.MaxValue) this.IncludeSubfolders = (((bool)(value)));
            }
        }
    }
}
