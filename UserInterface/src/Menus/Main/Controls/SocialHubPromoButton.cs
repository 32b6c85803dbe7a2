/*
 * A swipeable promo button for the social hub that cycles through events and shows a countdown in
 * its title. Show resets the index, countdown and asset list, detaches the swipe handlers, renews
 * the tween cancellation token and tells the content whether wedding season is on. The first
 * InitData after Show attaches the swipe handlers, requests cached images when that flag is set,
 * and starts the cycle; later InitData calls just advance with CycleEvent. OnTimer counts the
 * countdown down, triggers CycleEvent at the cycle period, and once time runs out stops its tween
 * and tells the content to reset. Most display work is done by dispatching TouchEventArgs to
 * mc_content with a command and, where needed, the current event index. Event images come either
 * through the cache events or from a zip file, and are inserted in place of a placeholder clip.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Util;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UserInterface;
using UserInterface.Components;
using UserInterface.Components.Loaders;
using UserInterface.Utilities;
using Game;
using Game.Util;
using Ixtarex;
using Ixtarex.Engine.UI.Controls;
using static Game.GameCrmComponent;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Menus.Main.Controls
{
    [Aspect(Aspects.UIAspect)]
    public class SocialHubPromoButton : ControlBase, IFastAccess
    {
        /// <summary>
        /// Passed to SetCtfText by RefreshDisplay. It is cancelled by Show, Hide, a swipe touch
        /// begin and InvokeCycleCancellationToken, and Show replaces it after cancelling so that
        /// later title updates get a live token.
        /// </summary>
        private TweenCancellationToken CancellationToken = new TweenCancellationToken();

        /// <summary>
        /// Countdown shown in tf_title. OnTimer lowers it by one per call and never below zero.
        /// </summary>
        private int _remainingTime;

        /// <summary>
        /// _cycleBackground holds only when there is more than one asset zip and a positive cycle
        /// duration. _startCycle lets OnTimer count toward the next cycle.
        /// </summary>
        private bool _cycleBackground = false;
        private bool _startCycle = false;

        /// <summary>
        /// The swipe and tap handlers wrap this index into 0 to TotalCount - 1, and
        /// CompleteEventCycle sends it to the content.
        /// </summary>
        private int _currentIndex = 0;
        private int _currentCycleTime;

        private string _currentID;
        private string _currentRedirection;

        /// <summary>
        /// Show sets a new empty list and Hide sets null. InitEventCycle reads Count, so InitData
        /// needs a list set by Show or by EventAssetZips after any Hide.
        /// </summary>
        private List<string> _eventAssetZips = new List<string>();

        private int _cycleDuration;
        private float _swipeThreshold;
        private int _cycleFadeDuration;
        private float _cycleFadeAlpha;

        [SpriteAssetAttribute.ExportAttribute(InstanceName = "")]
        private Sprite mc_content;

        [SpriteAssetAttribute.ExportAttribute(InstanceName = "")]
        private SlideZone mc_swipeZone;

        [SpriteAssetAttribute.ExportAttribute(InstanceName = "")]
        private VFXBase mc_vfx;

        [SpriteAssetAttribute.ExportAttribute(InstanceName = "")]
        private TextBase tf_title;

        [SpriteAssetAttribute.ExportAttribute(InstanceName = "")]
        private TextBase tf_time;

        [SpriteAssetAttribute.ExportAttribute(InstanceName = "")]
        private Sprite mc_packIconsHolder;

        /// <summary>
        /// Cleared by Show and set by the first InitData afterwards. It decides whether InitData
        /// sets up the button or only advances it.
        /// </summary>
        public bool IsInit
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public bool HasPack { [MethodImpl(MethodImplOptions.NoInlining)]set { } }

        public int EventCount { [MethodImpl(MethodImplOptions.NoInlining)]set { } }
        public int TotalCount { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        public int CurrentEventIndex { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        public int CurrentPromoIndex { [MethodImpl(MethodImplOptions.NoInlining)]set { } }
        public int RemainingTime { [MethodImpl(MethodImplOptions.NoInlining)]set { this._remainingTime = value; } }

        public string CurrentRedirection { [MethodImpl(MethodImplOptions.NoInlining)]set { this._currentRedirection = value; } }
        public string CurrentID { [MethodImpl(MethodImplOptions.NoInlining)]set { this._currentID = value; } }

        public List<string> EventAssetZips { [MethodImpl(MethodImplOptions.NoInlining)]set { this._eventAssetZips = value; } }

        public int CycleDuration { [MethodImpl(MethodImplOptions.NoInlining)]set { this._cycleDuration = value; } }
        public float SwipeThreshold { [MethodImpl(MethodImplOptions.NoInlining)]set { this._swipeThreshold = value; } }

        public int CycleFadeDuration { [MethodImpl(MethodImplOptions.NoInlining)]set { this._cycleFadeDuration = value; } }
        public float CycleFadeAlpha { [MethodImpl(MethodImplOptions.NoInlining)]set { this._cycleFadeAlpha = value; } }

        public VFXBase VFXAsset { [MethodImpl(MethodImplOptions.NoInlining)]get { return this.mc_vfx; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SocialHubPromoButton()
        {
            this.CancellationToken = new TweenCancellationToken();
            this.AddedToStage += new System.EventHandler<System.EventArgs>(this.AddedToStageHandler);
            this.RemovedFromStage += new System.EventHandler<System.EventArgs>(this.RemovedFromStageHandler);

            this.mc_packIconsHolder.Visible = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddedToStageHandler(object sender, System.EventArgs e)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemovedFromStageHandler(object sender, System.EventArgs e)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Show()
        {
            // A complete reset, so that the next InitData sets up again from index 0 with an empty
            // asset list.
            this.IsInit = false;

            EventCount = 0;
            CurrentRedirection = "";
            RemainingTime = 0;
            this._eventAssetZips = new List<string>();
            // The handlers are detached here because InitData attaches them again after every
            // Show. Without this, repeated Show and InitData would stack duplicate handlers.
            // Removing a handler that is not attached does nothing.
            this.mc_swipeZone.SwipeTouchBegin -= this.EventSwipeTouchBeginHandler;
            this.mc_swipeZone.SwipeTouchTap -= this.EventSwipeTouchTapHandler;
            this.mc_swipeZone.SwipeDirectionValidated -= this.EventSwipeMoveHandler;
            this.mc_swipeZone.StageCaptureTouchEnd -= this.StageCaptureTouchEndHandler;
            this.mc_swipeZone.LockMaxHorizontalMove = false;

            this._currentIndex = 0;

            // The old token is cancelled to stop pending text updates, then replaced so that new
            // updates are not cancelled at once.
            this.CancellationToken.Cancel();
            this.CancellationToken = new TweenCancellationToken();

            var social_data = SocialHubService.Instance.SocialHubData;
            // Wedding season counts only when social hub data exists and actblank is 1. The
            // content receives the result as the event payload.
            bool is_wedding_season = social_data != null && Game.SocialHubProgram.WeddingSeasonInfo.actblank == 1;
            this.mc_content.DispatchEvent(new TouchEventArgs(Ixtarex.Engine.UI.TouchEvent.SET_IS_WEDDING_SEASON, is_wedding_season));

            base.Show();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Hide()
        {
            // Cancelling first stops pending title updates before the handlers and asset list are
            // dropped.
            this.CancellationToken.Cancel();

            this._eventAssetZips = null;
            this.mc_swipeZone.SwipeTouchBegin -= this.EventSwipeTouchBeginHandler;
            this.mc_swipeZone.SwipeTouchTap -= this.EventSwipeTouchTapHandler;
            this.mc_swipeZone.SwipeDirectionValidated -= this.EventSwipeMoveHandler;
            this.mc_swipeZone.StageCaptureTouchEnd -= this.StageCaptureTouchEndHandler;
            this.mc_swipeZone.LockMaxHorizontalMove = false;
            base.Hide();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlayVFX()
        {
            // Releasing first means repeated calls restart the effect instead of overlapping it.
            this.ReleaseVFX();

            if (mc_vfx == null)
                return;

            // The effect plays only when the power preference allows its shaders. Each play gets
            // its own token, which the callback passed to PlayCached cancels when invoked.
            if (Helpers.VFX.GetVFXPowerPreference(GameStateSocialHub.VFX_OPTIMIZATION_LEVEL, mc_vfx.ShadersUsed))
            {
                TweenCancellationToken cancellation_token = new TweenCancellationToken();

                mc_vfx.PlayCached(cancellation_token, null, delegate (ITween tween, System.Exception e)
                {
                    cancellation_token.Cancel();
                });
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReleaseVFX()
        {
            if (mc_vfx != null)
            {
                mc_vfx.Release();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InvokeCycleCancellationToken()
        {
            this.CancellationToken.Cancel();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshDisplay()
        {
            // Both the formatted time and a timer formatter for the same value are passed,
            // together with the shared token, so the update can be cancelled.
            string str_time = Utils.FormatTime(_remainingTime);
            TextUtils.SetCtfText(tf_title, GameConstants.LocalizationFormat("$S_NEWS_VALID_TIMER", str_time), GameTimerUtils.GetISC2TimeFormatter(_remainingTime, true), CancellationToken);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTimer(ITween tween, object param)
        {
            if (_remainingTime > 0)
                _remainingTime--;

            // The nested OnTimer call inside CycleEvent also advances the counter, so it stands at
            // 2 after a cycle. With _cycleDuration 5 and nothing else calling CycleEvent, the
            // first cycle comes on the sixth call and later ones on every fourth call.
            if (_startCycle && _cycleDuration > 0)
            {
                if (_currentCycleTime >= _cycleDuration)
                {
                    _currentCycleTime = 0;
                    this.CycleEvent();
                }

                _currentCycleTime++;
            }

            // Only a call with a tween can stop. CycleEvent calls with null, so it always reaches
            // RefreshDisplay even at zero.
            if (_remainingTime <= 0 && tween != null)
            {
                tween.Stop();
                _startCycle = false;
                var socialHubData = SocialHubService.Instance.SocialHubData;
                if (socialHubData != null)
                {
                    Game.SocialHubProgram.Data local_data = SocialHubService.Instance.LocalData;

                    // A completed pack or claimed pack rewards resets the challenges. Failing
                    // that, a positive pack_time resets the pack offer. Otherwise nothing is sent.
                    if (local_data.hasCompletedPack > 0 || local_data.hasClaimedPackRewards > 0)
                    {
                        this.mc_content.DispatchEvent(new TouchEventArgs(Ixtarex.Engine.UI.TouchEvent.RESET_CHALLENGES, null));
                    }
                    else if (local_data.pack_time > 0)
                    {
                        this.mc_content.DispatchEvent(new TouchEventArgs(Ixtarex.Engine.UI.TouchEvent.RESET_PACK_OFFER_HUB, null));
                    }
                }
            }

            else
            {
                RefreshDisplay();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitData(bool result, int eventCount)
        {
            if (!IsInit)
            {
                IsInit = true;

                // With asset caching on, the content is asked for event and pack images, and the
                // pack icon goes through LoadEventImage. That call takes its cached branch and
                // dispatches LOAD_EVENT_IMAGE.
                if (GameConfiguration.Instance.Get<bool>(GameConfiguration.FLAG_SOCIAL_HUB_ASSET_CACHE_ENABLED))
                {
                    this.mc_content.DispatchEvent(new TouchEventArgs(Ixtarex.Engine.UI.TouchEvent.GET_EVENT_IMAGES, null));
                    this.mc_content.DispatchEvent(new TouchEventArgs(Ixtarex.Engine.UI.TouchEvent.GET_PACK_IMAGES, null));
                    LoadEventImage(ConfigurationConstants.CMS_NEWSFEED_PACK_ICON_IMAGE, ConfigurationConstants.CMS_NEWSFEED_PACK_ICONS_ZIP);
                }

                EventCount = eventCount;

                // These handlers pair with the removals in Show and Hide. The horizontal move
                // stays locked until a swipe direction is validated.
                mc_swipeZone.AllowPassthroughEvents = true;
                mc_swipeZone.EnableHorizontalSwipe = true;
                mc_swipeZone.SwipeThreshold = _swipeThreshold;
                mc_swipeZone.SwipeTouchBegin += this.EventSwipeTouchBeginHandler;
                mc_swipeZone.SwipeTouchTap += this.EventSwipeTouchTapHandler;
                mc_swipeZone.SwipeDirectionValidated += this.EventSwipeMoveHandler;
                mc_swipeZone.StageCaptureTouchEnd += this.StageCaptureTouchEndHandler;
                mc_swipeZone.LockMaxHorizontalMove = true;
                // The cycle starts with the counter at zero and reads _eventAssetZips, so that
                // list must not be null here.
                this.InitEventCycle();

                return;
            }

            // Every call after the first moves the content on with no direction.
            CycleEvent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadPackIcons()
        {
            mc_packIconsHolder.DispatchEvent(new TouchEventArgs(Ixtarex.Engine.UI.TouchEvent.LOAD_PACK_ICON_IMAGE));

            return;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadEventImage(string image, string zip = null)
        {
            // Without a content clip there is nothing to place an image in, and the cache event
            // has no target.
            if (mc_content == null)
                return;

            if (GameConfiguration.Instance.Get<bool>(GameConfiguration.FLAG_SOCIAL_HUB_ASSET_CACHE_ENABLED))
            {
                Dictionary<string, object> args = new Dictionary<string, object>();

                args.Add("image", image);
                args.Add("zip", zip);

                mc_content.DispatchEvent(new TouchEventArgs(Ixtarex.Engine.UI.TouchEvent.LOAD_EVENT_IMAGE, args));

                return;
            }

            // The uncached path looks up the placeholder named after the image, then reads that
            // name plus the PNG extension from the zip. A missing placeholder or entry ends the
            // load quietly.
            var img = mc_content.GetChildMovieClip(image);

            if (img == null)
                return;

            ZipContentLoader zip_loader = new ZipContentLoader(zip);

            Dictionary<string, object> zip_content = zip_loader.GetZipContent();

            object zip_entry;

            // If the key is missing, TryGetValue leaves zip_entry null. The cast below then yields
            // null and the method returns.
            zip_content.TryGetValue(image + ConfigurationConstants.ASSET_EXTENSION_PNG, out zip_entry);

            byte[] image_bytes = zip_entry as byte[];

            if (image_bytes == null)
                return;

            ImageLoader image_loader = new ImageLoader(image_bytes);

            BitmapData bitmap_data;

            image_loader.GetBitmapData(out bitmap_data);

            Bitmap bitmap = new Bitmap(bitmap_data);

            bitmap.SmoothingQuality = Bitmap.SmoothingQualityType.SmoothingQualityType_Cached;

            BitmapSprite bitmap_sprite = new BitmapSprite();

            bitmap_sprite.Bitmap = bitmap;

            // Inserting at the placeholder's index puts the bitmap in its slot, directly beneath
            // it in drawing order. Hiding the placeholder afterwards leaves only the bitmap
            // visible.
            img.Parent.AddChildAt(bitmap_sprite, img.Parent.Index(img));

            FlashBitmapSizer bitmap_sizer = new FlashBitmapSizer();

            bitmap_sizer.TargetMC = img;
            bitmap_sizer.ImageMC = bitmap_sprite;
            bitmap_sizer.ResizeBitmapInTarget(true);

            img.Visible = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnEventImageHandler(NewsfeedRequestResponse response)
        {
            // The response title names the placeholder clip. Without raw image data the method
            // falls back to the zip, and only when a non-empty zip name is given.
            if (response == null)
                return;

            try
            {
                var img = mc_content.GetChildMovieClip(response.Title);

                if (img == null)
                    return;

                if (response.Data == null || response.Data.data == null)
                {
                    if (response.Zip == null || response.Zip == "")
                    {
                        return;
                    }

                    LoadEventImage(response.Title, response.Zip);

                    return;
                }

                ImageLoader image_loader = new ImageLoader(response.Data.data);

                BitmapData bitmap_data;
                Size image_size = new Size();
                image_size.Width = response.Data.width;
                image_size.Height = response.Data.height;

                // Unlike the zip path, the decode here is given the width and height reported with
                // the data.
                image_loader.GetBitmapData(out bitmap_data, image_size);

                Bitmap bitmap = new Bitmap(bitmap_data);

                bitmap.SmoothingQuality = Bitmap.SmoothingQualityType.SmoothingQualityType_Cached;

                BitmapSprite bitmap_sprite = new BitmapSprite();

                bitmap_sprite.Bitmap = bitmap;

                img.Parent.AddChildAt(bitmap_sprite, img.Parent.Index(img));

                FlashBitmapSizer bitmap_sizer = new FlashBitmapSizer();

                bitmap_sizer.TargetMC = img;
                bitmap_sizer.ImageMC = bitmap_sprite;
                bitmap_sizer.ResizeBitmapInTarget(true);

                img.Visible = false;
            }

            catch (System.Exception e)
            {
                // Any failure while decoding or placing the image is logged with the image title,
                // and the placeholder stays as it was.
                Log.LogError(Log.LogCategory.UI, "Failed to load news image " + response.Title + " - " + e.ToString());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EventSwipeTouchTapHandler(object sender, TouchEventArgs touchEvent)
        {
            // A tap always moves forward one event and wraps past the last one back to 0.
            _currentIndex++;

            if (_currentIndex < 0)
            {
                _currentIndex = TotalCount - 1;
            }

            if (_currentIndex >= TotalCount)
            {
                _currentIndex = 0;
            }

            // The tap is logged as a click only while horizontal swiping is off. The source is
            // "notification" when the game state holds a TIMER entry and "hub" otherwise.
            if (!mc_swipeZone.EnableHorizontalSwipe)
            {
                MenuGameStateSocialHub game_state = (MenuGameStateSocialHub)Menu.UserInterface.GetGameState();

                if (game_state != null)
                {
                    Dictionary<string, object> analytics_data = new Dictionary<string, object>();
                    bool is_notification = game_state.StateData.ContainsKey(MenuGameStateSocialHub.TIMER);

                    analytics_data[AnalyticsConstants.DDNA_SOCIAL_HUB_NEWSFEED_SOURCE_INDEX] = _currentIndex;

                    analytics_data[AnalyticsConstants.DDNA_REDIRECTION] = string.IsNullOrEmpty(_currentRedirection) ? "null" : _currentRedirection;

                    analytics_data[AnalyticsConstants.DDNA_SOCIAL_HUB_NEWSFEED_SOURCE] = (is_notification) ? AnalyticsConstants.DDNA_SOCIAL_HUB_NEWSFEED_SOURCE_NOTIFICATION : AnalyticsConstants.DDNA_SOCIAL_HUB_NEWSFEED_SOURCE_HUB;

                    game_state.LogAnalytics(AnalyticsConstants.DDNA_EVENT_NAME_NEWSFEED_CLICKED, analytics_data);
                }
            }

            CycleEvent(false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EventSwipeTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            // A swipe starting cancels the shared token, which stops any pending title update tied
            // to it.
            this.CancellationToken.Cancel();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EventSwipeMoveHandler(Vector2 deltaPos)
        {
            this.mc_swipeZone.LockMaxHorizontalMove = false;

            // Both tests use the threshold T. For example, with T = 50: X = -80 increments, X = 80
            // decrements, and X = 20 meets both tests and leaves the index unchanged.
            if (deltaPos.X >= -mc_swipeZone.SwipeThreshold)
            {
                _currentIndex--;
            }

            if (deltaPos.X <= mc_swipeZone.SwipeThreshold)
            {
                _currentIndex++;
            }

            if (_currentIndex < 0)
            {
                _currentIndex = TotalCount - 1;
            }

            if (_currentIndex >= TotalCount)
            {
                _currentIndex = 0;
            }

            MenuGameStateSocialHub game_state = (MenuGameStateSocialHub)Menu.UserInterface.GetGameState();

            if (game_state != null)
            {
                Dictionary<string, object> analytics_data = new Dictionary<string, object>();
                bool is_notification = game_state.StateData.ContainsKey(MenuGameStateSocialHub.TIMER);
                analytics_data[AnalyticsConstants.DDNA_SOCIAL_HUB_NEWSFEED_SOURCE_INDEX] = _currentIndex;

                analytics_data[AnalyticsConstants.DDNA_REDIRECTION] = string.IsNullOrEmpty(_currentRedirection) ? "null" : _currentRedirection;

                analytics_data[AnalyticsConstants.DDNA_SOCIAL_HUB_NEWSFEED_SOURCE] = (is_notification) ? AnalyticsConstants.DDNA_SOCIAL_HUB_NEWSFEED_SOURCE_NOTIFICATION : AnalyticsConstants.DDNA_SOCIAL_HUB_NEWSFEED_SOURCE_HUB;

                game_state.LogAnalytics(AnalyticsConstants.DDNA_EVENT_NAME_NEWSFEED_SWIPED, analytics_data);
            }

            // The direction goes to CycleEvent as a boxed bool, true when the move reached -T or
            // further.
            CycleEvent(deltaPos.X <= -mc_swipeZone.SwipeThreshold);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StageCaptureTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // With at most one event, the horizontal move is locked again once the touch ends.
            if (TotalCount <= 1)
            {
                mc_swipeZone.LockMaxHorizontalMove = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitEventCycle()
        {
            // When the background does not cycle, the content is told to stop its carousel. The
            // cycle counter still starts, because _startCycle is set in either case.
            _cycleBackground = (_eventAssetZips.Count > 1) && _cycleDuration > 0;

            _currentCycleTime = 0;
            _startCycle = true;

            if (!_cycleBackground)
            {
                mc_content.DispatchEvent(new TouchEventArgs(Ixtarex.Engine.UI.TouchEvent.STOP_CAROUSEL));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CycleEvent(object isBackward = null)
        {
            // Adding 2 and then calling OnTimer, which subtracts 1, leaves the countdown one
            // higher and redraws the title. For example, 10 becomes 12 and then 11.
            tf_time.Text = "";

            _remainingTime = _remainingTime + 2;

            OnTimer(null, null);

            // Swiping is locked and the content hidden while the switch happens.
            // CompleteEventCycle runs at once, with no tween, to send the new index and show the
            // content again.
            mc_swipeZone.LockMaxHorizontalMove = true;
            mc_content.DispatchEvent(new TouchEventArgs(Ixtarex.Engine.UI.TouchEvent.HIDE_CONTENT));
            CompleteEventCycle(null, isBackward);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CompleteEventCycle(ITween tween, object isBackward)
        {
            mc_content.DispatchEvent(new TouchEventArgs(Ixtarex.Engine.UI.TouchEvent.SET_CURRENT_EVENT_INDEX, _currentIndex));
            mc_content.DispatchEvent(new TouchEventArgs(Ixtarex.Engine.UI.TouchEvent.SHOW_CONTENT));

            // After the switch, swiping stays locked only when there is at most one event.
            mc_swipeZone.LockMaxHorizontalMove = (TotalCount <= 1);
        }
    }
}
