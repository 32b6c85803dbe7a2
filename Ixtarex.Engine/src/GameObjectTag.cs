namespace Ixtarex.Engine
{
    /// <summary>
    /// A tag by name: the component's Name is the tag, Value what it holds (may be empty).
    /// GameObject.TagHasObject looks an object's tags up.
    /// </summary>
    [Component(ComponentPath = "Tags/Game Object Tag")]
    public class GameObjectTag : TagComponent
    {
        public GameObjectTag()
        {
        }

        public GameObjectTag(string value)
        {
            Value = value;
        }

        public string Value { get; set; }
    }
}
