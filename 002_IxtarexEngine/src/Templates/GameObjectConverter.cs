using Ixtarex.Templates;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    internal partial class GameObjectConverter : Ixtarex.Templates.DefaultConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void BindInstance(object instance, TNode sourceNode, TemplateContext context)
        {
            base.BindInstance(instance, sourceNode, context);

            string gameObjectName = (string)sourceNode["Name"].value;
            // Register the instance under the Name attribute of its template node.
            context.map[gameObjectName] = instance;
            this.gameObject = instance as GameObject;
            // Components bound in this context read "owner", so they attach to this game object.
            context.Add("owner", this.gameObject);

            if (objectsMapPerGameObject == null)
				objectsMapPerGameObject = new Dictionary<string, object>();
			// objectsMap is in the context only while the default transform is added, and is
			// removed right after.
			context.Add("objectsMap", objectsMapPerGameObject);

			if ((!gameObject.disableDefaultTransform) && (sourceNode.Contains("Transform") == false) && (sourceNode.Contains("RectTransform") == false))
			{
				// Default behaviour in case of not having any TNode containing "Transform" or "RectTransform" as child
				// -> Transform component will be implicitly added
				// Special case: If template has "DisableDefaultTransform" set, default transform component will be disabled.
				object transform = Deserialize(@"<Transform />");
				gameObject.AddComponentFromTemplateContext((Component)transform, context);
			}

			context.Remove("objectsMap");

            // Only the value 1 sets the flag.
            if (sourceNode["DisableDefaultTransform"] != null && (int)(sourceNode["DisableDefaultTransform"].value) == 1)
            {
                gameObject.disableDefaultTransform = true;
            }
            // Matches "true" in any letter case.
            if (sourceNode["Prefab"] != null && string.Compare((string)sourceNode["Prefab"].value, "true", true) == 0)
            {
                gameObject.isPrefab = true;
            }
			// Only top-level objects go straight into the scene.
			if (gameObject.parent == null)
			{
				context.scene.AddGameObject(gameObject);
			}
        }
    }
}
