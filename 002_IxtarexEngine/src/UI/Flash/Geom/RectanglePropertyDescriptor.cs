using System.ComponentModel;

namespace Ixtarex.Engine.UI.Flash.Geom
{
    /// <summary>
    /// Internal, so it is reached only through the component model, which calls ResetValue and
    /// SetValue.
    /// </summary>
    internal class RectanglePropertyDescriptor : System.ComponentModel.PropertyDescriptor
    {
        public override void ResetValue(object component)
        {
        }

        public override void SetValue(object component, object value)
        {
        }
    }
}
