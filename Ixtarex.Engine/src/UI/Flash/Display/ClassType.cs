/*
 * Wraps a runtime type, exposing its name and, through BaseType, a recursively built chain of
 * wrappers for its ancestors that are display objects.
 */
namespace Ixtarex.Engine.UI.Flash.Display {
    using System;
    using System.ComponentModel;

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ClassType {
        private Type type;

        public ClassType BaseType { get; }

        /// <summary>
        /// Stores the given type without any checks.
        /// </summary>
        public ClassType(Type type) {
            this.type = type;
            // The chain ends at the first base type not assignable to DisplayObject, leaving
            // BaseType null there.
            if (type.BaseType != null && typeof(DisplayObject).IsAssignableFrom(type.BaseType)) {
                this.BaseType = new ClassType(type.BaseType);
            }
        }

        public string Name {
            get { return this.type.Name; }
        }
    }
}
