/*
 * Shadow map component for the game, built on the engine's ShadowMapComponent and placed under the
 * Graphics/Lighting menu. It carries a desktop map size, a fade value that scripts can set, and
 * one ShadowMapLevel for each of the desktop, high-end, mid-end and low-end tiers, each with its
 * own fade and cascade split. Property tables write these values by token through SetFastValue.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Util;
using System;

namespace Game
{
    [Scriptable]
    [Component("Graphics/Lighting/ShadowMap")]
    public class ShadowMapGameComponent : ShadowMapComponent, IFastAccess
    {
        public int DesktopShadowMapSize
        {
            set
            {
            }
        }

        public ShadowMapLevel DesktopSetting
        {
            set
            {
            }
        }

        public ShadowMapLevel HighEndSetting
        {
            set
            {
            }
        }

        public ShadowMapLevel MidEndSetting
        {
            set
            {
            }
        }

        public ShadowMapLevel LowEndSetting
        {
            set
            {
            }
        }

        [Scriptable]
        public float ShadowMapFade
        {
            set
            {
            }
        }

        private void SetShadowMapLevel()
        {
        }

        protected override void OnCreate()
        {
        }

        public override void OnActivate()
        {
        }

        public override void OnDeactivate()
        {
        }

        public override void OnRender(RenderInfo renderInfo)
        {
        }

        /// <summary>
        /// Casts for ShadowMapLevel tokens pass null through and throw InvalidCastException on
        /// another type; numeric tokens go through Convert.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch ((PropertyTokens.ShadowMapGameFields)token)
            {
                case PropertyTokens.ShadowMapGameFields.DesktopShadowMapSize:
                    this.DesktopShadowMapSize = Convert.ToInt32(value);
                    return;
                case PropertyTokens.ShadowMapGameFields.DesktopSetting:
                    this.DesktopSetting = ((ShadowMapLevel)(value));
                    return;
                case PropertyTokens.ShadowMapGameFields.HighEndSetting:
                    this.HighEndSetting = ((ShadowMapLevel)(value));
                    return;
                case PropertyTokens.ShadowMapGameFields.MidEndSetting:
                    this.MidEndSetting = ((ShadowMapLevel)(value));
                    return;
                case PropertyTokens.ShadowMapGameFields.LowEndSetting:
                    this.LowEndSetting = ((ShadowMapLevel)(value));
                    return;
                case PropertyTokens.ShadowMapGameFields.ShadowMapFade:
                    this.ShadowMapFade = Convert.ToSingle(value);
                    return;
                default:
                    // Unlisted tokens are dropped here rather than passed to the base
                    // SetFastValue, unlike the other table components.
                    return;
            }
        }

        /// <summary>
        /// Per-tier settings object; a tier's value comes in whole as one instance through its
        /// token.
        /// </summary>
        public class ShadowMapLevel
        {
            public float ShadowMapFade
            {
                set { }
            }
            public float CascadeSplit
            {
                set{ }
            }
        }
    }
}
