using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Controls.List
{
    /// <summary>
    /// The value a list's value is drawn to: X, which Value gives as a point; Velocity, how far
    /// the value went at the last move of a drag.
    /// </summary>
    public class ValueSpring
    {
        public Point Value { get; } = new Point();

        public Point Velocity { get; } = new Point();

        public float X { get => Value.X; set => Value.X = value; }
    }
}
