using Ixtarex.Engine.UI.Flash.Geom;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Flash.Display
{
    internal partial struct DisplayParams
    {
        /// <summary>
        /// The last two parameters default to a null callback list and Normal mode, so callers need
        /// pass only matrix, color transform, blend mode and change flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal DisplayParams(Matrix matrix, ColorTransform colorTransform, BlendMode blendMode, bool matrixHasChanged, List<DisplayCallback> displayCallbackList = null, DisplayMode displayMode = DisplayMode.Normal)
        {
            this.matrix = matrix;
            this.colorTransform = colorTransform;
            this.blendMode = blendMode;
            this.matrixHasChanged = matrixHasChanged;
            this.displayCallbackList = displayCallbackList;
            this.displayMode = displayMode;
        }
    }

	internal partial struct DisplayCallback
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal DisplayCallback(DisplayObject displayObject, DisplayParams displayParams)
        {
            // DisplayParams is a struct, so this field holds its own copy; later changes to the
            // caller's value do not reach it.
            this.displayObject = displayObject;
            this.displayParams = displayParams;
        }
    }
}
