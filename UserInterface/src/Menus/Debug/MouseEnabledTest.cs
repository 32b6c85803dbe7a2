/*
 * Debug menu that loops a Video through randomly chosen playlists. PickPlaylist chooses a playlist
 * with GameRandom.NonDeterministic and starts its first file. PlayNext steps through entries 0 to
 * 2 and then picks again. VideoPlaybackHandler calls PlayNext when playback stops or fails.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Util;
using UserInterface.Components;

namespace UserInterface.Menus.Debug
{
    public class MouseEnabledTest : MenuBase, IFastAccess
    {
        int CurrentPlayList;
        int CurrentIndex;

        System.Collections.Generic.List<System.Collections.Generic.List<String>> Playlists;
        System.Collections.Generic.List<String> Tier3;
        System.Collections.Generic.List<String> Tier4;
        System.Collections.Generic.List<String> Tier5;

        Video mc_video;

        protected override void Init()
        {
            base.Init();
        }

        protected override void Destroy()
        {
            base.Destroy();
        }

        void PickPlaylist()
        {
            CurrentPlayList = Game.GameRandom.NonDeterministic.Next(0, Playlists.Count);
            CurrentIndex = 0;
            this.mc_video.File = this.Playlists[CurrentPlayList][CurrentIndex];
        }

        void PlayNext()
        {
            // After entry 2 a new playlist is picked, and -1 lets the pre-increment below land on
            // 0, so each playlist needs at least three entries.
            if (CurrentIndex == 2)
            {
                PickPlaylist();
                CurrentIndex = -1;
            }
            this.mc_video.File = this.Playlists[CurrentPlayList][++CurrentIndex];
        }

        void VideoPlaybackHandler(Object sender, VideoPlaybackEventArgs videoEvent)
        {
            if (videoEvent.Code == VideoPlaybackEventArgs.StatusCode.Stop)
            {
                this.PlayNext();
            }
            else if (videoEvent.Code == VideoPlaybackEventArgs.StatusCode.Error)
            {
                // Errors advance like a normal stop, so a file that fails does not halt the loop.
                this.PlayNext();
            }
        }
    }
}
