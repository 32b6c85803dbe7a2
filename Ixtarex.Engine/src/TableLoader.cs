namespace Ixtarex.Engine.TableLoader
{
    /// <summary>
    /// Base of the typed views of a database table that the table caches hold by name.
    /// </summary>
    public abstract class TableBase
    {
        /// <summary>
        /// Adds one row, read from the table, to the view.
        /// </summary>
        public abstract void AddElement(object element);

        /// <summary>
        /// Drops every row of the view.
        /// </summary>
        public abstract void Clear();
    }
}
