using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Whether its object is currently shown. An object carrying one (a skill marker, a character's
    /// visual) is shown or hidden by it; VisualCharacterLoaderComponent reads it for the markers' meshes.
    /// </summary>
    [Component("Game/Visibility")]
    class VisibilityComponent : Component
    {
        bool isVisible = true;
        public bool IsVisible
        {
            get { return videoMemoryObject != null ? videoMemoryObject.IsVisible : isVisible; }
            set { isVisible = value; }
        }

        VisibilityComponent videoMemoryObject;

        /// <summary>
        /// The visibility this one follows (a character's, for its visual): while set, this object
        /// is shown when that one is.
        /// </summary>
        public void SetVideoMemoryObject(VisibilityComponent visibility)
        {
            videoMemoryObject = visibility;
        }
    }
}
