namespace Ixtarex.Engine.UI.Flash.Geom
{
    /// <summary>
    /// A point of the display list: its x and y.
    /// </summary>
    public class Point
    {
        public float X { get; set; }
        public float Y { get; set; }

        public Point()
        {
        }

        public Point(float x, float y)
        {
            X = x;
            Y = y;
        }
    }
}
