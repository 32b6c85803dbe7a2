using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// A block as a container of blocks and links (a state, a state machine, an operator built of
    /// value blocks), as the loader's state machine flattening moves them between containers.
    /// </summary>
    public abstract partial class Block
    {
        List<Block> blocksList = new List<Block>();
        List<Link> linksList = new List<Link>();
        List<SequenceProperty> propertiesList = new List<SequenceProperty>();
        CloneableHandler cloner;

        /// <summary>
        /// The block holding this one; set by <see cref="AddBlock"/>.
        /// </summary>
        public Block Owner { get; set; }

        /// <summary>
        /// The script block holding this one, null at the top of a sequence.
        /// </summary>
        public ScriptBlock ParentScriptBlock
        {
            get { return Owner as ScriptBlock; }
        }

        /// <summary>
        /// The blocks inside this one, in the order they were added.
        /// </summary>
        public List<Block> BlocksList
        {
            get { return blocksList; }
        }

        /// <summary>
        /// The links this block holds: those among its children.
        /// </summary>
        public List<Link> LinksList
        {
            get { return linksList; }
        }

        /// <summary>
        /// The properties the block reads through its data ports, in the order they were added.
        /// </summary>
        public List<SequenceProperty> PropertiesList
        {
            get { return propertiesList; }
        }

        /// <summary>
        /// What the editor knows of the block's kind; none of its flags for a plain block.
        /// </summary>
        public BlockInfo Info { get; set; } = new BlockInfo();

        /// <summary>
        /// The instance the block acts on, null when it acts on none.
        /// </summary>
        public InstanceField Instance { get; set; }

        /// <summary>
        /// The file the block was loaded from.
        /// </summary>
        public string LoadedIn { get; set; }

        /// <summary>
        /// A variable block taking its value from the script's context when the script starts.
        /// </summary>
        public bool RegisterFromContext { get; set; }

        /// <summary>
        /// The id the block takes once its state machine is flattened into a sequence.
        /// </summary>
        public string convertBlockId;

        /// <summary>
        /// Copies the block's settings; made from its current properties on first use.
        /// </summary>
        public CloneableHandler Cloner
        {
            get { return cloner ?? (cloner = new CloneableHandler(this)); }
            set { cloner = value; }
        }

        /// <summary>
        /// Puts <paramref name="block"/> inside this one: it gets its ports and, without an id,
        /// a new one unique among the blocks of any container.
        /// </summary>
        public void AddBlock(Block block)
        {
            block.Init();
            if (block.Id == null)
                block.Id = Guid.NewGuid().ToString();
            blocksList.Add(block);
            block.Owner = this;
            OnChanged();
        }

        /// <summary>
        /// Takes the block out of this one, with the links that reach it.
        /// </summary>
        public void RemoveBlock(Block block)
        {
            if (blocksList.Remove(block))
            {
                foreach (Link link in linksList.Where(l => l.OriginBlockId == block.Id || l.DestinationBlockId == block.Id).ToArray())
                    DeleteChildLink(link);
                block.Owner = null;
                OnChanged();
            }
        }

        /// <summary>
        /// Holds the link among this block's children. Its ends may be given later by id; they
        /// are looked up among the blocks inside this one.
        /// </summary>
        public void AddLink(Link link)
        {
            linksList.Add(link);
            link.Owner = this;
            if (link.Source != null && !link.Source.LinksList.Contains(link))
                link.Source.AddLink(link);
            if (link.Target != null && !link.Target.LinksList.Contains(link))
                link.Target.AddLink(link);
        }

        /// <summary>
        /// Drops the link from this block and from the ports it joins.
        /// </summary>
        public void DeleteChildLink(Link link)
        {
            linksList.Remove(link);
            if (link.Source != null)
                link.Source.RemoveLink(link);
            if (link.Target != null)
                link.Target.RemoveLink(link);
        }

        /// <summary>
        /// Hands the link on to the block holding this one.
        /// </summary>
        public void PassLinkToParent(Link link)
        {
            linksList.Remove(link);
            if (Owner != null)
                Owner.AddLink(link);
        }

        /// <summary>
        /// Adds a port as it is (its type already set), beside those of the same name.
        /// </summary>
        public void AddConnection(Connection connection)
        {
            connection.Block = this;
            connections.Add(connection);
            OnChanged();
        }

        /// <summary>
        /// Adds a port to a block inside this one.
        /// </summary>
        public void AddBlockConnection(Block block, Connection connection)
        {
            block.AddConnection(connection);
        }

        /// <summary>
        /// Removes a port of a block inside this one, with the links of this block that use it.
        /// </summary>
        public void DeleteChildConnection(Connection connection)
        {
            foreach (Link link in linksList.Where(l => l.Source == connection || l.Target == connection).ToArray())
                DeleteChildLink(link);
            if (connection.Block != null)
                connection.Block.connections.Remove(connection);
        }

        /// <summary>
        /// This block or one inside it (at any depth) with that id; null when none has it.
        /// </summary>
        public Block FindBlock(string blockId)
        {
            if (blockId == null)
                return null;
            if (Id == blockId)
                return this;
            foreach (Block block in blocksList)
            {
                Block found = block.FindBlock(blockId);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
