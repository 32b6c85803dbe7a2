namespace Ixtarex.Engine
{
    /// <summary>
    /// A component whose image exposure can be compensated.
    /// </summary>
    public interface IExposureCompensated
    {
    }

    /// <summary>
    /// How the exposure is chosen; every mode but Automatic is manual.
    /// </summary>
    public enum ExposureModes
    {
        Automatic
    }
}
