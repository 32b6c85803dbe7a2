namespace Ixtarex.Engine.TableLoader
{
    /// <summary>
    /// Base of the typed views of a database table that the table caches hold by name.
    /// </summary>
    public abstract class TableBase
    {
    }
}
