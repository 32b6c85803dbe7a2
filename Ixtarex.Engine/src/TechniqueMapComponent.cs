using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public partial class TechniqueMapComponent
    {
        /// <summary>
        /// Reads the module again from FileName; with no file name the module is empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateModule()
        {
            this.Module = string.IsNullOrEmpty(this.fileName) ? new TechniqueMapModule() : TechniqueMapModule.Load(this.fileName);
        }
    }
}
