using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;

namespace Game
{
    [Scriptable]
    #if RUNTIME_STATE_scripting
    [Component("Skills/Combo")]
    #else
    [Component("Skills/Combo", false)]
    #endif
    internal partial class SkillComboComponent : SkillEffectComponent, IRecyclableCharacterComponent, IFastAccess
    {
        [Scriptable]
        public int MaxCombo
        {
            get; set;
        }

        public Time TimeUntilReset
        {
            get; set;
        }

        int modifiedComboValue;

        int previousComboValue;

        EventHandler currentComboValueChanged;

        EventHandler currentComboValueTimeReset;

        [Scriptable]
        [TemplateIgnore(true)]
        [Browsable(false)]
        public int CurrentComboValue
        {
            get; private set;
        }

        public override void OnStart()
        {
            Skill.OnStartSkill += OnSkillStarted;
            TimeUntilReset = new Time(10.0f);
        }

        public override void OnUpdate()
        {
            if (previousComboValue != CurrentComboValue)
            {
                if (currentComboValueChanged != null)
                {
                    currentComboValueChanged(this, null);
                }
                modifiedComboValue = CurrentComboValue;
                previousComboValue = CurrentComboValue;
            }
            if (modifiedComboValue != previousComboValue)
            {
                if (currentComboValueTimeReset != null)
                {
                    currentComboValueTimeReset(this, null);
                }
            }
        }
        
        public override void OnStop()
        {
            Skill.OnStartSkill -= OnSkillStarted;
        }

        void OnSkillStarted(object sender, EventArgs e)
        {
            SetComboCount(0);
        }

        [Scriptable]
        public event EventHandler CurrentComboValueChanged
        {
            add
            {
                modifiedComboValue = CurrentComboValue;
                previousComboValue = CurrentComboValue;
                currentComboValueChanged += value;
                value(this, null);
            }
            remove
            {
                currentComboValueChanged -= value;
            }
        }

        [Scriptable]
        public event EventHandler CurrentComboValueTimeReset
        {
            add
            {
                previousComboValue = CurrentComboValue;
                currentComboValueTimeReset += value;
            }
            remove
            {
                currentComboValueTimeReset -= value;
            }
        }

        [Scriptable]
        public void IncreaseComboCount()
        {
            previousComboValue = CurrentComboValue;
            modifiedComboValue = CurrentComboValue;
            CurrentComboValue++;
            CurrentComboValue = CurrentComboValue > MaxCombo ? MaxCombo : CurrentComboValue;
        }

        void IRecyclableCharacterComponent.FinishInitialize()
        {
        }

        void IRecyclableCharacterComponent.Cleanup()
        {
        }

        [Scriptable]
        public void SetComboCount(int newValue)
        {
            previousComboValue = CurrentComboValue;
            modifiedComboValue = CurrentComboValue;
            CurrentComboValue = newValue;
            CurrentComboValue = CurrentComboValue > MaxCombo ? MaxCombo : CurrentComboValue;
        }
    }

    #region IFastAccess

    partial class SkillComboComponent : IFastAccess
    {
        #region Implementation of Ixtarex.Aspects.IFastAccess

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        #endregion Implementation of Ixtarex.Aspects.IFastAccess

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }

    #endregion IFastAccess
}
