/*
 * A ControlBase that holds a VFX effect and its settings: a file name, a VFXManager release mode,
 * a loop flag and a uniform scale. Animating starts and stops the held effect through VFX.Start
 * and VFX.Stop. Play uses Animating when an effect is held, and otherwise runs the stored
 * completed action at once. PlayVFX is separate from the held effect: it starts a new one by file
 * name through VFXManager.PlayAsync, waits for it, and adds it as a child.
 */
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;
using System;
namespace UserInterface.Components
{
    public class VFXBase : ControlBase, global::Ixtarex.Aspects.IFastAccess
    {
        private VFXManager _manager;
        private string _filename;
        private VFXManager.ReleaseMode _releaseMode;
        private bool _loop;
        private float _uniformScale;
        private WorldDisplay mc_worldDisplay;
        /// <summary>
        /// The VFX property below is its own get-only auto-property and does not read this field.
        /// </summary>
        private VFX vfx;
        private static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        public string FileName
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                return;
            }
        }
        public VFXManager.ReleaseMode ReleaseMode
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                return;
            }
        }
        public bool Loop
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                return;
            }
        }
        public float UniformScale
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                return;
            }
        }
        /// <summary>
        /// Get-only auto-property: only a VFXBase constructor can assign it.
        /// </summary>
        public VFX VFX
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;
        }
        /// <summary>
        /// Starts the effect's animation when set, stops it when cleared.
        /// </summary>
        public bool Animating
        {
            set
            {
                // Write-only; true calls Start and false calls Stop, and either throws
                // NullReferenceException when VFX is null, which Play avoids by checking first.
                if (value)
                    this.VFX.Start();
                else
                    this.VFX.Stop();
            }
        }
        /// <summary>
        /// What runs once the effect has played (Play).
        /// </summary>
        private global::System.Action _completedAction;

        /// <summary>
        /// Replaces any earlier action; passing null clears it, so Play then does nothing when no
        /// effect is held.
        /// </summary>
        public void SetCompletedAction(global::System.Action completedAction)
        {
            _completedAction = completedAction;
        }

        /// <summary>
        /// Plays the effect; without one loaded, it has played at once.
        /// </summary>
        public void Play()
        {
            // When an effect is held, Play only starts it; the completed action is not invoked
            // here in that case.
            if (this.VFX != null)
                Animating = true;
            else
                _completedAction?.Invoke();
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public VFXBase() { }
        /// <summary>
        /// The file name is passed in as a string, alongside the parameterless form.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public VFXBase(string filename) { }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddedToStageHandler(object sender, EventArgs e) { }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RemovedFromStageHandler(object sender, EventArgs e) { }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void LoadVFX() { }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReleaseVFX() { }
        /// <summary>
        /// Plays that effect file in this holder, at the position, from its start.
        /// </summary>
        public void PlayVFX(string filename, float posX = 0f, float posY = 0f)
        {
            // Result blocks the calling thread until PlayAsync finishes, and a failed task
            // surfaces as an AggregateException. Every call adds another child, and earlier ones
            // are not removed here.
            VFX effect = VFXManager.PlayAsync(filename, 100f, posX, posY, 0f, 0f).Result;
            AddChild(effect);
        }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value) { }
    }
}
