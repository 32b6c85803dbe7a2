namespace Ixtarex.Sequences
{
    /// <summary>
    /// The id of the scene a screen block shows, as its property holds it.
    /// </summary>
    public class SceneIdProperty : CustomField
    {
        public SceneIdProperty(string value)
            : base(value)
        {
        }
    }

    /// <summary>
    /// The name of the scene a screen block shows, as its property holds it.
    /// </summary>
    public class SceneNameProperty : CustomField
    {
        public SceneNameProperty(string value)
            : base(value)
        {
        }
    }
}
