/*
 * A list layout that keeps LeftAlignedList's placement as it is. Its only member is a
 * parameterless constructor, so all of its behavior comes from the base.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Controls.List;
using M = System.Runtime.CompilerServices.MethodImplAttribute;
using O = System.Runtime.CompilerServices.MethodImplOptions;

namespace UserInterface.Menus.Controls.CommonMisc
{
    public class SlopedListAlignStrategy : LeftAlignedList
    {
        #region --- CONSTRUCTORS ---
        [M(O.NoInlining)]
        public SlopedListAlignStrategy()
        {
        }
        #endregion
    }
}
