/*
 * A zone for skills that updates the objects inside it only after its init event has fired, and
 * that draws no zone visual while the combat settings hide skill zones.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using System;

namespace Game
{
    [Scriptable]
    [Component("Objects/Skill Zone")]
    class SkillZoneComponent : ZoneComponent
    {
        bool pveAnticipation;
        float zoneRemainingTime;
        bool isInitialized;
        /// <summary>
        /// PVEAnticipation and ZoneRemainingTime are only stored here.
        /// </summary>
        public bool PVEAnticipation { set => pveAnticipation = value; }

        public float ZoneRemainingTime { set => zoneRemainingTime = value; }
        protected override bool ShouldUpdateObjectsInside { get { return isInitialized; } }

        protected override void OnCreate()
        {
            // Subscribes before base.OnCreate, so an init event raised during base creation would
            // still be caught; OnDestroy removes the handler.
            ZoneInitEvent += OnZoneInit;
            base.OnCreate();
        }

        protected override void OnDestroy()
        {
            ZoneInitEvent -= OnZoneInit;
            base.OnDestroy();
        }

        private void OnZoneInit(object sender, EventArgs e)
        {
            isInitialized = true;
        }

        public override void CreateZoneVisual(bool anticipation)
        {
            if (CombatMiscSettingsComponent.HideSkillZones)
                return;

            base.CreateZoneVisual(anticipation);
        }
    }
}
