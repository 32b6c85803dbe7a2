/*
 * Declares one action block, registered as "Fiber Sequencer" under Action. It holds a spawn count,
 * one in connection, a sequence of out connections and an EventTriggered event with explicit
 * accessors. Count can only be written from outside.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using System;
using System.Collections.Generic;
using Connection = Ixtarex.Sequences.Connection;

namespace Game.Util.SequenceBlocks
{
    [SequenceBlock("Fiber Sequencer", "Action")]
    class FiberSequencerBlock : ActionBlock
    {
        private int spawnCount;

        /// <summary>
        /// Unlike in the skill blocks, no instance is created at declaration, so this stays null
        /// until it is assigned.
        /// </summary>
        private Connection inConnection;
        private IEnumerable<Connection> outConnections;

        private EventTriggeredEventHandler fiberSequencerBlockEventTriggered;
        /// <summary>
        /// The add and remove accessors are written out, with fiberSequencerBlockEventTriggered
        /// above as a delegate field of the matching type.
        /// </summary>
        public event EventTriggeredEventHandler EventTriggered
        {
            [PlatformAOTOptimization(PreventInlining = true)]
            add { }

            [PlatformAOTOptimization(PreventInlining = true)]
            remove { }
        }

        [PlatformAOTOptimization(PreventInlining = true)]
        public FiberSequencerBlock() { }

        [BlockProperty]
        public int Count
        {
            [PlatformAOTOptimization(PreventInlining = true)]
            set { }
        }

        [PlatformAOTOptimization(PreventInlining = true)]
        private void FiberSequencerBlock_Changed(object sender, EventArgs e) { }

        [PlatformAOTOptimization(PreventInlining = true)]
        public override void Init() { }

        [PlatformAOTOptimization(PreventInlining = true)]
        public override void Init(IScriptContext context) { }

        [PlatformAOTOptimization(PreventInlining = true)]
        public override void Run(Connection input, IScriptContext context, RunResult result) { }
    }
}
