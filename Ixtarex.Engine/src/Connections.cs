/*
 * Keeps a list of connections shared between threads; every member locks on the list itself, so
 * reads and changes run one at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public class Connections : IEnumerable<Connection>
    {
        public Connection this[int i]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                lock (connections)
                {
                    // An index outside 0 to Count-1 throws ArgumentOutOfRangeException, and
                    // checking Count first helps only if no other thread removes a connection in
                    // between.
                    return connections[i];
                }
            }
        }

        public int Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                lock (connections)
                {
                    return connections.Count;
                }
            }
        }

        public int OpenedConnectionCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                lock (connections)
                {
                    // Each connection's IsConnectionOpen runs while the lock is held, so Add and
                    // Remove wait until the whole count is done.
                    return connections.Count(c => c.IsConnectionOpen());
                }
            }
        }

        private List<Connection> connections = new List<Connection>();
        private const int LockTimeoutMs = 1000;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(Connection connection)
        {
            lock (connections)
            {
                connections.Add(connection);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Remove(Connection connection)
        {
            lock (connections)
            {
                // A connection not in the list is ignored; if it was added twice, only the first
                // entry is removed.
                connections.Remove(connection);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerator<Connection> GetEnumerator()
        {
            lock (connections)
            {
                // ToList copies the list under the lock, so the enumerator walks a snapshot that
                // later Add or Remove calls neither change nor invalidate.
                return connections.ToList().GetEnumerator();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
