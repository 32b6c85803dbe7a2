namespace Ixtarex.Engine
{
    using System.Runtime.CompilerServices;

    public partial class Material
    {
        /// <summary>
        /// The texture parameter of that name takes the texture, in place of the one it had.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OverrideTextureParameter(string name, Texture texture)
        {
            SetParameter(name, texture);
        }
    }
}
