/*
 * Runs remote commands in numbered frames so that every instance executes them at the same step.
 * AddCommand and AddFrame queue frames in FutureFrames, and each constant update calls
 * CommanderUpdate, which increments FrameId and runs every due frame at the head of the queue.
 * ExecuteFrame wraps each command in BeginCommand/EndCommand, then moves the frame to PastFrames
 * and raises FrameExecuted or FrameFailed. The remote setters set the shared random generator,
 * timestamp and state, and Reset reseeds from the last seed so the random sequence restarts
 * identically. The queues are created on first use by whichever entry point needs them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MTemplates = Ixtarex.Templates;
using System.ComponentModel;
using Ixtarex.Util;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;
using System.Threading;
using GameInstance = Ixtarex.Engine.World;
using Reference = Ixtarex.Engine.UnresolvedComponent;

namespace Ixtarex.Engine
{
    using Game = Ixtarex.Engine.GameApplication;

    [KeepInHeadlessMode(true)]
    [Component( "Commander", true )]
    public class CommanderComponent : Component, Ixtarex.Aspects.IFastAccess
    {
        /// <summary>
        /// A batch of commands scheduled to run when the commander reaches FrameId.
        /// </summary>
        public class Frame
        {
           public Frame(int frameId)
            {
                this.FrameId = frameId;
                this.Commands = new Queue<RPC>();
            }

            public void AddCommand( string name, Component component, params
            object[] args)
            {
                // An empty argument list is stored as null, and the component is wrapped as an
                // unresolved reference.
                this.Commands.Enqueue( new RPC(name, new Reference(component
                ), args.Length == 0 ? null : args) );
            }

            public int FrameId { get; private set; }

            public Queue<RPC> Commands {
                set;
                get;
            }
        }

        public Queue<Frame> FutureFrames { get; private set; }
        public Queue<Frame> PastFrames { get; private set; }
        /// <summary>
        /// The last frame reached; it is 0 after Reset, so the first update reaches frame 1.
        /// </summary>
        public int FrameId { get; private set; }

        public bool IsExecutingFrame { get; private set; }

        public delegate void FrameFunction(object sender, Frame frame);
        public event FrameFunction ExecutingFrame, FrameExecuted, FrameFailed, FrameAdded;

        public enum StateType
        {
            Uninitialized,
            Initialized
        };

        public FastRandom Random { get; private set;}
        public DateTime TimeStamp { get; private set;}
        public StateType State { get; private set;}

        private bool isExecutingCommand;
        /// <summary>
        /// Counts nested commands so that isExecutingCommand stays true until the outermost one
        /// ends.
        /// </summary>
        private int commandDepth;
        private string previousCommandName;

        /// <summary>
        /// The last seed received, reused by Reset; it is 0 until SetRandomSeed is called.
        /// </summary>
        private int temporarySeed;

        public bool IsInitialized {
            get
            {
                return State == StateType.Initialized;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Any, true, false)]
        public void LoadLevelFromStream(byte[] data, CancellationToken ct, RemoteSource context = null)
        {
            GameInstance instance;
            // With no world for this InstanceId the level data is ignored.
            if (!Game.Instance.TryGetInstance(this.InstanceId, out instance))
                return;

            instance.LoadBinaryLevel(data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Any, true, false)]
        public void SetRandomSeed(int seed, RemoteSource context = null)
        {
            // Keeping the seed lets Reset and ResetRandomSeedFromTemporary restart the same
            // sequence.
            Random = new FastRandom(seed);
            temporarySeed = seed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetRandomSeedFromTemporary()
        {
            Random = new FastRandom(temporarySeed);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Any, true, false)]
        public void SetTimeStamp(DateTime time, RemoteSource context = null)
        {
            TimeStamp = time;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Any, true, false)]
        public void SetState(StateType state, RemoteSource context = null)
        {
            State = state;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Seek(int frameId)
        {
            // Steps forward, running due frames on the way; a frameId at or below FrameId does
            // nothing, so seeking never goes backwards.
            while (FrameId < frameId)
            {
                this.CommanderUpdate();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddCommand( RPC command )
        {
            // The command joins the last frame waiting, or a frame of its own after the current one.
            var frame = FutureFrames?.LastOrDefault();
            // A waiting frame takes the command even if its id is earlier; otherwise, for example
            // at FrameId 10, a new frame 11 is made and runs on the next update.
            if (frame == null)
            {
                frame = new Frame(FrameId + 1);
                AddFrame(frame);
            }
            frame.Commands.Enqueue(command);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddFrame(Frame frame)
        {
            // Adding a frame before OnStart initializes the queues, which also sets FrameId and
            // State back and reseeds Random.
            if (FutureFrames == null)
                Reset();
            FutureFrames.Enqueue(frame);
            FrameAdded?.Invoke(this, frame);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            // Frames may have been given before the commander started (a replay loaded first).
            if (FutureFrames == null)
                Reset();
        }

        /// <summary>
        /// The commander steps one frame each constant update of its world.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnConstantUpdate()
        {
            CommanderUpdate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            FutureFrames = new Queue<Frame>();
            PastFrames = new Queue<Frame>();
            FrameId = 0;
            State = StateType.Uninitialized;
            Random = new FastRandom(temporarySeed);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CommanderUpdate()
        {
            // One frame further: the frames waiting for it (or an earlier one) run, in order.
            if (FutureFrames == null)
                Reset();
            FrameId++;
            // FrameId rises first, then frames run while the head is due: at FrameId 4 → 5 a queue
            // [5, 5, 7] runs two frames and 7 waits; an overdue frame runs at once, and a later
            // frame at the head holds back the frames behind it.
            while (FutureFrames.Count > 0 && FutureFrames.Peek().FrameId <= FrameId)
                ExecuteFrame(FutureFrames.Dequeue());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BeginCommand()
        {
            isExecutingCommand = true;
            commandDepth++;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EndCommand()
        {
            commandDepth--;
            isExecutingCommand = commandDepth > 0;
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private void ExecuteFrame( Frame frame )
        {
            // A frame runs its commands in their order; one that fails fails the frame, and the
            // frame is still counted as past.
            IsExecutingFrame = true;
            // Raised before any command of the frame runs.
            ExecutingFrame?.Invoke(this, frame);
            bool failed = false;
            // The commands are read without being dequeued, so they stay in the frame kept in
            // PastFrames.
            foreach (var command in frame.Commands)
            {
                BeginCommand();
                try
                {
                    // Stored before Execute so that the log names the command that threw.
                    previousCommandName = command.Name;
                    command.Execute();
                }
                catch (Exception e)
                {
                    // A failure is recorded, and the remaining commands of the frame still run.
                    failed = true;
                    Log.Error("Command " + previousCommandName + " of frame " + frame.FrameId + " failed: " + e.Message, exception: e);
                }
                finally
                {
                    // Runs even when a command throws, so commandDepth stays balanced.
                    EndCommand();
                }
            }
            PastFrames.Enqueue(frame);
            // Cleared before the result events, so their handlers see no frame executing.
            IsExecutingFrame = false;
            if (failed)
                FrameFailed?.Invoke(this, frame);
            else
                FrameExecuted?.Invoke(this, frame);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
         void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
    }
}
