/*
 * Holds the level's settings: buff-icon and health-bar visibility for each side, gold drop,
 * footstep restriction, a camera-distance limit and the gold reward. It also answers queries about
 * the level's characters by searching the whole world on every read. A helper that tells
 * wave-spawned minions apart from other characters is created on first use. The settings are
 * filled in through the fast-access setter, which converts each incoming value according to its
 * token.
 */
namespace Game
{
    using System;
    using Ixtarex.Aspects;
    using Ixtarex.Engine;
    using Ixtarex.Templates;
    using System.Collections.Generic;
    using System.Linq;

    [Component("Gameplay/Level Parameters")]
    class LevelParametersComponent : Component, IFastAccess
    {
        public bool ShowAllyBuffIcons { set { m_ShowAllyBuffIcons = value; } }
        public bool ShowEnemyBuffIcons { set { m_ShowEnemyBuffIcons = value; } }
        public bool ShowPlayerBuffIcons { set { m_ShowPlayerBuffIcons = value; } }
        public bool GoldDrop { set { m_GoldDrop = value; } }
        public bool RestrictFootstepSounds { set { m_RestrictFootstepSounds = value; } }
        public float MultiplayerVXFDisplayMaxCameraDistance { set { m_MultiplayerVXFDisplayMaxCameraDistance = value; } }
        public HudHealthBarsComponent.HPBarVisibility ShowPlayerHPBar { get { return m_ShowPlayerHPBar; } set { m_ShowPlayerHPBar = value; } }
        public HudHealthBarsComponent.HPBarVisibility ShowAllyHPBars { get { return m_ShowAllyHPBars; } set { m_ShowAllyHPBars = value; } }
        public HudHealthBarsComponent.HPBarVisibility ShowEnemyHPBars { get { return m_ShowEnemyHPBars; } set { m_ShowEnemyHPBars = value; } }
        /// <summary>
        /// The level's gold reward, shared by its gold drops.
        /// </summary>
        public int GoldReward { get; set; }

        /// <summary>
        /// The level's characters whose health bar is a boss's.
        /// </summary>
        public List<CharacterComponent> bossCharacters
        {
            // Every read scans the world and builds a new list. Characters without a health
            // component are skipped before their bar type is read.
            get { return World.Root.GetComponentsInChildren<CharacterComponent>(true).Where(c => c.Health != null && c.Health.HealthBarType == HudHealthBarsComponent.HealthBarType.Boss).ToList(); }
        }

        /// <summary>
        /// The level's player characters.
        /// </summary>
        public List<CharacterComponent> playerCharacters
        {
            // Also rebuilt on every read, so changing the returned list does not change the level.
            get { return World.Root.GetComponentsInChildren<CharacterComponent>(true).Where(c => c.IsPlayer).ToList(); }
        }

        /// <summary>
        /// Tells the pawns of the level's waves.
        /// </summary>
        public MinionWaveManager minionWaveManager
        {
            // Created on the first read and bound to this component's world, then reused by later
            // reads.
            get { return minionWaves ?? (minionWaves = new MinionWaveManager(World)); }
        }

        /// <summary>
        /// Characters waiting for the HUD's health bars; the HUD registers them and empties the list.
        /// </summary>
        public List<CharacterComponent> pendingCharacters = new List<CharacterComponent>();

        MinionWaveManager minionWaves;

        /// <summary>
        /// Tells the pawns of a level's waves (its WaveComponents) from its other characters.
        /// </summary>
        public class MinionWaveManager
        {
            private readonly World world;

            /// <summary>
            /// The helper keeps only the world and looks up the waves anew on each query.
            /// </summary>
            public MinionWaveManager(World world)
            {
                this.world = world;
            }

            /// <summary>
            /// True when one of the level's waves spawned the object and still tracks it.
            /// </summary>
            public bool IsMinionFromAnyWave(GameObject pawn)
            {
                // Scans every WaveComponent on each call; with no waves the answer is false.
                return world.Root.GetComponentsInChildren<WaveComponent>(true).Any(wave => wave.HasPawn(pawn));
            }
        }

        /// <summary>
        /// These fields start at false and zero until the fast-access setter fills them.
        /// </summary>
        bool m_ShowAllyBuffIcons;
        bool m_ShowEnemyBuffIcons;
        bool m_ShowPlayerBuffIcons;
        bool m_GoldDrop;
        bool m_RestrictFootstepSounds;
        float m_MultiplayerVXFDisplayMaxCameraDistance;
        HudHealthBarsComponent.HPBarVisibility m_ShowPlayerHPBar;
        HudHealthBarsComponent.HPBarVisibility m_ShowAllyHPBars;
        HudHealthBarsComponent.HPBarVisibility m_ShowEnemyHPBars;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Only level 0 is handled. Tokens 0 to 4 are booleans, 5 is a float, and 6 to 8 are
            // health-bar visibilities; other tokens do nothing.
            if (level == 0)
                switch (token)
                {
                    case 0:
                        {
                            // Convert.ToBoolean takes a bool, a number (non-zero gives true) or
                            // the strings "True" and "False" in any case; null gives false.
                            ShowAllyBuffIcons = Convert.ToBoolean(value);
                            return;
                        }
                    case 1:
                        {
                            ShowEnemyBuffIcons = Convert.ToBoolean(value);
                            return;
                        }
                    case 2:
                        {
                            ShowPlayerBuffIcons = Convert.ToBoolean(value);
                            return;
                        }
                    case 3:
                        {
                            GoldDrop = Convert.ToBoolean(value);
                            return;
                        }
                    case 4:
                        {
                            RestrictFootstepSounds = Convert.ToBoolean(value);
                            return;
                        }
                    case 5:
                        {
                            // Convert.ToSingle also parses a string with the current culture, and
                            // null gives 0.
                            MultiplayerVXFDisplayMaxCameraDistance = Convert.ToSingle(value);
                            return;
                        }
                    case 6:
                        {
                            // Unlike the other cases, this is a direct cast and not a conversion,
                            // so value must be a boxed value of the enum or of its underlying
                            // type.
                            ShowPlayerHPBar = ((HudHealthBarsComponent.HPBarVisibility)value);
                            return;
                        }
                    case 7:
                        {
                            ShowAllyHPBars = ((HudHealthBarsComponent.HPBarVisibility)value);
                            return;
                        }
                    case 8:
                        {
                            ShowEnemyHPBars = ((HudHealthBarsComponent.HPBarVisibility)value);
                            return;
                        }
                }
        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }
} // Game
