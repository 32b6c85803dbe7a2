namespace Ixtarex.Engine
{
    using System.Runtime.CompilerServices;

    public partial class Material
    {
        /// <summary>
        /// Turns on the shader define of that name: the technique modifier named so.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddDefine(string name)
        {
            SetTechniqueModifierEnabled(name, true);
        }

        /// <summary>
        /// Turns off the shader define of that name: the technique modifier named so.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveDefine(string name)
        {
            SetTechniqueModifierEnabled(name, false);
        }
    }
}
