using Ixtarex.Templates;

namespace Ixtarex.Engine.UI.Flash
{
    public class UITemplateConverter : Ixtarex.Templates.DefaultConverter
    {
        /// <summary>
        /// Replaces the default converter's handling of assigning a named node value to an
        /// instance.
        /// </summary>
        public override void SetNodeValue(object instance, Ixtarex.Templates.TName name, object value)
        {
        }
    }
}
