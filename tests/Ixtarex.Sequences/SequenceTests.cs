/*
 * Tests Sequence graphs and their run on a SequenceHost. It covers editing blocks and links and
 * the events that raises, running the Sample.seq file through timed updates, loading it with
 * styles, method blocks built from inline XML, enum blocks, a refused block type, and stepping
 * through breakpoints with the sequence's DebugContext. Tests that use RecordBlock clear its
 * static Recorded list first, because every RecordBlock in the process appends to that list. Time
 * moves only through host.Update, so each run assertion sits after a known count of updates.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Sequences;
using Xunit;

namespace Tests.Sequences
{
    [Collection("Sequences")]
    public class SequenceTests
    {
        [Fact]
        public void EditingTheGraphRaisesItsEventsAndKeepsTheLinksOnThePorts()
        {
            var sequence = new Sequence("edit");
            var events = new List<string>();
            // Block ids are handed out on AddBlock, counting from 1, as the expected events show.
            sequence.BlockAdded += (s, e) => events.Add("block+ " + e.Block.Id);
            sequence.LinkAdded += (s, e) => events.Add("link+ " + e.Link.Target.Block.Id);
            sequence.LinkRemoved += (s, e) => events.Add("link- " + e.Link.Target.Block.Id);

            var first = new SetVariableBlock();
            var second = new WaitTimeBlock();
            var third = new WaitTimeBlock();
            sequence.AddBlock(first);
            sequence.AddBlock(second);
            sequence.AddBlock(third);

            var link = new Link(first.OutConnection, second.InConnection);
            sequence.AddLink(link);
            // ChangeLink moves the existing link instead of making a new one. It raises a removal
            // for the old target and an addition for the new one, and the same Link object stays
            // the only link.
            sequence.ChangeLink(link, first.OutConnection, third.InConnection);

            Assert.Equal(new[] { "block+ 1", "block+ 2", "block+ 3", "link+ 2", "link- 2", "link+ 3" }, events);
            Assert.Same(link, sequence.Links.Single());
            Assert.Empty(second.InLinks);
            // The origin port still gives the moved link, which now ends at third.
            Assert.Same(link, first.OutConnection.Link);

            // Removing a block takes its links away with it.
            sequence.RemoveBlock(third);
            Assert.Empty(sequence.Links);
            Assert.Empty(first.OutConnection.LinksList);
        }

        [Fact]
        public void TheSampleRunsOnAHostToItsEnd()
        {
            RecordBlock.Recorded.Clear();
            // Samples.Path finds Sample.seq next to this source file, not in the build output.
            Sequence sequence = SequenceLoader.LoadSequence(Samples.Path());
            var owner = new TestOwner();
            var host = new SequenceHost(owner);

            host.SetSequence(sequence);
            // SetSequence calls ScriptComponentInitialized on the owner exactly once.
            Assert.Equal(1, owner.Initialized);

            // The wait of 0.25 s holds the fiber through the first updates.
            host.Update(0.1f);
            host.Update(0.1f);
            host.Update(0.1f);
            Assert.Empty(RecordBlock.Recorded);

            // Only the fourth update gets the fiber past the wait. The record block then stores 5,
            // the value of its variable.
            host.Update(0.1f);
            Assert.Equal(new object[] { 5f }, RecordBlock.Recorded);
            // Block 7 of the sample is an expression block, and its result stays on
            // ResultConnection after the run.
            Assert.Equal(10f, ((ExpressionBlock)sequence.Blocks.Single(b => b.Id == "7")).ResultConnection.Value);

            // The run has ended: later updates run nothing again.
            host.Update(0.1f);
            Assert.Single(RecordBlock.Recorded);
        }

        [Fact]
        public void LoadingWithStylesStylesEveryBlockByItsKindAndEveryLink()
        {
            Sequence sequence;
            using (var stream = System.IO.File.OpenRead(Samples.Path()))
            {
                // With loadStyles set, the loader fills the Style of each block and each link.
                sequence = SequenceLoader.Load(stream, Samples.Path(), loadStyles: true);
            }

            Block constant = sequence.Blocks.Single(b => b.Id == "2");
            Block wait = sequence.Blocks.Single(b => b.Id == "4");
            // Blocks 2 and 4 are of different kinds, so they get different colours and layers.
            Assert.Equal(0xFF808000u, constant.Style.BackgroundColor);
            Assert.Equal(4, constant.Style.Layer);
            Assert.Equal(0xFF008000u, wait.Style.BackgroundColor);
            Assert.Equal(3, wait.Style.Layer);

            // The ports carry no colour: the lines are drawn in it, with the text in white.
            Assert.Equal(6, sequence.Links.Count());
            Assert.All(sequence.Links, l => Assert.Equal(0xFFFFFFFFu, l.Style.TextColor));
        }

        [Fact]
        public void AMethodBlockCallsItsMethodWithItsPortsInOrderAndPutsTheResultOnOut()
        {
            // Defines three method blocks on the static Texts class. Block 1 repeats "ab" by the
            // constant 3, block 4 computes Damage(3, 3), and block 5 calls Hit with amount 3.
            // Ports are named after the method's parameters, as the links' DestinationConnectionId
            // values show.
            var xml = "<Sequence>"
                + "<Block Id=\"1\" Type=\"Method\"><Property Name=\"ClassName\" Value=\"Tests.Sequences.Texts\" /><Property Name=\"MethodName\" Value=\"Repeat\" /></Block>"
                + "<Block Id=\"2\" Type=\"Constant\"><Property Name=\"ConstantValue\" Value=\"ab\" /></Block>"
                + "<Block Id=\"3\" Type=\"Constant\"><Property Name=\"ConstantValue\" Value=\"3\" /></Block>"
                + "<Link OriginBlockId=\"2\" OriginConnectionId=\"Value\" DestinationBlockId=\"1\" DestinationConnectionId=\"text\" />"
                + "<Link OriginBlockId=\"3\" OriginConnectionId=\"Value\" DestinationBlockId=\"1\" DestinationConnectionId=\"times\" />"
                + "<Block Id=\"4\" Type=\"Method\"><Property Name=\"ClassName\" Value=\"Tests.Sequences.Texts\" /><Property Name=\"MethodName\" Value=\"Damage\" /></Block>"
                + "<Link OriginBlockId=\"3\" OriginConnectionId=\"Value\" DestinationBlockId=\"4\" DestinationConnectionId=\"health\" />"
                + "<Link OriginBlockId=\"3\" OriginConnectionId=\"Value\" DestinationBlockId=\"4\" DestinationConnectionId=\"amount\" />"
                + "<Block Id=\"5\" Type=\"Method\"><Property Name=\"ClassName\" Value=\"Tests.Sequences.Texts\" /><Property Name=\"MethodName\" Value=\"Hit\" /></Block>"
                + "<Link OriginBlockId=\"3\" OriginConnectionId=\"Value\" DestinationBlockId=\"5\" DestinationConnectionId=\"amount\" />"
                + "</Sequence>";
            Sequence sequence;
            using (var stream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)))
            {
                sequence = SequenceLoader.Load(stream, "inline");
            }
            var method = (MethodBlock)sequence.Blocks.Single(b => b.Id == "1");
            var host = new SequenceHost(new TestOwner());

            host.SetSequence(sequence);
            // A method taking an object first is called with that object from its first port.
            var target = new Target { Health = 10f };
            sequence.Blocks.Single(b => b.Id == "5").FindConnectionByName("target").Value = target;
            // A single update runs all three method blocks.
            host.Update(0.1f);

            // Repeat("ab", 3) gives "ababab", Damage(3, 3) gives 0, and Hit takes 3 from the
            // target's health of 10, leaving 7.
            Assert.Equal("ababab", method.OutConnection.Value);
            Assert.Equal(0f, ((MethodBlock)sequence.Blocks.Single(b => b.Id == "4")).OutConnection.Value);
            Assert.Equal(7f, target.Health);
        }

        [Fact]
        public void AnEnumBlockFollowsEditsOfTheFieldsItIsGiven()
        {
            var block = new EnumBlock();
            new Sequence("enum").AddBlock(block);
            var value = new EnumValueField("Monday");
            // EnumType is given by the type's full name, and EnumValue by the value's name.
            block.EnumType = new EnumTypeField(typeof(System.DayOfWeek).FullName);
            block.EnumValue = value;
            Assert.Equal(System.DayOfWeek.Monday, block.GetConnection.Value);

            // Changing the field after handing it to the block changes what GetConnection gives,
            // without setting EnumValue again.
            value.Value = "Friday";

            Assert.Equal(System.DayOfWeek.Friday, block.GetConnection.Value);
        }

        [Fact]
        public void LoadingRefusesAnUnknownBlockType()
        {
            var xml = "<Sequence><Block Id=\"1\" Type=\"No such block\" /></Sequence>";
            using (var stream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)))
            {
                // An unknown Type on a Block element fails the whole load with a
                // SequenceException.
                Assert.Throws<SequenceException>(() => SequenceLoader.Load(stream, "inline"));
            }
        }

        [Fact]
        public void ABreakpointStopsTheFiberUntilTheDebuggerContinues()
        {
            RecordBlock.Recorded.Clear();
            Sequence sequence = SequenceLoader.LoadSequence(Samples.Path());
            var debug = sequence.DebugContext;
            var stops = new List<string>();
            var linksUsed = new List<string>();
            debug.BreakpointReached += (s, e) => stops.Add(e.InstanceName + ":" + e.BlockId);
            debug.LinkUsed += (s, e) => linksUsed.Add(e.LinkId);
            // The debug events are hooked and the breakpoint on block 5 is added before the host
            // is made, so the run reports them.
            debug.AddBreakpoint(new Breakpoint("5") { Enabled = true });

            var host = new SequenceHost(new TestOwner());
            host.SetSequence(sequence);
            // Ten updates of 0.1 s go well past the sample's wait. The fiber still stops at block
            // 5 and waits there, so nothing is recorded.
            for (int i = 0; i < 10; i++)
                host.Update(0.1f);

            // A stop is named by the owner's game object name and the block id. The links used
            // before it are the two that lead to block 5, in the order they were taken.
            Assert.Equal(new[] { "owner:5" }, stops);
            Assert.Equal(new[] { "set-wait", "wait-record" }, linksUsed);
            // While the fiber is stopped, the host holds it in CurrentDebugFiber.
            Assert.NotNull(host.CurrentDebugFiber);
            Assert.Empty(RecordBlock.Recorded);

            // OnContinue resumes the fiber at once, without another Update. It runs the record
            // block, clears CurrentDebugFiber and does not hit the breakpoint again.
            debug.OnContinue();

            Assert.Null(host.CurrentDebugFiber);
            Assert.Single(RecordBlock.Recorded);
            Assert.Single(stops);
        }

        [Fact]
        public void StepRunsOneBlockAndStopsBeforeTheNext()
        {
            var sequence = new Sequence("step");
            var first = new TestBlocksChain();
            sequence.AddBlock(first.A);
            sequence.AddBlock(first.B);
            sequence.AddLink(new Link(first.A.FindConnectionByName("Out"), first.B.FindConnectionByName("In")));
            var stops = new List<string>();
            sequence.DebugContext.BreakpointReached += (s, e) => stops.Add(e.BlockId);
            sequence.DebugContext.AddBreakpoint(new Breakpoint(first.A.Id) { Enabled = true });
            RecordBlock.Recorded.Clear();

            var host = new SequenceHost(new TestOwner());
            host.SetSequence(sequence);
            // The first update runs the fiber until the breakpoint on A stops it, before A records
            // anything.
            host.Update(0.1f);
            // OnStep runs A, which records its variable, and then stops before B. B is reported as
            // a stop even though it has no breakpoint.
            sequence.DebugContext.OnStep();

            Assert.Equal(new[] { first.A.Id, first.B.Id }, stops);
            Assert.Single(RecordBlock.Recorded);

            // Continuing runs B, which adds the second record.
            sequence.DebugContext.OnContinue();
            Assert.Equal(2, RecordBlock.Recorded.Count);
        }

        /// <summary>
        /// Holds the two RecordBlocks, so their ids can be read after AddBlock assigns them.
        /// </summary>
        class TestBlocksChain
        {
            public RecordBlock A = new RecordBlock { Variable = "a" };
            public RecordBlock B = new RecordBlock { Variable = "b" };
        }
    }
}
