/*
 * Part of SceneNode that declares the static partial hook RegisterEmptyComponents and lists
 * IUIComponentEvents among the interfaces SceneNode implements.
 */
using System.Dynamic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    public partial class SceneNode : IUIComponentEvents
    {
        #region Empty components

        [MethodImpl(MethodImplOptions.NoInlining)]
        static partial void RegisterEmptyComponents();

        #endregion

    }
}
