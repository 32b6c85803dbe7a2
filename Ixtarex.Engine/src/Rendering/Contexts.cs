using System;
using System.Linq;

namespace Ixtarex.Engine.Rendering
{
    /// <summary>
    /// The current object of a kind of rendering context (T, such as IEnvMapConfig), for the
    /// components that read it.
    /// </summary>
    public static class Contexts<T> where T : class
    {
        public static readonly Current currents = new Current();

        public class Current
        {
            T value;

            /// <summary>
            /// The current T: the first time it is asked for, one of the class beside T that
            /// implements it is made (EnvMapConfig for IEnvMapConfig); null when there is none.
            /// </summary>
            public T Get()
            {
                lock (this)
                {
                    if (value == null)
                    {
                        Type type = typeof(T).Assembly.GetTypes().FirstOrDefault(t => typeof(T).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && t.GetConstructor(Type.EmptyTypes) != null);
                        if (type != null)
                            value = (T)Activator.CreateInstance(type);
                    }
                    return value;
                }
            }
        }
    }
}
