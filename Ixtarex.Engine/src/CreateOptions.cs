namespace Ixtarex.Engine
{
    /// <summary>
    /// Options of a game object made from a template.
    /// </summary>
    public class CreateOptions
    {
    }
}
