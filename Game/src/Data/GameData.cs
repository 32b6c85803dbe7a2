using System;
using System.Globalization;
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

        protected GameData()
        {
        }

        /// <summary>
        /// A row as its table hands it on: the name of its table, and each cell in the public
        /// property named as its column (an array's cell holds its values separated by ';').
        /// </summary>
        protected GameData(ElementInfos data)
        {
            table = data.attributes["table"] as string;
            foreach (var cell in data.attributes)
            {
                var property = GetType().GetProperty(cell.Key);
                if (property != null && property.CanWrite && cell.Value != null)
                    property.SetValue(this, property.PropertyType.IsArray ? Database.Entry.Convert(cell.Value, property.PropertyType) : Convert.ChangeType(cell.Value, property.PropertyType, CultureInfo.InvariantCulture));
            }
        }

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
