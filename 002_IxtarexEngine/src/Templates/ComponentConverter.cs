using Ixtarex.Templates;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    internal class ComponentConverter : Ixtarex.Templates.DefaultConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ComponentConverter() : base(typeof(Component))
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void BindInstance(object instance, TNode sourceNode, TemplateContext context)
        {
            base.BindInstance(instance, sourceNode, context);

            // Link both ways: the component points at the game object stored under "owner", and
            // that object lists the component.
            Component component = instance as Ixtarex.Engine.Component;
            GameObject gameObject = context.Get<GameObject>("owner");
            if (gameObject != null)
                gameObject.AddComponent(component);
        }
    }
}
