/*
 * Holds one nested enum per component kind; each enum's members name the fields whose values can
 * be set through that token, and within an enum the members count up from the first.
 */
namespace Game
{
    /// <summary>
    /// The fast-access tokens of the game's components, one enum a class: SetFastValue switches on them.
    /// </summary>
    public static class PropertyTokens
    {
        public enum EncounterFields
        {
            /// <summary>
            /// Starting at 1 leaves the default 0 naming no field, so HealPlayerPartyWhenFinished
            /// is 2 and SlowTimeDurationInSeconds is 9.
            /// </summary>
            DefaultEncounterStartStringId = 1,
            HealPlayerPartyWhenFinished,
            RevivePlayerPartyWhenFinished,
            CreateMissingWavesAndSpawnDescriptors,
            DefaultFormationZone,
            EncounterOrder,
            SlowTimeOnEncounterFinished,
            TimeScale,
            SlowTimeDurationInSeconds,
        }

        /// <summary>
        /// Has no members, so only its default value 0 exists.
        /// </summary>
        public enum MonsterListFields
        {
        }

        public enum ShadowMapGameFields
        {
            /// <summary>
            /// Numbered the same way from 1, so ShadowMapFade is 6.
            /// </summary>
            DesktopShadowMapSize = 1,
            DesktopSetting,
            HighEndSetting,
            MidEndSetting,
            LowEndSetting,
            ShadowMapFade,
        }

        public enum WaveSpawnDescriptorFields
        {
            /// <summary>
            /// Lane is 1 and StatOverrideID is 18; adding a member in the middle shifts the value
            /// of every member after it.
            /// </summary>
            Lane = 1,
            Faction,
            SpawnTeam,
            SpawnAnimation,
            SpawnDelay,
            WakeUpRange,
            WakeUpOnAnyPlayerAction,
            SlowPreSpawnMoveSpeed,
            NodeList,
            BasicAIPath,
            PreSpawnAIPath,
            WakeUpFaction,
            SpawnMode,
            SpawnProximity,
            ShouldBeTargetable,
            IsTagged,
            SpawnName,
            StatOverrideID,
        }
    }
}
