using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    /// <summary>
    /// References to a property of the components of an engine object.
    /// </summary>
    public static class PropertyReferenceExtensions
    {
        extension(PropertyReference)
        {
            /// <summary>
            /// The property named by the path on every component of the component's object that
            /// has it, in the object's order.
            /// </summary>
            public static List<PropertyReference> ResolveProperty(Component component, string[] path)
            {
                return component.GameObject.Components
                    .Where(c => c.GetType().GetProperty(path[0]) != null)
                    .Select(c => new PropertyReference(c, path[0]))
                    .ToList();
            }
        }
    }
}
