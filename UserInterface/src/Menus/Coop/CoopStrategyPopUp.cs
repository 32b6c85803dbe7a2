/*
 * A PopUpMenu that receives an event object and two SkillVO lists, skills and passives, through
 * write-only properties. It holds display fields for a boss portrait, element icon, several texts
 * and a skill separator. It has Init and focus-listener overrides, an OnFocusIn hook, a close
 * touch handler and RefreshSkillData. IFastAccess is implemented explicitly with a static map.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Game;
using Ixtarex.Aspects;
using UI = UserInterface.Components;
using UserInterface.Components;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Mission;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonMisc;

namespace UserInterface.Menus.Coop
{
    public class CoopStrategyPopUp : PopUpMenu, IFastAccess
    {
        private TimeLimitedCOOPBossEvent coopEvent;

        /// <summary>
        /// Both lists start empty rather than null, so code that walks them before Skills or
        /// Passives is set sees zero items.
        /// </summary>
        private List<SkillVO> skills = new List<SkillVO>();

        private List<SkillVO> passives = new List<SkillVO>();

        private TextBase tf_title;

        private ChampionPortraitBase mc_boss;

        private ElementIcon mc_element;

        private TextBase tf_bossName;

        private TextBase tf_availability;

        private TextBase tf_description;

        private TextBase tf_summonedAddsLabel;

        private TextBase tf_passiveLabel;

        private BitmapBase mc_skillSeparator;

        /// <summary>
        /// Set-only like Skills and Passives, so nothing outside the class reads these values back.
        /// </summary>
        public TimeLimitedCOOPBossEvent CoopEvent
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {

            }
        }

        public List<SkillVO> Skills
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {

            }
        }

        public List<SkillVO> Passives
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {

            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CoopStrategyPopUp()
        {

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Init()
        {

        }

        /// <summary>
        /// Paired with UnregisterFocusedListeners. A listener added here belongs in the removal
        /// list there.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void RegisterFocusedListeners()
        {

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void UnregisterFocusedListeners()
        {

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnFocusIn(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Takes TouchEventArgs, fitting a touch-end event, the same signature the other pop-ups
        /// use for closing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RefreshSkillData()
        {

        }

        /// <summary>
        /// Explicit interface implementation, reachable only through an IFastAccess reference. The
        /// SuppressMessage attribute disables code analysis rule CA1800 here.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {

        }

        /// <summary>
        /// Static, shared by every CoopStrategyPopUp instance, mapping FastTokenKey keys to ints.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
