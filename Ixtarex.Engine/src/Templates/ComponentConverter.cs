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

        /// <summary>
        /// A template naming a component type that exists nowhere gives no component (the
        /// activator has told its error handler): the object is made without it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object Create(TNode node, System.Type type, TemplateContext context)
        {
            if (type.IsAbstract)
            {
                Log.Warning("No component type " + node.DeclaredType + " in " + node.SourceName + "; left out");
                return null;
            }
            return base.Create(node, type, context);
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
            {
                component.gameObject = gameObject;
                gameObject.components.Add(component);
            }

            // The component takes the Name attribute of its template node, as a game object does.
            string componentName = sourceNode[new TName("Name")]?.Value as string;
            if (componentName != null)
                component.Name = componentName;
        }
    }
}
