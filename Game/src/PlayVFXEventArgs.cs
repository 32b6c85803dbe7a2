using System;

namespace Game
{
    /// <summary>
    /// The effect a menu hero's animation asks to play.
    /// </summary>
    public class PlayVFXEventArgs : EventArgs
    {
        public string VFXID { get; set; }
    }
}
