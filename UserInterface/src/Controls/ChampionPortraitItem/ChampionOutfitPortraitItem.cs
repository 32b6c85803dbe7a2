/*
 * Shows a hero's portrait image, fetched asynchronously and scaled to this sprite's size. Setting
 * HeroId resolves the portrait path and starts a load. Init starts the same load, and so does the
 * canvas being added to the stage. When the fetch completes, the image is attached only if this
 * item is on the stage. Otherwise a request at Normal priority or below is set to Low.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using System;
using UserInterface.Bridges.DataProvider;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Controls.ChampionPortraitItem
{
    public class ChampionOutfitPortraitItem : Sprite
    {
        /// <summary>
        /// Only the first hero id sets the path. Later assignments skip the lookup and reload the
        /// same portrait.
        /// </summary>
        public string HeroId { set { if (_portrait == null) _portrait = HeroDataHelper.GetPortraitPath(value); RefreshData(); } }

        string _portrait;

        Sprite mc_portrait;
        BitmapBase mc_portraitFrame;
        Sprite mc_portraitCanvas;

        public ChampionOutfitPortraitItem()
        {
            MouseEnabled = true;

            mc_portraitCanvas = new Sprite();
            mc_portrait = new Sprite();
            mc_portraitFrame = new BitmapBase();

            AddChild(mc_portraitFrame);
            AddChild(mc_portraitCanvas);

            // Reloads each time the canvas joins the stage, so a portrait whose fetch finished
            // while off the stage is fetched again and attached once it shows.
            mc_portraitCanvas.AddedToStage += (sender, e) => RefreshData();
        }

        /// <summary>
        /// Loads the portrait of the hero set.
        /// </summary>
        public void Init()
        {
            RefreshData();
        }

        public void Show()
        {
            Visible = true;
        }

        /// <summary>
        /// An async void method, so callers neither wait for it nor see an exception from the
        /// fetch. Each call issues its own fetch.
        /// </summary>
        async void RefreshData()
        {
            if (_portrait != null)
            {
                var loadRequest = Services.ImageFetcher.FetchImage(_portrait);
                var imageLoadingResult = await loadRequest;

                // Stage is read after the await, so it reflects where the item is when the image
                // arrives, not when the load began.
                if (Stage != null)
                {
                    mc_portraitCanvas.AddChild(mc_portrait);

                    mc_portrait.AddChild(imageLoadingResult.Sprite);
                    // The scale is this item's Width and Height over mc_portrait's, both read
                    // after the image is added. If they read 100 and 200, the x scale is 0.5.
                    imageLoadingResult.Sprite.Scale = new Ixtarex.Engine.Vector3(Width / mc_portrait.Width, Height / mc_portrait.Height, 1f);
                }
                else if (loadRequest.Priority <= ImageLoadingPriority.Normal)
                    loadRequest.SetPriority(ImageLoadingPriority.Low);
            }
        }
    }
}
