using System;
using System.Collections.Generic;
using System.Linq;
using MTemplates = Ixtarex.Templates;
using System.ComponentModel;
using Ixtarex.Util;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Ixtarex.Engine
{
    [KeepInHeadlessMode(true)]
    [Component( "Commander", true )]
    public class CommanderComponent : Component, Ixtarex.Aspects.IFastAccess
    {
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
                this.Commands.Enqueue( new RPC(name, component, args) );
            }

            public int FrameId { get; private set; }

            public Queue<RPC> Commands {
                set;
                get;
            }
        }

        public Queue<Frame> FutureFrames { get; private set; }
        public Queue<Frame> PastFrames { get; private set; }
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
        private int commandDepht;
        private string previousCommandName;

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
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Any, true, false)]
        public void SetRandomSeed(int seed, RemoteSource context = null)
        {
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
            while (FrameId < frameId)
            {
                this.CommanderUpdate();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddCommand( RPC command )
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddFrame(Frame frame)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CommanderUpdate()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BeginCommand()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EndCommand()
        {            
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private void ExecuteFrame( Frame frame )
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
         void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
    }
}
