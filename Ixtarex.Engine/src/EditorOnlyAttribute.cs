/*
 * A memberless marker attribute, so its presence is all it conveys.
 */
using System;

namespace Ixtarex.Engine
{
    public class EditorOnlyAttribute : Attribute
    {

    }
}
