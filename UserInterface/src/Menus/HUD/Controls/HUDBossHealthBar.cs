/*
 * Declares a Control-derived bar that also implements the engine's IFastAccess interface. Its
 * state is held in private and protected fields: two lists of portrait-buff items, one TweenLite,
 * scalar settings such as percentages, widths and a duration, and references to display children
 * such as bitmaps, sprites, a boss portrait and a text field. Code outside the class and its
 * subclasses reaches that state only through set-only properties, the constructor and the public
 * LoadBossPortrait and RefreshBuffs methods. The explicit SetFastValue member can be called only
 * through an IFastAccess reference.
 */
using System.Runtime.CompilerServices;
using Game;
using Ixtarex;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Util;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Controls.Drawing;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Animation;
using System.Collections.Generic;

namespace UserInterface.Menus.HUD.Controls
{
	public class HUDBossHealthBar : Ixtarex.Engine.UI.Controls.Control, Ixtarex.Aspects.IFastAccess
    {
        private TweenLite _chippedTween;
        /// <summary>
        /// Buffs and debuffs are kept in separate lists. Both lists use the base portrait-buff
        /// type, so they can hold either that type or HUDHealthBarBuff.
        /// </summary>
        private List<HUDChampionPortraitBuff> BuffList;
        private List<HUDChampionPortraitBuff> DebuffList;
        private int _bossIndex;
        private bool _isMainBoss;
        private TextFormatAlign _align;
        private int _fullChipDuration;
        /// <summary>
        /// The global:: prefix makes the compiler look up Game starting from the root namespace.
        /// This stops a nested namespace or type named Game from shadowing it.
        /// </summary>
        private global::Game.HudHealthBarsComponent.HealthBarType _characterType;
        private global::Game.CharacterRole _characterRole;
        private CharacterComponent _characterComponent;
        private float _percentOfShield;
        private float _percent;
        private float _fullScalableWidth;
        private float _withered;
        private Sprite mc_bar;
        private BitmapBase mc_barFrame;
        /// <summary>
        /// Unlike the other display children, this field and the holder below it are protected, so
        /// a subclass can use them directly.
        /// </summary>
        protected BitmapBase mc_wither;
        protected Sprite mc_scalablesHolder;
        private BitmapBase mc_barFill;
        private BitmapBase mc_barShield;
        private BitmapBase mc_bossBarGlow;
        private BitmapBase mc_barChippedFill;
        private HUDBossPortrait mc_bossPortrait;
        private Ixtarex.Engine.UI.Flash.Display.Sprite mc_focused;
        private BitmapBase mc_leftArrow;
        private BitmapBase mc_rightArrow;
        private Ixtarex.Engine.UI.Flash.Display.Sprite mc_buffsHolder;
        private Ixtarex.Engine.UI.Flash.Display.Sprite mc_debuffsHolder;
        private TextBase tf_debug;

        /// <summary>
        /// Like the other public properties in this class, this one has no getter, so the bar's
        /// state cannot be read back through its own API.
        /// </summary>
        public int BossIndex
        {
            // NoInlining tells the JIT never to inline this accessor, so it keeps its own frame in
            // stack traces. The same attribute is on every member below.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        /// <summary>
        /// A get-only auto-property can be assigned only in a constructor or an initializer. If
        /// neither assigns it, it reads as 0.
        /// </summary>
        private int TweenTag
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public bool IsMainBoss
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public TextFormatAlign Align
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public int FullChipDuration
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public global::Game.HudHealthBarsComponent.HealthBarType CharacterType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public global::Game.CharacterRole CharacterRole
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public CharacterComponent CharacterComponent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public float PercentOfShield
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public float Percent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public float FullScalableWitdh
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public float WitheredPercent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public float ChippedPercent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public bool BuffsVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public bool IsFocused
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public string DebugText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        /// <summary>
        /// The main-boss flag and the alignment are passed at construction and can also be changed
        /// later through the IsMainBoss and Align setters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HUDBossHealthBar(bool isMainBoss, TextFormatAlign align)
        {
        }

        /// <summary>
        /// This handler has the standard EventHandler shape, but it is private, so only code inside
        /// this class can attach it to an event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemovedFromStageHandler(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// The TouchEventArgs parameter lets this private method be attached to touch events from
        /// inside the class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// This method takes a CharacterComponent as an argument, separately from the set-only
        /// CharacterComponent property above.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadBossPortrait(CharacterComponent charComp)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshChippedDisplay()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearChippedTween()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HideBuffItems()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshBuffs(BuffComponent buffs)
        {
        }

        /// <summary>
        /// This is an explicit interface implementation, so it cannot be called through a
        /// HUDBossHealthBar variable, only through an IFastAccess reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
