namespace Ixtarex.Engine
{
    /// <summary>
    /// How a visible set detector tracks what it sees; set from templates as a number. The
    /// default (0) follows the detector's parent; DynamicMesh tracks a dynamic mesh, the detector
    /// placed on its own.
    /// </summary>
    public enum VisibilityMode
    {
        DynamicMesh = 1
    }
}
