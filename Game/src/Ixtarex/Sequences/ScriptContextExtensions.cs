using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// What the behaviour-tree blocks ask of the script that runs them.
    /// </summary>
    static class ScriptContextExtensions
    {
        /// <summary>
        /// The script owner's component of that type, or null when it has none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T requestOptionalGameObjectComponent<T>(this IScriptContext context) where T : class
        {
            return context.GetScriptOwner().GetGameObjectComponent(typeof(T).Name) as T;
        }
    }
}
