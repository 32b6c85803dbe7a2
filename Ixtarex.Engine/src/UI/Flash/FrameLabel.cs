namespace Ixtarex.Engine.UI.Flash
{
    /// <summary>
    /// A label the movie gives one frame of a timeline (frames count from 1).
    /// </summary>
    public class FrameLabel
    {
        public string Name { get; }
        public int Frame { get; }

        public FrameLabel(string name, int frame)
        {
            Name = name;
            Frame = frame;
        }
    }

    /// <summary>
    /// One display-list tag of a frame (place, move or remove a character), as the player reads it
    /// from the movie.
    /// </summary>
    public class PlaylistData
    {
    }

    /// <summary>
    /// Code a timeline runs when its playhead enters a frame.
    /// </summary>
    public delegate void FrameScript(Ixtarex.Engine.UI.Flash.Display.MovieClip movie);
}
