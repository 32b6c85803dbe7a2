using System.Linq;
using Ixtarex.Engine;
using Game;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// What the game's blocks ask of the context they run in: the object that owns the running
    /// script (its sequence component's object) and that object's components.
    /// </summary>
    public static class GameScriptContextExtensions
    {
        extension(IScriptContext context)
        {
            /// <summary>
            /// The object of the script's owner; null when the owner is not a component.
            /// </summary>
            public GameObject runtime => context.GetScriptOwner()?.GetGameObject() as GameObject;

            public GameObject gameObject => context.runtime;

            /// <summary>
            /// The owner object's component of that type, or null when it has none.
            /// </summary>
            public T requestOptionalGameObjectComponent<T>() where T : Component
            {
                return context.runtime?.GetComponents<T>().FirstOrDefault();
            }
        }
    }
}
