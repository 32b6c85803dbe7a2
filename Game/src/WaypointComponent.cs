/*
 * A scriptable AI waypoint zone, a FormationZoneComponent listed as AI/Waypoint. It records
 * whether the player has arrived and holds an arrival distance given through a write-only
 * property.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;

using System.Runtime.CompilerServices;

namespace Game
{
    [Component("AI/Waypoint")]
    [Scriptable]
    public class WaypointComponent : FormationZoneComponent
    {
        /// <summary>
        /// Starts false. Being public, it can be read or set directly as well as through
        /// SetPlayerHasArrived.
        /// </summary>
        public bool playerHasArrived = false;
        private float arrivedDistanceValue;
        /// <summary>
        /// Write-only: the value goes into the private arrivedDistanceValue, which only this class
        /// can read.
        /// </summary>
        public float arrivedDistance { set { this.arrivedDistanceValue = value; } }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
        }

        FormationCalculationComponent formationCalculation;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnActivate()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnDeactivate()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Scriptable]
        public void SetPlayerHasArrived()
        {
        }
    }
}
