/*
 * Host-side owner of a running script. It hands out its state machine, its game object, that
 * object's name and components, and the host's clock and paused flag, and it takes log messages.
 * Components are looked up by type name.
 */
using Ixtarex.Util;
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    public interface IScriptComponent
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        IStateMachine GetStateMachine();

        [MethodImpl(MethodImplOptions.NoInlining)]
        object GetGameObject();

        [MethodImpl(MethodImplOptions.NoInlining)]
        string GetGameObjectName();

        [MethodImpl(MethodImplOptions.NoInlining)]
        object[] GetGameObjectComponents();

        [MethodImpl(MethodImplOptions.NoInlining)]
        object GetGameObjectComponent(string type);

        /// <summary>
        /// The three overloads differ only in which object is searched: the owner's own object, an
        /// object given by name, or an object given directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        object GetGameObjectComponent(string gameObjectName, string type);

        [MethodImpl(MethodImplOptions.NoInlining)]
        object GetGameObjectComponent(object gameObject, string type);

        float Time { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        bool IsPaused { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void GameLog(string message);

        /// <summary>
        /// Called by the host once the owner's sequence is set and initialised.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ScriptComponentInitialized();
    }
}
