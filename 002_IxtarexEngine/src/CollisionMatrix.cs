namespace Ixtarex.Engine
{
    public class CollisionMatrix
    {
        [Templates.TemplateIgnore(false)]
        public int[] Data;
        public CollisionMask this[CollisionLayer index] { set {} }
        public bool this[CollisionLayer indexA, CollisionLayer indexB] { set {} }

        public CollisionMatrix()
        {
        }
    }
}
