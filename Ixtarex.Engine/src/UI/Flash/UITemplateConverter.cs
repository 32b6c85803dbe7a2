using Ixtarex.Templates;

namespace Ixtarex.Engine.UI.Flash
{
    public class UITemplateConverter : Ixtarex.Templates.DefaultConverter
    {
        /// <summary>
        /// Replaces the default converter's handling of assigning a named node value to an
        /// instance.
        /// </summary>
        /// <summary>
        /// Converts templates of display objects.
        /// </summary>
        public UITemplateConverter()
            : base(typeof(Ixtarex.Engine.UI.Flash.Display.DisplayObject))
        {
        }

        /// <summary>
        /// A display object a template gives a container under a name becomes its child of that
        /// name; any other value sets the member.
        /// </summary>
        public override void SetNodeValue(object instance, Ixtarex.Templates.TName name, object value)
        {
            if (instance is Ixtarex.Engine.UI.Flash.Display.DisplayObjectContainer && value is Ixtarex.Engine.UI.Flash.Display.DisplayObject)
                ((ITemplatable)instance).SetTemplateChild(name.Name, (ITemplatable)value);
            else
                base.SetNodeValue(instance, name, value);
        }
    }
}
