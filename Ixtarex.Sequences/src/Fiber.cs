using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Sequences
{
    public partial class Fiber : IScriptContext
    {
		IScriptContext parentContext;
        Sequence sequence;
		
        List<Connection> splits = new List<Connection>();

        Stack<FlowBlock> flowBlockStack = new Stack<FlowBlock>();
		
		List<Connection> pendingSplits = new List<Connection>();
		List<FiberNode> fiberNodes = new List<FiberNode>();
		List<Connection> pendingConnections = new List<Connection>();
		Dictionary<string, object> variables = new Dictionary<string, object>();
		Dictionary<Connection, FiberNode> fiberNodesCache = new Dictionary<Connection, FiberNode>();

		public Fiber(Sequence sequence)
		{
			Sequence = sequence;
		}

		/// <summary>
		/// Walks the graph outward from startConnection and records which blocks the fiber reaches.
		/// Nodes, pending connections and variables are cleared first, so a fiber can be reused.
		/// fiberNodesCache is not cleared, so a connection seen in an earlier Init keeps its
		/// FiberNode.
		/// </summary>
		public void Init(IScriptContext parentContext, Connection startConnection)
		{
			bool useDepth = false;
			
			this.parentContext = parentContext;
		
			fiberNodes.Clear();
			pendingConnections.Clear();
			variables.Clear();

			pendingConnections.Add(startConnection);

			// The start connection is the root of the fiber graph: every node reached hangs below it.
			FiberNode rootNode;
			if (!fiberNodesCache.TryGetValue(startConnection, out rootNode))
			{
				rootNode = new FiberNode(startConnection);
				fiberNodesCache[startConnection] = rootNode;
			}
			fiberNodes.Add(rootNode);
			
			// Only the first entry of the parent's stack is used. When the stack is empty this is
			// null, and proxy port handling is skipped.
			SubStateMachineBlock subStateMachineBlock = parentContext.SubStateMachineBlocksStack.FirstOrDefault();
			
			while (pendingConnections.Count > 0)
			{
				// With useDepth false the walk always takes from the front. Insert(0) below then
				// follows a single chain before the branches queued at a split.
				int index = useDepth ? pendingConnections.Count - 1 : 0;
				Connection connection = pendingConnections[index];
				pendingConnections.RemoveAt(index);

				if (subStateMachineBlock != null)
				{
					// Only the first link that targets this connection is checked for a proxy out
					// source.
					Link link = Sequence.Links.FirstOrDefault(l => l.Target == connection);
				
					if (link != null && link.Source.Block is ProxyPortOutBlock)
					{
						ProxyPortOutBlock proxyOutBlock = link.Source.Block as ProxyPortOutBlock;

						// Picks the out connection whose link leads to the ProxyPortInBlock paired
						// with this ProxyPortOutBlock.
						Connection targetConnection = subStateMachineBlock.OutConnections.FirstOrDefault(c =>
						{
							ProxyPortInBlock proxyOtherInBlock = c.Link.Target.Block as ProxyPortInBlock;
							return (proxyOtherInBlock == proxyOutBlock.ProxyPort);
						});
					
						if (targetConnection != null)
						{
				            FiberNode fiberNode;
				            // One FiberNode per connection for this fiber; later visits reuse the
				            // cached node.
				            if (!fiberNodesCache.TryGetValue(targetConnection, out fiberNode))
				            {
				                //create a new fiber node from ProxyOut to the connection in OutConnections
				                //a fiber is per sequence instance, each sequence could have multiple instances running each with its own fiber
				                fiberNode = new FiberNode(targetConnection);
				                fiberNodesCache[targetConnection] = fiberNode;
				            }
                                
				            // A node gets its parent only once, so a revisited connection is
				            // neither re-initialised nor added again.
				            if (fiberNode.Parent == null)
				            {
				            	//go deeper into the graph
				                fiberNode.Init(fiberNodes[0]);
				            	fiberNodes.Add(fiberNode);
				            }
				            // A connection redirected through a proxy port does not follow its own
				            // out links.
				            continue;
						}
					}
				}
					
				List<Link> outLinks = Sequence.Links.Where(l => l.Source == connection).ToList();

                if (outLinks.Count == 0)
                {
                    //unused linker
                    continue;
                }
				
				if (outLinks.Count == 1)
				{
					Link link = outLinks[0];
					Connection nextConnection = link.Target;
					Block nextBlock = nextConnection.Block;

                    if (nextBlock is EndBlock)
                    {
						FlowBlock flowBlock = nextBlock as FlowBlock;
						
						// An end block that is also a flow block stops the whole walk once its
						// split connection has a node. Otherwise only this branch ends.
						if (flowBlock != null)
						{
							FiberNode splitFiberNode;
                            if (fiberNodesCache.TryGetValue(flowBlock.SplitConnection, out splitFiberNode))
                            {
                                break;
                            }

                            continue;
						}

					    StateMachineBlock stateMachine = nextBlock as StateMachineBlock;

					    if (stateMachine != null)
					    {
							// Reaching a state machine end switches proxy handling to the block
							// that owns the first fiber node.
							subStateMachineBlock = fiberNodes[0].Parent.Block as SubStateMachineBlock;
							continue;
					    }
					}
					
					FiberNode fiberNode;
                    if (!fiberNodesCache.TryGetValue(nextConnection, out fiberNode))
                    {
                        //a fiber is per sequence instance, each sequence could have multiple instances running each with its own fiber
                        fiberNode = new FiberNode(nextConnection);
                        fiberNodesCache[nextConnection] = fiberNode;
                    }
                        
                    if (fiberNode.Parent == null)
                    {
                        //go deeper into the graph
                        fiberNode.Init(fiberNodes[0]);
                    }

					// Putting the successor at the front continues this branch before any queued
					// split targets.
					pendingConnections.Insert(0, nextConnection);
				}
				else if (outLinks.Count > 1)
				{
					FlowBlock flowBlock = connection.Block as FlowBlock;
					// The source is added here and again once per out link, since every out link
					// has this connection as source. With 3 links it appears 4 times.
					splits.Add(connection);

                    foreach (Link link in outLinks)
                    {
                        //mark as split connection, create a new fiber based on trait
                        splits.Add(link.Source);
                        Connection targetConnection = link.Target;

                        FiberNode fiberNode;
                        if (!fiberNodesCache.TryGetValue(targetConnection, out fiberNode))
                        {
                            //a fiber is per sequence instance, each sequence could have multiple instances running each with its own fiber
                            fiberNode = new FiberNode(targetConnection);
                            fiberNodesCache[targetConnection] = fiberNode;
                        }
                        
                        if (fiberNode.Parent == null)
                        {
                            //go deeper into the graph
                            fiberNode.Init(fiberNodes[0]);
                        }
						
						// Split targets go to the back, so they run after the current chain is
						// exhausted.
						pendingConnections.Add(targetConnection);
                    }

					if (flowBlock != null)
					{
						flowBlock.ConvergenceConnection = fiberNodes[0].Block.InConnections[0];
					}
				}
			}

			Start(startConnection);
		}

        /// <summary>
        /// Stores a one-entry dictionary under the link's variable name. The value is true unless
        /// the target is a TraitBlock that listens to clicks on this connection ID.
        /// </summary>
        private void SetUnusedLink(Link link, IScriptContext context)
        {
            TraitBlock traitBlock = link.Target.Block as TraitBlock;

            var variables = new Dictionary<string, object>
                {
                    {link.VariableName, !(traitBlock != null && traitBlock.IsUnusedLinkListeningToClickEvent((uint)link.Target.ID))}
                };

            context.SetVariable(link.VariableName, variables);
        }
		
        #region IScriptContext implementation
        /// <summary>
        /// Sequence scope stays in this fiber and SubStateMachine scope is ignored here. Every
        /// other scope goes to the parent context.
        /// </summary>
        public void SetVariable(string name, object value, VariableContext context = VariableContext.Sequence)
		{
			switch (context)
			{
				case VariableContext.Sequence:
				{
					variables[name] = value;
					break;
				}
				
				case VariableContext.SubStateMachine:
				{
					break;
				}
				
				default:
				{
					parentContext.SetVariable(name, value, context);
					break;
				}
			}
		}

		/// <summary>
		/// Sequence scope reads this fiber's variables first, then the parent's; every other scope
		/// reads the parent's.
		/// </summary>
		public object GetVariable(string name, VariableContext context = VariableContext.Sequence)
		{
			object value;
			if (context == VariableContext.Sequence && variables.TryGetValue(name, out value))
				return value;
			return parentContext.GetVariable(name, context);
		}

		public IScriptComponent GetScriptOwner()
		{
			return parentContext.GetScriptOwner();
		}

		public Script GetScript()
		{
			return parentContext.GetScript();
		}

		public SequenceVariables GlobalVariables
		{
			get { return parentContext.GlobalVariables; }
		}

		SequenceVariables localVariables = new SequenceVariables();

		/// <summary>
		/// Gives this fiber's own variables.
		/// </summary>
		public System.Func<SequenceVariables> Local
		{
			get { return () => localVariables; }
		}

		public object GetValue(Connection connection)
		{
			return parentContext.GetValue(connection);
		}

		/// <summary>
		/// The context this fiber runs under (the host, usually).
		/// </summary>
		public IScriptContext ParentContext
		{
			get { return parentContext; }
		}

		/// <summary>
		/// Forwards to the parent context, so it needs Init to have run first.
		/// </summary>
		public float DeltaTime
		{
			get { return parentContext.DeltaTime; }
		}

		public IEnumerable<SubStateMachineBlock> SubStateMachineBlocksStack
		{
			get { return parentContext.SubStateMachineBlocksStack; }
		}

        /// <summary>
        /// A block that goes on later from this fiber (a wait) goes on in the context the fiber
        /// runs under.
        /// </summary>
        public void scriptContext_EventTriggered(object sender, EventTriggeredEventArgs e)
        {
            parentContext.scriptContext_EventTriggered(sender, e);
        }
        #endregion

        public Sequence Sequence
        {
            get;
            private set;
        }

		public partial class DefaultFiberNodeController : IFiberNodeController
        {
            int index = 0;
			
			List<Connection> inputsList;
			
			public DefaultFiberNodeController(Connection connection)
			{
				// The node steps through the flow inputs of the block it stands for.
				inputsList = connection.Block != null ? connection.Block.InConnections : new List<Connection> { connection };
			}

			/// <summary>
			/// The connection at the current position, null past the last one.
			/// </summary>
			public Connection GetCurrent()
			{
				return index < inputsList.Count ? inputsList[index] : null;
			}

            public void Reset()
            {
            	index = 0;
            }
			
			
			/// <summary>
			/// Only moves forward; Reset puts the position back to 0.
			/// </summary>
			public void MoveNext()
			{
                ++index;
			}
        }

		//The node from fiber graph (linked list)
        public class FiberNode
        {
            FiberNode parent;
            Block block;
            IFiberNodeController fiberNodeController;
			
			public FiberNode(Connection connection)
			{
				Block = connection.Block;
				fiberNodeController = new DefaultFiberNodeController(connection);
			}
			
			public void Init(FiberNode parent)
			{
				Parent = parent;
				fiberNodeController.Reset();
			}

            public void MoveToNextConnection()
            {
                fiberNodeController.MoveNext();
            }
			
			public FiberNode Parent
			{
				get;
				private set;
			}

			public Block Block
			{
				get;
				private set;
			}
		}
		
		public interface IFiberNodeController
        {
            void Reset();
            void MoveNext();
            Connection GetCurrent();
        }

    }
	
}
