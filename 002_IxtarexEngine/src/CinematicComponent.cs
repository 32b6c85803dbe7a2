using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    [Ixtarex.Sequences.Scriptable]
    [Component("Animation/Cinematic")]
    public class CinematicComponent : Component, Ixtarex.Aspects.IFastAccess
    {
        [Ixtarex.Sequences.Scriptable, Ixtarex.Templates.TemplateIgnore(true)]
        public float Time { [MethodImpl( MethodImplOptions.NoInlining )] set { } }

        [Ixtarex.Sequences.Scriptable, Ixtarex.Templates.TemplateIgnore(true)]
        public float TimeRatio { [MethodImpl( MethodImplOptions.NoInlining )] set { } }

        public event System.EventHandler CinematicStart {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { }
        }

        public event System.EventHandler CinematicStop {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { }
        }

        [Browsable(false)]
        public Ixtarex.Engine.Cinematic Cinematic { [MethodImpl( MethodImplOptions.NoInlining )] set { } }

        [Ixtarex.Templates.TemplateIgnore(true)]
        public float TimeBegin { [MethodImpl( MethodImplOptions.NoInlining )] set { } }

        [Ixtarex.Templates.TemplateIgnore(true)]
        public float TimeEnd { [MethodImpl( MethodImplOptions.NoInlining )] set { } }

        private float time;

        private float timeBegin;

        private float timeEnd;

        private bool isPlaying;

        private System.Action Replay;

        [Ixtarex.Templates.TemplateIgnore(true)]
        public string CurrentClip { [MethodImpl( MethodImplOptions.NoInlining )] private set { } }

        [Ixtarex.Templates.TemplateIgnore(true)]
        public bool ShowTrajectories { [MethodImpl( MethodImplOptions.NoInlining )] set { } }

        public bool Loop { [MethodImpl( MethodImplOptions.NoInlining )] set { } }

        public bool AutoPlay { [MethodImpl( MethodImplOptions.NoInlining )] set { } }

        private Ixtarex.Engine.Cinematic cinematic;

        private System.EventHandler cinematicStart;

        private System.EventHandler cinematicStop;

        [Browsable(false)]
        public string Data { [MethodImpl( MethodImplOptions.NoInlining )] set { } }

        private string currentClip = "";

        private bool showTrajectories = true;

        private bool loop = true;

        private bool autoPlay = true;

        private string data;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CinematicComponent()
        {
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        protected override void OnCreate()
        {
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private void PostResolveSourceNode()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnUpdate()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
        }

        [Ixtarex.Sequences.Scriptable]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Play(string clipName = null)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BeginPlay()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EndPlay()
        {
        }

        [Ixtarex.Sequences.Scriptable]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Stop(bool skipToEndOfClip = false)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Play(float time)
        {            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshCinematic()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
         void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
    }

    [Component("Sub Cinematuc", true)]
    public class SubCinematicComponent : CinematicComponent, Ixtarex.Aspects.IFastAccess
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SubCinematicComponent()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
    }
}
