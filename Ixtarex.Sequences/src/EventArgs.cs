/*
 * Event-argument types used by the sequence classes. They carry a block, a link, a connection, an
 * instance name with a block id, an old and new value or a property name, a script context, or a
 * link id with a script context. Each value is assigned in the constructor through a private
 * setter, so receivers can only read it.
 */
using System;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Names the block an event concerns.
    /// </summary>
    public class BlockEventArgs : EventArgs
    {
        Block block;

        public BlockEventArgs(Block block)
        {
            this.Block = block;
        }

        public Block Block
        {
            get { return block; }
            private set
            {
                block = value;
            }
        }
    }

    /// <summary>
    /// Carries the link object itself. LinkUsedEventArg carries only a link's Id.
    /// </summary>
    public class LinkEventArgs : EventArgs
    {
        Link m_Link;

        public LinkEventArgs(Link link)
        {
            this.Link = link;
        }

        public Link Link
        {
            get { return m_Link; }
            private set
            {
                m_Link = value;
            }
        }
    }

    public class ConnectionEventArgs : EventArgs
    {
        Connection m_Connection;

        public ConnectionEventArgs(Connection connection)
        {
            this.Connection = connection;
        }

        public Connection Connection
        {
            get { return m_Connection; }
            private set
            {
                m_Connection = value;
            }
        }
    }

    /// <summary>
    /// SequenceDebugContext.OnBreak raises BreakpointReached with this, giving the instance name
    /// and the id of the block reached.
    /// </summary>
    public class InstanceEventArgs : EventArgs
    {
        string m_InstanceName;
        string m_BlockId;

        public InstanceEventArgs(string instanceName, string blockId)
        {
            this.InstanceName = instanceName;
            this.BlockId = blockId;
        }

        public string InstanceName
        {
            get { return m_InstanceName; }
            private set
            {
                m_InstanceName = value;
            }
        }

        public string BlockId
        {
            get { return m_BlockId; }
            private set
            {
                m_BlockId = value;
            }
        }
    }

    public class PropertyChangedEventArgs : EventArgs
    {
        Object m_OldValue;
        Object m_NewValue;

        /// <summary>
        /// Carries the values on both sides of a change. PropertyName stays null with this
        /// constructor.
        /// </summary>
        public PropertyChangedEventArgs(Object oldValue, Object newValue)
        {
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        /// <summary>
        /// Names the property that changed; the values are then not carried.
        /// </summary>
        public PropertyChangedEventArgs(string propertyName)
        {
            // OldValue and NewValue stay null with this constructor.
            this.PropertyName = propertyName;
        }

        public string PropertyName { get; private set; }

        public Object OldValue
        {
            get { return m_OldValue; }
            private set
            {
                m_OldValue = value;
            }
        }

        public Object NewValue
        {
            get { return m_NewValue; }
            private set
            {
                m_NewValue = value;
            }
        }
    }

    /// <summary>
    /// SequenceDebugContext raises ScriptContextAdded and ScriptContextRemoved with this, holding
    /// the context concerned.
    /// </summary>
    public class ContextEventArg : EventArgs
    {
        private IScriptContext m_Context;

        public ContextEventArg(IScriptContext context)
        {
            this.Context = context;
        }

        public IScriptContext Context
        {
            get { return m_Context; }
            private set
            {
                m_Context = value;
            }
        }
    }

    /// <summary>
    /// Identifies a link by its Id string, not by reference.
    /// </summary>
    public class LinkUsedEventArg : EventArgs
    {
        string m_LinkId;
        IScriptContext m_Context;

        /// <summary>
        /// SequenceDebugContext.OnLinkUsed and OnLinkUnused build this from a link's Id and the
        /// caller's context.
        /// </summary>
        public LinkUsedEventArg(string linkId, IScriptContext context)
        {
            this.LinkId = linkId;
            this.Context = context;
        }

        public string LinkId
        {
            get { return m_LinkId; }
            private set
            {
                m_LinkId = value;
            }
        }

        public IScriptContext Context
        {
            get { return m_Context; }
            private set
            {
                m_Context = value;
            }
        }
    }
}
