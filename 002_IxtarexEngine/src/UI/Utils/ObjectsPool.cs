namespace Ixtarex.Engine.UI.Utils
{
    public class ObjectsPool<T>
    {
        /// <summary>
        /// A HashSet, so it holds each object at most once.
        /// </summary>
        private System.Collections.Generic.HashSet<T> objects;
        public ObjectsPool()
        {
        }
        public void FreeObject(T obj)
        {
        }
    }
}
