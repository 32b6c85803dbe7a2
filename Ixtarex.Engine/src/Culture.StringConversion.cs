using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public partial struct Culture
    {
        /// <summary>
        /// A culture reads as its code (CultureCode), as "pt-BR": a switch on a culture goes by
        /// the code constants (SWFComponent's language tags).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static implicit operator string(Culture culture)
        {
            return culture.CultureCode;
        }
    }
}
