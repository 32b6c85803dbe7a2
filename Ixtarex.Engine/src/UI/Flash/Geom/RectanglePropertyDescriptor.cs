using System.ComponentModel;

namespace Ixtarex.Engine.UI.Flash.Geom
{
    /// <summary>
    /// Internal, so it is reached only through the component model, which calls ResetValue and
    /// SetValue.
    /// </summary>
    internal class RectanglePropertyDescriptor : System.ComponentModel.PropertyDescriptor
    {
        private readonly System.Reflection.PropertyInfo property;

        /// <summary>
        /// Describes one member of a rectangle (X, Y, Width or Height) for a property grid.
        /// </summary>
        public RectanglePropertyDescriptor(System.Reflection.PropertyInfo property)
            : base(property.Name, null)
        {
            this.property = property;
        }

        public override System.Type ComponentType
        {
            get { return typeof(Rectangle); }
        }

        public override System.Type PropertyType
        {
            get { return property.PropertyType; }
        }

        public override bool IsReadOnly
        {
            get { return !property.CanWrite; }
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override object GetValue(object component)
        {
            return property.GetValue(component);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return true;
        }

        public override void ResetValue(object component)
        {
        }

        public override void SetValue(object component, object value)
        {
        }
    }
}
