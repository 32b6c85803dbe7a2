/*
 * Declares a load-error key and error codes for templates, and two Action sequence blocks that
 * each carry a string property for a VXN state; the set block also holds input, output and emitter
 * connections.
 */
using Ixtarex.Sequences;
using Ixtarex.Templates;
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public static class TemplateExtensions
    {
        public const string LoadErrorKey = "LoadError";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetLoadError(this TObject template, LoadError error)
        {
            
        }

        /// <summary>
        /// None comes first, so default(LoadError) and an unset field read as None.
        /// </summary>
        public enum LoadError
        {
            None,
            FileNotFound
        }
    }
    
    /// <summary>
    /// Adds only the state property to what PlaySoundBlock provides.
    /// </summary>
    [SequenceBlock("Play VXN Sound", "Action")]
    public class PlayVXNSoundBlock : PlaySoundBlock
    {
        protected SequenceProperty<String> vxnStateProperty;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayVXNSoundBlock()
        {
            
        }
    }

    [SequenceBlock("Set VXN State", "Action")]
    public class SetVXNStateBlock : ActionBlock
    {
        protected SequenceProperty<String> vxnStateProperty;

        private Ixtarex.Sequences.Connection inConnection;
        private Ixtarex.Sequences.Connection outConnection;
        private Ixtarex.Sequences.Connection emitterConnection;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SetVXNStateBlock()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Run(Ixtarex.Sequences.Connection input, IScriptContext context, RunResult result)
        {
            
        }
    }
}
