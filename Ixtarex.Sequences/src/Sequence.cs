/*
 * Holds a graph of blocks joined by links and tells subscribers about every edit. Links are not
 * kept in a list of their own: AddLink registers a link on both of its connections, and Links
 * reads them back from each block's incoming links. Every add, change or remove raises its own
 * event and then Changed. A run begins with Init, which hands each script block its context;
 * EntryPoints then gives the blocks a host should start fibers at.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Class containg serialized parameters for the AI
    /// </summary>
    public class Sequence
    {
		/// <summary>
		/// These delegates back the custom event accessors below. Each OnX method raises its own
		/// delegate and then Changed.
		/// </summary>
		BlockEventHandler blockAddedImpl;
		BlockEventHandler blockChangedImpl;
		BlockEventHandler blockRemovedImpl;
		LinkEventHandler linkAddedImpl;
		LinkEventHandler linkChangedImpl;
		LinkEventHandler linkRemovedEventHandlerImpl;
		EventHandler changedImpl;
		
		string filePath;
		List<Block> blocks = new List<Block>();
		/// <summary>
		/// Holds the event blocks of blocks. AddBlock and RemoveBlock keep it in step, and
		/// SortEventBlocks reorders it.
		/// </summary>
		List<Block> eventBlocks = new List<Block>();
		SequenceDebugContext debugContext = new SequenceDebugContext();

        /// <summary>
        /// This field is static, so every sequence shares one value.
        /// </summary>
        public static object GameInterface;

        public Sequence(string filePath)
        {
            this.filePath = filePath;
        }

		public void Dispose()
		{
		}
		
		/// <summary>
		/// Gives every script block the context it runs in.
		/// </summary>
		public void Init(IScriptContext context)
		{
			// The loop walks a copy, so blocks added or removed while a block runs Init don't
			// disturb it; such blocks are not visited.
			foreach (ScriptBlock block in blocks.OfType<ScriptBlock>().ToList())
			{
				block.ScriptContext = context;
				block.Init(context);
				// The flag is set only after Init returns, so if Init throws it stays false.
				block.IsInitialized = true;
			}
		}

        public void OnStop(IScriptContext context)
        {
			// The loop walks a copy so that OnStop can change the block list without breaking it.
			foreach (Block block in blocks.ToList())
			{
				block.OnStop(context);
			}
        }

        /// <summary>
        /// The action blocks a run starts at: those with a flow input that no link reaches. Event
        /// blocks start only when their event fires.
        /// </summary>
        public IEnumerable<Block> EntryPoints
        {
            get
            {
				foreach (Block block in blocks.OfType<ActionBlock>())
				{
					List<Connection> flowInputs = block.InConnections.Where(c => c.Type == ConnectionType.FlowInput).ToList();
					// A block qualifies only if it has at least one flow input and no link in its
					// list targets any of them. For example, a block with two flow inputs, one of
					// them linked, is left out. The test runs again on every enumeration.
					if (flowInputs.Count > 0 && flowInputs.All(c => !c.LinksList.Any(l => l.Target == c)))
						yield return block;
				}
            }
        }

        public string FilePath
        {
            get { return filePath; }
        }

		#region Graph content manipulation
		public void AddBlock(Block block, bool keepSerialHints = false)
		{
			// Init runs before the id is assigned. The counter is incremented first, so the first
			// generated id is "1". An id that is already set is kept and does not advance the
			// counter.
			block.Init();
			if (block.Id == null)
				block.Id = (++lastBlockId).ToString();
			blocks.Add(block);
			if (block is EventBlock)
				eventBlocks.Add(block);
			block.Sequence = this;
			// Through this handler, edits to the block come out as BlockChanged and then Changed.
			block.Changed += block_Changed;
            OnBlockAdded(block);
		}

		int lastBlockId;

        public void RemoveBlock(Block block)
        {
            // A block not in this sequence is ignored, and no events are raised.
            if (blocks.Contains(block))
            {
                // Distinct removes a link that appears in both lists only once. The list is copied
                // before removal so that the removals can't disturb the enumeration.
                foreach (Link link in block.InLinks.Concat(block.OutLinks).Distinct().ToList())
                {
                    RemoveLink(link);
                }
                blocks.Remove(block);
                // For a block that is not an event block this removal does nothing.
                eventBlocks.Remove(block);
                block.Changed -= block_Changed;
                OnBlockRemoved(block);
            }
        }

        private void link_Changed(object sender, EventArgs e)
        {
            OnLinkChanged(sender as Link);
        }

        void block_Changed(object sender, EventArgs e)
        {
            OnBlockChanged(sender as Block);
        }

		public void AddLink(Link link, bool keepSerialHints = false)
        {
	        // The link goes onto both connections. Links later finds it through the target block's
	        // InLinks.
	        link.Source.AddLink(link);
	        link.Target.AddLink(link);
	        link.Changed += link_Changed;
	        OnLinkAdded(link);
        }

        public void RemoveLink(Link link)
        {
			// A null link is ignored.
			if (link != null)
			{
				link.Source.RemoveLink(link);
				link.Target.RemoveLink(link);
				link.Changed -= link_Changed;
				OnLinkRemoved(link);
			}
        }

        public void ChangeLink(Link link, Connection source, Connection target)
        {
			// The link is detached before its ends change, so observers see LinkRemoved and then
			// LinkAdded, with Changed after each, rather than LinkChanged.
			RemoveLink(link);
			link.Source = source;
			link.Target = target;
			AddLink(link);
        }

        public void SortEventBlocks()
        {
            // Orders by time, earliest first. Every entry must be an EventBlock.
            eventBlocks.Sort
                (
                 ( block1, block2) =>
                    {
                        // List.Sort is not stable, so blocks with equal Time may change their
                        // relative order.
                        return (block1 as EventBlock).Time.CompareTo((block2 as EventBlock).Time);
                    }
                    ); 
        }
		#endregion
		
		#region Events
        public event BlockEventHandler BlockAdded
        {
            // Each accessor only forwards to its backing delegate.
            add
            {
                blockAddedImpl += value;
            }

            remove
            {
                blockAddedImpl -= value;
            }
        }

        public event BlockEventHandler BlockChanged
        {
            add
            {
                blockChangedImpl += value;
            }
            
            remove
            {
                blockChangedImpl -= value;
            }
        }

        public event BlockEventHandler BlockRemoved
        {
            add
            {
                blockRemovedImpl += value;
            }
            
            remove
            {
                blockRemovedImpl -= value;
            }
        }
		
		public event LinkEventHandler LinkAdded
		{
            add
            {
                linkAddedImpl += value;
            }
            
            remove
            {
                linkAddedImpl -= value;
            }
		}

        public event LinkEventHandler LinkChanged
        {
            add
            {
                linkChangedImpl += value;
            }

            remove
            {
                linkChangedImpl -= value;
            }
        }
		
		public event LinkEventHandler LinkRemoved
		{
            add
            {
                linkRemovedEventHandlerImpl += value;
            }
            
            remove
            {
                linkRemovedEventHandlerImpl -= value;
            }
		}
		
        public event EventHandler Changed
        {
            add
            {
                changedImpl += value;
            }
            
            remove
            {
                changedImpl -= value;
            }
        }

        protected void OnBlockAdded(Block block)
        {
            if (blockAddedImpl != null)
            {
                blockAddedImpl(this, new BlockEventArgs(block));
            }
            // Changed is raised even when nothing has subscribed to the specific event.
            OnChanged();
        }
        
        protected void OnBlockChanged(Block block)
        {
            if (blockChangedImpl != null)
            {
                blockChangedImpl(this, new BlockEventArgs(block));
            }
            OnChanged();
        }
        
        protected void OnBlockRemoved(Block block)
        {
            if (blockRemovedImpl != null)
            {
                blockRemovedImpl(this, new BlockEventArgs(block));
            }
            OnChanged();
        }

        protected void OnLinkAdded(Link link)
        {
            if (linkAddedImpl != null)
            {
                linkAddedImpl(this, new LinkEventArgs(link));
            }
            OnChanged();
        }
        
        protected void OnLinkChanged(Link link)
        {
            if (linkChangedImpl != null)
            {
                linkChangedImpl(this, new LinkEventArgs(link));
            }
            OnChanged();
        }
        
        protected void OnLinkRemoved(Link link)
        {
            if (linkRemovedEventHandlerImpl != null)
            {
                linkRemovedEventHandlerImpl(this, new LinkEventArgs(link));
            }
            OnChanged();
        }

        protected void OnChanged()
        {
            if (changedImpl != null)
            {
                // Changed passes null as its EventArgs.
                changedImpl(this, null);
            }
        }
		#endregion

        public IEnumerable<Block> Blocks
        {
            get
            {
                // Returns the live list, not a copy, so adding or removing blocks while
                // enumerating it throws.
                return blocks;
            }
        }

        public IEnumerable<Link> Links
        {
            get
            {
                // Counts each link once, through its target block. Every enumeration walks all
                // blocks again.
                return blocks.SelectMany(b => b.InLinks);
            }
        }

        public string DefaultDomain
        {
            set
            {
            }
        }

        /// <summary>
        /// The state a state machine sequence starts in, and the one it ends in.
        /// </summary>
        public StateBlock EntryState { get; set; }

        /// <summary>
        /// The blocks of the sequence that act on an instance.
        /// </summary>
        public List<Block> InstancesList
        {
            // Builds a new list on every read.
            get { return blocks.Where(b => b.Instance != null).ToList(); }
        }

        public StateBlock ExitState { get; set; }

        public SequenceDebugContext DebugContext
        {
            get { return debugContext; }
            // The setter ignores its value, so the debug context made with the sequence is kept.
            private set { }
        }
    }
}
