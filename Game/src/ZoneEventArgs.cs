/*
 * Event data for skill zones: skill event data extended with the zone object and whether it is
 * retracting, a variant that adds the object concerned, and a separate type for a placed zone with
 * what it was placed on. Their properties can be read only inside their own class.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using System;

namespace Game
{
    public class ZoneEventArgs : SkillEventArgs
    {
        public GameObject Zone { set; private get; }
        public bool Retracting { set; private get; }
    }
    public class ZonePresenceEventArgs : ZoneEventArgs
    {
        public GameObject Object { set; private get; }
    }

    public class ZoneAddedEventArgs : EventArgs
    {
        public GameObject Zone { set; private get; }
        public GameObject PlacedOn { set; private get; }
    }
}
