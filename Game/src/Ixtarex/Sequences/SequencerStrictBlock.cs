/*
 * A behaviour-tree composite block, registered as SequencerStrict, that also acts as a fiber node
 * controller. Its inputs come from the InConnections list, and GetCurrent hands the fiber the
 * input at currentIndex, a field that starts at zero. Init, Run, Reset and MoveNext have empty
 * bodies here, so GetCurrent is the only member whose result depends on the block's state.
 */
using Ixtarex.Engine;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Registers the block under the name SequencerStrict in the Behaviour Tree/Composite group.
	/// </summary>
	[SequenceBlock("SequencerStrict", "Behaviour Tree/Composite")]
	public class SequencerStrictBlock : FlowBlock, Fiber.IFiberNodeController
    {
        Game.BlackBoardComponent.Keys? resetInput = null;
		Game.BlackBoardComponent BB = null;
		BehaviorTreeFlowResult? lastFlowResultBT = null;
		/// <summary>
		/// Index into InConnections read by GetCurrent; an int field, so it starts at 0 and the
		/// first input is current.
		/// </summary>
		int currentIndex;
		Connection inConnection = null;
		Connection outConnection = null;

        [BlockProperty]
        public Game.BlackBoardComponent.Keys? ResetInput
        { 
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { }
        }

        public Connection InConnection
		{
			get { return inConnection; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private set { }
		}

	 	public Connection OutConnection
		{
			get { return outConnection; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private set { }
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public SequencerStrictBlock (  )
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Init ( IScriptContext context )
		{
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Run ( Connection input, IScriptContext context, RunResult result )

		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void Fiber.IFiberNodeController.Reset (  )
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void Fiber.IFiberNodeController.MoveNext (  )
		{
		}

		/// <summary>
		/// The input at the current index, null past the last one.
		/// </summary>
		Connection Fiber.IFiberNodeController.GetCurrent (  )
		{
			// With three inputs, indices 0 to 2 return InConnections[0] to [2], and 3 or more
			// return null.
			return currentIndex < InConnections.Count ? InConnections[currentIndex] : null;
		}
    }
}
