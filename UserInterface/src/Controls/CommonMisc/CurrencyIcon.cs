/*
 * Shows a currency's icon, or an icon from a given path, loaded asynchronously into this sprite.
 * Construction, setting Currency and setting IconPath each start a load. Each load takes a new
 * number from _loadVersion and drops its result if a newer load began while it waited. A named
 * currency is tried first through its localized icon path. If no currency is set or its fetch
 * throws, the IconPath image is tried. Bounds draws a rectangle with alpha 0, so the sprite has an
 * area before any image arrives.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Aspects;
using UserInterface.Bridges.DataProvider;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Controls;
using Game;

namespace UserInterface.Controls.CommonMisc
{
    public class CurrencyIcon : Sprite
    {
        public Rectangle Bounds { set { Graphics.FillRect(value, 0x000000, 0f); } }
        public string IconPath { set { _iconPath = value; LoadCurrency(); } }
        public string Currency { set { _currency = value; LoadCurrency(); } }
        /// <summary>
        /// Loads the icon at iconPath, as setting IconPath does.
        /// </summary>
        public void LoadIcon(string iconPath)
        {
            IconPath = iconPath;
        }

        string _iconPath;
        string _currency;
        int _loadVersion;


        /// <summary>
        /// The cast to string picks the single-string constructor over the Rectangle one, so this
        /// passes a null currency.
        /// </summary>
        public CurrencyIcon()
            : this((string)null)
        {
        }
        public CurrencyIcon(string currency)
            : this(currency, null)
        {
        }
        public CurrencyIcon(Rectangle bounds)
            : this(null, bounds)
        {
        }
        public CurrencyIcon(string currency, Rectangle bounds)
            : base()
        {
            _currency = currency;

            // Without bounds, the graphics are cleared instead of filled.
            if (bounds != null)
                Bounds = bounds;
            else
                Graphics.Clear();

            LoadCurrency();
        }

        async void LoadCurrency()
        {
            // For example, the constructor's load takes 1 and setting IconPath right after takes
            // 2. When load 1 resumes, 1 differs from 2 and its image is dropped.
            var version = ++_loadVersion;
            if (!string.IsNullOrEmpty(_currency))
            {
                try
                {
                    // High priority and resource priority 0 are set on the request before it is
                    // awaited.
                    var img = await Services.ImageFetcher.FetchImage(LocalizationHelper.GetCurrencyIconPath(_currency)).SetPriority(ImageLoadingPriority.High).SetResourcePriority(0);
                    if (version != _loadVersion)
                        return;
                    // The size is read before the old children go and is applied again only if
                    // positive, so the new image takes the old on-screen size.
                    var w = Width;
                    var h = Height;
                    RemoveAllChildren();
                    AddChild(img.Sprite);
                    if (w > 0)
                        Width = w;
                    if (h > 0)
                        Height = h;
                    // A successful currency load ends here, and the icon path is not tried.
                    return;
                }
                catch
                {
                }
            }
            // Reached when no currency is set or its load threw. A stale currency load has already
            // returned.
            if (_iconPath != null)
            {
                try
                {
                    var img = await Services.ImageFetcher.FetchImage(_iconPath).SetPriority(ImageLoadingPriority.High).SetResourcePriority(0);
                    if (version != _loadVersion)
                        return;
                    // Unlike the currency branch, the old width and height are not reapplied to
                    // the new image.
                    RemoveAllChildren();
                    AddChild(img.Sprite);
                }
                catch
                {
                }
            }
        }
    }
}
