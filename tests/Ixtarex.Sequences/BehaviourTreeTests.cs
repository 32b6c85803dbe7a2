/*
 * Tests behaviour-tree flow blocks by building a small tree in one Sequence and running a single
 * Fiber from the root's In port. Add registers a block with the sequence. Child links a parent's
 * Out port to a child's In port with a priority. RunTree wraps the sequence in a SequenceHost,
 * runs one fiber and returns its last RunResult. The sequence field belongs to each test instance,
 * so every test starts from an empty graph. RecordBlock.Recorded is static and is cleared by hand.
 */
using Ixtarex.Sequences;
using Xunit;

namespace Tests.Sequences
{
    [Collection("Sequences")]
    public class BehaviourTreeTests
    {
        Sequence sequence = new Sequence("tree");

        /// <summary>
        /// Returns the block with its own type, so the caller can reach its OutConnection after
        /// registering it.
        /// </summary>
        T Add<T>(T block) where T : Block
        {
            sequence.AddBlock(block);
            return block;
        }

        void Child(Connection parentOut, Block child, int priority)
        {
            var link = new Link(parentOut, child.FindConnectionByName("In")) { Priority = priority };
            sequence.AddLink(link);
        }

        /// <summary>
        /// Builds a fresh host and fiber on each call, so one test can run several roots of the
        /// same sequence in turn.
        /// </summary>
        RunResult RunTree(FlowBlock root)
        {
            var host = new SequenceHost(new TestOwner());
            host.SetSequence(sequence);
            var fiber = new Fiber(sequence);
            fiber.Init(host, root.FindConnectionByName("In"));
            fiber.Run();
            return fiber.LastResult;
        }

        [Fact]
        public void ASelectorTakesTheFirstChildThatDoesNotFail()
        {
            RecordBlock.Recorded.Clear();
            var selector = Add(new SelectorBlock());
            var sequencer = Add(new SequencerBlock());
            var inverter = Add(new InverterBlock());
            // Children run by link priority, not by the order the links were made in.
            Child(selector.OutConnection, Add(new RecordBlock { Variable = "never" }), 3);
            Child(selector.OutConnection, inverter, 2);
            Child(selector.OutConnection, sequencer, 1);
            Child(sequencer.OutConnection, Add(new SuccessBlock()), 1);
            Child(sequencer.OutConnection, Add(new FailureBlock()), 2);
            Child(inverter.OutConnection, Add(new FailureBlock()), 1);

            // The sequencer goes first and fails at its FailureBlock. The inverter goes second and
            // turns its child's failure into success, so the selector stops there and the record
            // block never runs.
            Assert.Equal(BehaviorTreeFlowResult.Success, RunTree(selector).FlowResult);
            Assert.Empty(RecordBlock.Recorded);
        }

        [Fact]
        public void ASequencerFailsAtItsFirstFailureAndWaitsOnARunningChild()
        {
            var failing = Add(new SequencerBlock());
            Child(failing.OutConnection, Add(new FailureBlock()), 1);
            // The running child comes after the failure, so the sequencer never reaches it.
            Child(failing.OutConnection, Add(new RunningBlock()), 2);
            Assert.Equal(BehaviorTreeFlowResult.Failure, RunTree(failing).FlowResult);

            var running = Add(new SequencerBlock());
            Child(running.OutConnection, Add(new SuccessBlock()), 1);
            Child(running.OutConnection, Add(new RunningBlock()), 2);
            // A running child leaves the whole tree running, and the fiber does not complete.
            RunResult result = RunTree(running);
            Assert.Equal(BehaviorTreeFlowResult.Running, result.FlowResult);
            Assert.False(result.Completed);
        }

        [Fact]
        public void DecoratorsMapTheirChildsResult()
        {
            // SuccessIfRunningBlock turns its child's running result into success, and
            // FailureDecoratorBlock turns success into failure.
            var succeed = Add(new SuccessIfRunningBlock());
            Child(succeed.OutConnection, Add(new RunningBlock()), 1);
            Assert.Equal(BehaviorTreeFlowResult.Success, RunTree(succeed).FlowResult);

            var fail = Add(new FailureDecoratorBlock());
            Child(fail.OutConnection, Add(new SuccessBlock()), 1);
            Assert.Equal(BehaviorTreeFlowResult.Failure, RunTree(fail).FlowResult);

            // A decorator without a child fails, an inverter too.
            Assert.Equal(BehaviorTreeFlowResult.Failure, RunTree(Add(new InverterBlock())).FlowResult);
        }
    }
}
