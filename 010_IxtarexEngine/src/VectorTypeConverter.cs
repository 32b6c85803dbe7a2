using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public class VectorTypeConverter : TypeConverter
    {
        private Type type;
        private string[] propertyNames;

        /// <summary>
        /// Protected, so only derived converters create one. Each passes its vector type and the
        /// property names it keeps.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected VectorTypeConverter(Type type, string[] propertyNames)
        {
            this.type = type;
            this.propertyNames = propertyNames;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Set(object instance, string name, object value)
        {
        }


    }

}
