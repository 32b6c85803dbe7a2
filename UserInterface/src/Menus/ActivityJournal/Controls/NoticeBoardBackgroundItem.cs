/*
 * Defines a Sprite-based notice board background item that carries a NoticeBoardItem plus state
 * for one image download: the bridge used for it, the image key, download flags, a tween, a
 * blocker sprite and a dot throbber. DownloadImage is the public entry point, taking a bridge and
 * an image string, with separate members for the completion response, a retry callback and removal
 * from the stage.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.Content;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UserInterface.Bridges.ChinaSpecifics;
using UserInterface.Controls.Throbber;

namespace UserInterface.Menus.ActivityJournal.Controls
{
    internal class NoticeBoardBackgroundItem : Sprite, IFastAccess
    {
        /// <summary>
        /// The getter and setter pass straight through to _nbItem with no checks, so a null is
        /// stored as given.
        /// </summary>
        public NoticeBoardItem NBItem
        {
            get
            {
                return _nbItem;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                _nbItem = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoticeBoardBackgroundItem()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// This takes the NoticeBoardRequestResponse type nested in ChinaSpecificsComponent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDownloadComplete(ChinaSpecificsComponent.NoticeBoardRequestResponse response)
        {
        }

        /// <summary>
        /// It takes a single object argument, the shape of a one-argument callback.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RetryDownloading(object param)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DownloadImage(ChinaSpecificsBridge noticeBoardBridge, string image)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        private ChinaSpecificsBridge _noticeBridge;

        private Tween _tween;

        /// <summary>
        /// Both bools start false and ImageKey stays null until a caller sets them.
        /// </summary>
        public bool IsDownloadableImage;

        public bool IsDownloading;

        public string ImageKey;

        public Sprite Blocker;

        public DotThrobber Throbber;

        private NoticeBoardItem _nbItem;

        /// <summary>
        /// This static map is shared by every NoticeBoardBackgroundItem instance.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
