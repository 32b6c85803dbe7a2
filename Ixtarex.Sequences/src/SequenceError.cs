/*
 * Records an error message together with the block it concerns; ConnectionError also records the
 * connection. All values are set in the constructor and have private setters.
 */
namespace Ixtarex.Sequences
{
    public class SequenceError
    {
        string error;
        Block block;

        public string Error
        {
            get { return error; }
            private set { error = value; }
        }

        public Block Block
        {
            get { return block; }
            private set { block = value; }
        }

        public SequenceError(Block block, string error)
        {
            Block = block;
            Error = error;
        }
    }

    public class ConnectionError : SequenceError
    {
        Connection connection;

        /// <summary>
        /// The block and message go through the base constructor before the connection is set.
        /// </summary>
        public ConnectionError(Block block, Connection connection, string error)
            : base(block, error)
        {
            Connection = connection;
        }

        public Connection Connection
        {
            get { return connection; }
            private set { connection = value; }
        }
    }
}
