using System.Linq;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// A link as the flattening of state machines builds it: its ends named by block and port
    /// ids, looked up among the blocks of the container holding it.
    /// </summary>
    public partial class Link
    {
        string originBlockId, originConnectionId, destinationBlockId, destinationConnectionId;

        /// <summary>
        /// A link whose ends are given later, by id or by port.
        /// </summary>
        public Link() : this(null, null)
        {
        }

        /// <summary>
        /// The block holding the link; set by <see cref="Block.AddLink"/>.
        /// </summary>
        public Block Owner { get; set; }

        /// <summary>
        /// How the editor draws the link; set by the loader when it loads styles.
        /// </summary>
        public LinkStyle Style { get; set; }

        /// <summary>
        /// The kind of the block the link leaves (State for a link leaving a state); None while
        /// its origin is not found.
        /// </summary>
        public BlockType Type
        {
            get
            {
                Block origin = OriginBlock;
                return origin != null ? origin.Type : BlockType.None;
            }
        }

        public string OriginBlockId
        {
            get { return originBlockId ?? (source != null && source.Block != null ? source.Block.Id : null); }
            set { originBlockId = value; }
        }

        public string OriginConnectionId
        {
            get { return originConnectionId ?? (source != null ? source.Id : null); }
            set { originConnectionId = value; }
        }

        public string DestinationBlockId
        {
            get { return destinationBlockId ?? (target != null && target.Block != null ? target.Block.Id : null); }
            set { destinationBlockId = value; }
        }

        public string DestinationConnectionId
        {
            get { return destinationConnectionId ?? (target != null ? target.Id : null); }
            set { destinationConnectionId = value; }
        }

        /// <summary>
        /// The port the link leaves; looked up by its ids when it was not given (or was cleared).
        /// </summary>
        public Connection OriginConnection
        {
            get { return source ?? (source = Resolve(OriginBlockId, OriginConnectionId)); }
            set { source = value; }
        }

        /// <summary>
        /// The port the link arrives at; looked up by its ids when it was not given (or was cleared).
        /// </summary>
        public Connection DestinationConnection
        {
            get { return target ?? (target = Resolve(DestinationBlockId, DestinationConnectionId)); }
            set { target = value; }
        }

        public Connection Origin
        {
            get { return OriginConnection; }
        }

        public Connection Destination
        {
            get { return DestinationConnection; }
        }

        /// <summary>
        /// The block the link leaves; setting null clears the cached port so the ids are read anew.
        /// </summary>
        public Block OriginBlock
        {
            get { Connection connection = OriginConnection; return connection != null ? connection.Block : null; }
            set { source = value != null ? value.FindConnectionByName(OriginConnectionId) : null; }
        }

        /// <summary>
        /// The block the link arrives at; setting null clears the cached port so the ids are read anew.
        /// </summary>
        public Block DestinationBlock
        {
            get { Connection connection = DestinationConnection; return connection != null ? connection.Block : null; }
            set { target = value != null ? value.FindConnectionByName(DestinationConnectionId) : null; }
        }

        /// <summary>
        /// The port of that id on the block of that id inside the link's container; the link is
        /// added to the port's links once found.
        /// </summary>
        Connection Resolve(string blockId, string connectionId)
        {
            Block block = Owner != null ? Owner.FindBlock(blockId) : null;
            Connection connection = block != null ? block.ConnectionsList.FirstOrDefault(c => c.Id == connectionId) : null;
            if (connection != null && !connection.LinksList.Contains(this))
                connection.AddLink(this);
            return connection;
        }
    }
}
