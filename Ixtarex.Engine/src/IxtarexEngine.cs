using System;
using System.Linq;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Finds a component again in the objects that use it: the static batching keeps its meshes
    /// by their components and reaches them through its own object.
    /// </summary>
    public static class IxtarexEngine
    {
        /// <summary>
        /// The component that stands for component in gameObject's tree: the component itself
        /// when it lies there, else the one of its type on an object of the same name (null when
        /// there is none).
        /// </summary>
        public static void Resolve<T>(T component, GameObject gameObject, out T resolved) where T : Component
        {
            GameObject owner = component.GameObject;
            if (owner == gameObject || gameObject.AllChildren.Contains(owner))
                resolved = component;
            else
                resolved = gameObject.AllComponents.OfType<T>().FirstOrDefault(c => c.GameObject.Name == owner.Name);
        }

        /// <summary>
        /// Runs action on gameObject, reached from the component's own object, with the component.
        /// An object links to no other here, so the action runs once.
        /// </summary>
        public static void ForEachGameObjectFollowLinks<T>(T component, GameObject gameObject, Action<GameObject, GameObject, T> action) where T : Component
        {
            action(gameObject, component.GameObject, component);
        }
    }

    /// <summary>
    /// The rendering layers that the static batching names: meshes drawn on their own, outside
    /// any batch, are on Unbatched.
    /// </summary>
    public static class RenderingLayers
    {
        public const int Unbatched = -1;
    }

    /// <summary>
    /// Whether the engine runs inside the editor (as MainLoop is told); the game runs outside it.
    /// </summary>
    public static class Editor
    {
        public static bool Mode { get; internal set; }
    }

    /// <summary>
    /// Where the engine runs: InEditorPlayMode while it runs inside the editor (Editor.Mode) and
    /// one of its worlds plays.
    /// </summary>
    public static class EngineInfo
    {
        public static bool InEditorPlayMode
        {
            get { return Editor.Mode && GameApplication.Instance != null && GameApplication.Instance.Worlds.Any(world => world.PlayMode == PlayMode.Play); }
        }
    }

    /// <summary>
    /// Where the tools find the assets: the application's data folder, ending with a separator,
    /// so that an asset's relative path is added to it.
    /// </summary>
    public static class EditorUtils
    {
        public static string GetAssetPath()
        {
            return World.RootFolder == null ? string.Empty : World.RootFolder + System.IO.Path.DirectorySeparatorChar;
        }
    }
}
