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
            objects = new System.Collections.Generic.HashSet<T>();
        }
        /// <summary>
        /// Room made for that many objects at first.
        /// </summary>
        public ObjectsPool(int capacity)
        {
            objects = new System.Collections.Generic.HashSet<T>(capacity);
        }
        /// <summary>
        /// The object is kept for reuse.
        /// </summary>
        public void FreeObject(T obj)
        {
            objects.Add(obj);
        }
        /// <summary>
        /// An object given back for reuse: kept as a freed one.
        /// </summary>
        public void ReturnObject(T obj)
        {
            FreeObject(obj);
        }
    }
}
