/*
 * Declares a MenuBase screen that holds a throbber, a loading sprite, a progress text and bar, a
 * normal and a wide splash bitmap with a ratio each, a video and a license text, plus DlcComponent
 * and World getters. Init and Destroy pass straight to MenuBase. The listener, focus, back-key,
 * resize, DLC, video and fast-access members have empty bodies, and those overrides never call
 * base, so MenuBase's own handling in them is skipped for this screen.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Media;
using UserInterface.Components;
namespace UserInterface.Loading
{
    public class FirstLoading : MenuBase, IFastAccess
    {
        protected UserInterface.Controls.Throbber.Throbber mc_throbber;
        protected Sprite mc_loading;
        protected TextBase tf_loadingProgress;
        protected UserInterface.Components.ProgressBar mc_loadingProgress;
        protected BitmapBase splash;
        protected BitmapBase splash_wide;
        protected Video mc_video;
        protected float defaultSplashRatio;
        protected float wideSplashRatio;
        private TextBase tf_license;
        /// <summary>
        /// Static, so one map is shared by every FirstLoading instance rather than held per screen.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// Get-only auto properties, so only a constructor or an initializer can assign them.
        /// </summary>
        protected DlcComponent DlcComponent { get; }
        protected Ixtarex.Engine.World World { get; }
        public FirstLoading()
        {
        }
        protected override void Init()
        {
            base.Init();
        }
        protected override void Destroy()
        {
            base.Destroy();
        }
        protected override void RegisterBaseListeners()
        {
        }
        protected override void UnregisterBaseListeners()
        {
        }
        protected override void OnFocusIn(object sender, EventArgs e)
        {
        }
        protected override void OnFocusOut(object sender, EventArgs e)
        {
        }
        private void UpdateSplashScreen()
        {
        }
        public override void OnBackKeyPress()
        {
        }
        private void OnStageResized(object sender, EventArgs e)
        {
        }
        private void DlcStartHandler(object sender, string e)
        {
        }
        private void FadeInDLC(object param)
        {
        }
        private void DlcProgressHandler(object sender, DlcComponent.ProgressEventData e)
        {
        }
        private void DlcCompleteHandler(object sender, string e)
        {
        }
        private void DlcErrorHandler(object sender, DlcComponent.DownloadException e)
        {
        }
        public void PlayVideo()
        {
        }
        public void StopVideo()
        {
        }
        private void VideoPlaybackHandler(object sender, VideoPlaybackEventArgs videoEvent)
        {
        }
        /// <summary>
        /// Explicit implementation: callers reach it only through an IFastAccess reference, and it
        /// ignores token, level and value.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
