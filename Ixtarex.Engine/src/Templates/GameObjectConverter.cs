using Ixtarex.Templates;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Reads and writes a game object as a template: its own members, then "Components" (the
    /// component templates, in order) and "Children" (the game object templates of its children).
    /// </summary>
    internal partial class GameObjectConverter : Ixtarex.Templates.DefaultConverter
    {
        static readonly TName ComponentsName = new TName("Components");
        static readonly TName ChildrenName = new TName("Children");

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameObjectConverter() : base(typeof(GameObject))
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void BindInstance(object instance, TNode sourceNode, TemplateContext context)
        {
            base.BindInstance(instance, sourceNode, context);

            GameObject gameObject = instance as GameObject;
            string gameObjectName = (string)sourceNode["Name"]?.Value;
            // Register the instance under the Name attribute of its template node.
            if (gameObjectName != null)
            {
                gameObject.Name = gameObjectName;
                context.Set(gameObjectName, instance);
            }
            // Components bound in this context read "owner", so they attach to this game object.
            context.Set("owner", gameObject);

            // Only the value 1 sets the flag.
            if (sourceNode["DisableDefaultTransform"] != null && (int)(sourceNode["DisableDefaultTransform"].Value) == 1)
            {
                gameObject.disableDefaultTransform = true;
            }
            // Matches "true" in any letter case.
            if (sourceNode["Prefab"] != null && string.Compare((string)sourceNode["Prefab"].Value, "true", true) == 0)
            {
                gameObject.isPrefab = true;
            }

            // Applied again to an object it already built (a template layer set on it), the
            // template takes its layer to the components and children instead of making new ones.
            if (gameObject.ComponentsCount > 0 || gameObject.ChildrenCount > 0)
            {
                string layer = ((ITemplatable)gameObject).TemplateLayer;
                foreach (Component component in gameObject.Components.ToArray())
                    component.SetTemplateLayer(layer);
                foreach (GameObject child in gameObject.Children.ToArray())
                    child.SetTemplateLayer(layer);
                return;
            }

            foreach (TNode componentNode in sourceNode[ComponentsName]?.Children ?? Enumerable.Empty<TNode>())
                TemplateActivator.Create(componentNode, typeof(Component), context);

            foreach (TNode childNode in sourceNode[ChildrenName]?.Children ?? Enumerable.Empty<TNode>())
                ((GameObject)TemplateActivator.Create(childNode, typeof(GameObject), context)).Parent = gameObject;
        }

        /// <summary>
        /// A level names another of its objects by the path of the children's names from its
        /// root ("Factions/Red"); a member of a component type takes that object's component of
        /// the type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object FindReference(object root, string path, Type type)
        {
            GameObject found = (root as GameObject)?.Find(path);
            if (found == null || type.IsInstanceOfType(found))
                return found;
            return found.FindComponent(component => type.IsInstanceOfType(component));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override TNode ToTemplate(object value)
        {
            var template = base.ToTemplate(value);
            var gameObject = (GameObject)value;

            if (gameObject.Name != null)
                template[new TName("Name")] = new TValue(gameObject.Name);
            if (gameObject.ComponentsCount > 0)
                template[ComponentsName] = ToArray(gameObject.Components.Select(TObject.From));
            if (gameObject.ChildrenCount > 0)
                template[ChildrenName] = ToArray(gameObject.Children.Select(TObject.From));
            return template;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static TArray ToArray(IEnumerable<TNode> nodes)
        {
            var array = new TArray();
            foreach (var node in nodes)
                array.Add(node);
            return array;
        }
    }
}
