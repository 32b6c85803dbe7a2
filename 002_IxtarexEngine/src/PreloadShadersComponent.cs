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
            // Files must be set before OnCreate; assigning them later starts no preload.
            if (files != null)
            {
                // RunHandler keeps the background task so callers can wait on it; it stays null
                // when no files were set.
                RunHandler = Task.Factory.StartNew(() =>
                {
                    Profiler.RegisterThread("PRELOAD SHADERS");
                    foreach (var filesList in files)
                    {
                        foreach (var f in filesList)
                        {
                            // Loading the material through the engine compiles its shaders. The
                            // returned material is discarded.
                            var material = Material.Load(f);
                        }
                    }
                });
            }
        }
    }
}
