using Ixtarex.Engine;
using Ixtarex.Engine.TableLoader;

namespace Game.Data
{
    /// <summary>
    /// Base for rows loaded from data tables, keyed by an Id of type T.
    /// </summary>
    public abstract class GameData<T> : GenericElement<T>, IHasId<T>
    {
        Database db;
        string table;
        readonly T id;
        /// <summary>
        /// -1 means no position has been assigned.
        /// </summary>
        int index = -1;
        World world;

        public World World
        {
            get => world;
            set => world = value;
        }

        public Database Db
        {
            get => db;
            set => db = value;
        }

        public string Table
        {
            get => table;
            set => table = value;
        }

        /// <summary>
        /// Virtual so derived rows can supply their own key.
        /// </summary>
        public virtual T Id => this.id;

        public T GetId() => Id;

        public int Index
        {
            get => index; set => this.index = value;
        }
    }
}
