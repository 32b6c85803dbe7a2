/*
 * A room-grid field component, listed under the Audio/Grid/Grid component path, whose room
 * definitions are AudioRoomDefinitionComponent. Its settings arrive through write-only setters
 * (Debug, Radius) that only store into private fields. CurrentAudioDefinition can be read from
 * outside but assigned only inside this class.
 */
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Game
{
    [Component("Audio/Grid/Grid")]
    public class AudioGridFieldComponent : RoomGridFieldComponent
    {
        private bool debug;
        /// <summary>
        /// Maps each room definition to a float, the same pairing of definition and value that
        /// ApplyAmbianceDefinition takes as parameters.
        /// </summary>
        private Dictionary<AudioRoomDefinitionComponent, float> oldValues;
        private float radius;
        private MainCharacterManagerComponent mainCharacterManager;

        [TemplateIgnore(true)]
        public bool Debug { set { this.debug = value; } }

        [TemplateIgnore(true)]
        [Browsable(false)]
        public AudioRoomDefinitionComponent CurrentAudioDefinition { private set; get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnPostStart()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void World_CurrentSoundListenerChanged(object sender, ValueChangingEventArgs<SoundListenerComponent> e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnUpdate()
        {
        }

        public float Radius { set { this.radius = value; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyAmbianceDefinition(AudioRoomDefinitionComponent definitionComponent, float newValue)
        {
        }

        /// <summary>
        /// Overrides the base member to name AudioRoomDefinitionComponent as the definition type of
        /// this grid.
        /// </summary>
        public override Type definitionType { [MethodImpl(MethodImplOptions.NoInlining)] get { return typeof(AudioRoomDefinitionComponent); } }
    }
}
