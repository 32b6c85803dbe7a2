/*
 * Tracks a combo count for a character and reports changes to subscribers through
 * ComboChangedEvent. Setting the count marks it as changed only when the value differs.
 * OnPostUpdate raises the event once and clears the mark, so several changes in one frame yield
 * one notification. OnCreate looks up the sibling CharacterComponent and logs an error if it is
 * absent.
 */
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;

namespace Game
{
    [Component("Character/Combo", false)]
    class CharacterComboComponent : PropertyTableComponent, Ixtarex.Aspects.IFastAccess
    {
        #region FAST access related infrastructure
        /// <summary>
        /// The map is empty, so SetFastValue matches no token and ignores every call.
        /// </summary>
        static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>()
            {
            };

        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
            }
        }
        #endregion

        int _currentComboValue;
        int eventTriggered = 0;

        int currentDamageBonusIndex;

        CharacterComponent character;

        /// <summary>
        /// Private delegate behind ComboChangedEvent; it is raised only from OnPostUpdate.
        /// </summary>
        System.EventHandler ComboChanged;

        bool comboChanged = false;

        bool damageDealtEnabled = false;

        [TemplateIgnore(true)]
        public int CurrentComboValue
        {
            get { return _currentComboValue; }
            private set
            {
                // Example: starting from 0, SetCurrentComboValue(3) followed by
                // ResetCurrentCombo() in one frame leaves the value at 0, but the mark is still
                // set, so the event fires even though the value ends where it began.
                if(_currentComboValue != value) //Set new value
                {
                    _currentComboValue = value;
                    comboChanged = true;
                }
            }
        }

        struct ComboDamageBonus
        {
            
            int _NumberOfCombos;
            float _DamagePercentageBonus;
            
            public int NumberOfCombos
            {
                set { _NumberOfCombos = value;}
            }
            public float DamagePercentageBonus
            {
                set { _DamagePercentageBonus = value; }
            }
        }

        public float TimeUntilResetInSeconds
        {
            set { }
        }

        ComboDamageBonus[] damageBonus;

        public int MinimumComboValueToDisplay { set{} }
        
        public float VisualTimeUntilResetInSeconds { set {   } }

        public float TimerRatio { get { return -1; } }

        public float DamageMultiplier { get; }

        public event EventHandler ComboChangedEvent
        {
            add { ComboChanged += value; }
            remove { ComboChanged -= value; }
        }

        public CharacterComboComponent()
            : base()
        {
            ;
        }

        protected override void OnCreate()
        {
            if (!GameObject.FindComponent(out character))
            {
                // Creation continues after the error and leaves character null.
                Log.Error("CharacterComboComponent needs a CharacterComponent.");
            }
            eventTriggered = 0;
        }

        public override void OnUpdate()
        {
        }

        public override void OnPostUpdate()
        {
            if (comboChanged)
            {
                // Passes this component as sender and null as the arguments; the null-conditional
                // skips the call when there are no subscribers.
                ComboChanged?.Invoke(this, null);
                comboChanged = false;
            }
        }

        protected override void OnDestroy()
        {

        }

        protected override void OnTableRefreshed()
        {
            if (table == null) return;
        }

        void OnCharacterDamageDealt(object sender, DamageDealtEventArgs e)
        {
        }

        /// <summary>
        /// Goes through the same setter as SetCurrentComboValue, so resetting a combo that is
        /// already zero raises no event.
        /// </summary>
        [Remote(RemoteAttribute.Permission.Owner, RemoteAttribute.Permission.Server, true, false)]
        public void ResetCurrentCombo()
        {
            CurrentComboValue = 0;
        }

        public void SetCurrentComboValue(int combo)
        {
            CurrentComboValue = combo;
        }

        public void EnableCharacterCombo()
        {
            damageDealtEnabled = true;
        }
    }
}
