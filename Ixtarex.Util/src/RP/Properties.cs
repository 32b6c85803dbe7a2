using System;
using System.Collections.Generic;

namespace Ixtarex.Util.RP
{
    /// <summary>
    /// Rendering properties, one object of each kind, made the first time it is asked for.
    /// </summary>
    public class Properties
    {
        private readonly Dictionary<Type, object> properties = new Dictionary<Type, object>();

        public T Get<T>() where T : class, new()
        {
            object value;
            if (!properties.TryGetValue(typeof(T), out value))
                properties[typeof(T)] = value = new T();
            return (T)value;
        }
    }
}
