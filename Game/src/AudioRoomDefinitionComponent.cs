/*
 * A room definition for the audio grid that holds a reverb preset name and an ambiance object,
 * both set from outside through write-only properties.
 */
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Game
{
    [Component("Audio/Grid/Room Definition")]
    public class AudioRoomDefinitionComponent : RoomDefinitionComponent
    {
        private string reverbPreset;
        private GameObject ambiance;

        private Dictionary<string, string> ReverbPreset_Values { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Choice refers by name to ReverbPreset_Values, the string-to-string dictionary declared
        /// above.
        /// </summary>
        [Choice("ReverbPreset_Values")]
        public String ReverbPreset { [MethodImpl(MethodImplOptions.NoInlining)] set { this.reverbPreset = value; } }

        public GameObject Ambiance { [MethodImpl(MethodImplOptions.NoInlining)] set { this.ambiance = value; } }
    }
}
