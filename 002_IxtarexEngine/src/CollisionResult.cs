namespace Ixtarex.Engine
{
    public struct CollisionResult
    {
        /// <summary>
        /// Runs before the first access to a static member. Creating a default value does not
        /// trigger it.
        /// </summary>
        static CollisionResult()
        {
        }
    }
}
