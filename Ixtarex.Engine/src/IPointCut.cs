namespace Ixtarex.Engine
{
    /// <summary>
    /// A component on which the game's pointcuts are triggered (the CRM).
    /// </summary>
    public interface IPointCut
    {
    }
}
