/*
 * Draws a BitmapData as a display object. The BitmapData property links the object to its data and
 * unlinks any data it replaces. DoDisplay applies the object's filters, or a ColorAdjustFilter
 * when it has none, draws the whole bitmap with the current transform, and then resets those
 * filters.
 */
namespace Ixtarex.Engine.UI.Flash.Display
{
    using Ixtarex.Engine.UI.Flash.Events;
    using Ixtarex.Engine.UI.Flash.Filters;
    using Ixtarex.Engine.UI.Flash.Geom;
    using System.Runtime.CompilerServices;

    public class Bitmap : DisplayObject
    {
        private BitmapData bitmapData;
        /// <summary>
        /// The old data is unlinked before the swap. A null value only unlinks, while new data
        /// invalidates the cache and is then linked.
        /// </summary>
        public BitmapData BitmapData { get { return this.bitmapData; } [MethodImpl(MethodImplOptions.NoInlining)]
        set {
                if (this.bitmapData != null)
                {
                    this.bitmapData.UnlinkBitmap();
                }
                this.bitmapData = value;
                if (this.bitmapData != null)
                {
                    this.InvalidateCache();
                    this.bitmapData.LinkBitmap();
                }
            }
        }

        /// <summary>
        /// Writes to Width and Height are dropped, so these setters do nothing.
        /// </summary>
        public override float Width { [MethodImpl(MethodImplOptions.NoInlining)]
        set { }
        }

        public override float Height { [MethodImpl(MethodImplOptions.NoInlining)]
        set { }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Bitmap(BitmapData bitmapData = null)
        {
            if (bitmapData != null)
            {
                // Goes through the property, so the data gets linked.
                this.BitmapData = bitmapData;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RenderBitmapData()
        {
            if (this.bitmapData != null)
            {
                this.bitmapData.RenderDraw();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveFromDirtyBitmapData()
        {
            if (this.bitmapData != null)
            {
                // Dirty data invalidates this object's cache before the data drops its dirty
                // registration.
                if (this.bitmapData.Dirty != false)
                {
                    this.InvalidateCache();
                }
                this.bitmapData.UnregisterDirtyBitmap();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void DoDisplay(DisplayParams displayParams)
        {
            if (this.bitmapData != null)
            {
                if (this.filters != null)
                {
                    this.bitmapData.Filters(this.filters);
                }
                else
                {
                    this.bitmapData.Filters(new ColorAdjustFilter());
                }

                displayParams.transform.BitmapData = this.bitmapData;
                displayParams.transform.idMatrix = this.Matrix.GetHashCode();
                displayParams.transform.minCoords = new Vector2(0f, 0f);
                // The bitmap's pixel size is doubled, so a 100 by 50 bitmap gives 200, 100.
                displayParams.transform.maxCoords = new Vector2(this.bitmapData.Width << 1, this.bitmapData.Height << 1);
                BitmapData.DrawRectangle(new Rectangle(0, 0, this.bitmapData.Width, this.bitmapData.Height), displayParams.transform);
                // Clears the filters set above once the draw is done.
                this.bitmapData.FiltersReset();
            }
        }
    }
}
