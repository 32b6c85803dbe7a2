/*
 * On creation, starts one background task that goes through the groups in Files. For each group
 * with any file not yet loaded, it starts loading every file of that group through
 * ModelReference.CreateFromFile and ignores progress. RunHandler holds the task and stays null
 * when Files was not set before creation.
 */
using System.Collections.Generic;

using System.ComponentModel;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Logs;

using Ixtarex.Templates;
using Ixtarex.Aspects;

using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    [KeepInHeadlessMode(false)]
    [Component("Preload Shaders")]
	public class PreloadShadersComponent : Component, IFastAccess
	{
        List<List<string>> files;
        [FileName("Files", "*.bdae")]
        public List<List<string>> Files
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { files = value;  }
        }
        public Task RunHandler = null;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            base.OnCreate();
            if (files != null)
            {
                RunHandler = Task.Factory.StartNew(() =>
                {
                    // Names the worker thread for the profiler.
                    Profiler.RegisterThread("PRELOAD SHADERS");
                    foreach (var filesList in files)
                    {
                        // A group is skipped only when every file in it is already loaded; an
                        // empty group counts as loaded.
                        var alreadyLoaded = true;
                        foreach (var f in filesList)
                        {
                            if (!ModelReference.IsLoaded(f))
                            {
                                alreadyLoaded = false;
                                break;
                            }
                        }
                        if (alreadyLoaded)
                            continue;

                        foreach (var f in filesList)
                        {
                            // The returned model is not kept, and the progress callback does
                            // nothing.
                            var model = ModelReference.CreateFromFile(f, (status, pct) =>
                            {
                                // noop
                            });
                        }
                    }
                });
            }
        }
    }
}
