using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using Math = System.Math;

namespace Game
{
    /// <summary>
    /// A <see cref="SkillEffectComponent"/> that takes care of specific behaviour related to Skill 
    /// Meter 
    /// Meter will be filled according to the values they are set from the Editor
    /// Depending on the implemented behaviour, respective perks can be unlocked
    /// </summary>
    [Scriptable]
    [Component("Skills/Meter")]
    internal class SkillMeterComponent : SkillEffectComponent
    {
        #region Exposed Parameters
        /// <summary>
        /// Used only to label the fair-play log messages in AddValue.
        /// </summary>
        public string MeterName
        {
            set
            {
                meterName = value;
            }
        }
        #endregion

        private string meterName;

        #region Meter Properties
        /// <summary>
        /// Each getter calls AssertMeter first, so reading these before OnStart has resolved the
        /// meter is not supported.
        /// </summary>
        [Scriptable]
        public float CurrentValue
        {
            get
            {
                AssertMeter();
                return skillMeter.CurrentValue;
            }
        }

        [Scriptable]
        public int CurrentNumberOfFills
        {
            get
            {
                AssertMeter();
                return skillMeter.CurrentNumberOfFills;
            }
        }

        [Scriptable]
        public bool IsDepleting
        {
            get
            {
                AssertMeter();
                return skillMeter.IsDepleting;
            }
        }

        [Scriptable]
        public float MaxValue
        {
            get
            {
                AssertMeter();
                return skillMeter.MaxValue;
            }
        }

        [Scriptable]
        public bool IsVisible
        {
            set
            {
                // Ignored until OnStart has found the meter; the value is not kept for later.
                if (skillMeter != null)
                    skillMeter.IsVisible = value;
            }
        }
        #endregion

        #region Events
        [Scriptable]
        public event EventHandler<MeterFilledEventArgs> MeterFilledEvent;
        [Scriptable]
        public event EventHandler<MeterConsumedEventArgs> MeterConsumedEvent;
        [Scriptable]
        public event EventHandler MeterStartDepletingEvent;
        [Scriptable]
        public event EventHandler MeterDepletedEvent;
        [Scriptable]
        public event EventHandler StateOverriddenByServerEvent;
        [Scriptable]
        public event EventHandler<MeterAboutToAddValueEventArgs> MeterAboutToAddValueEvent;
        #endregion

        #region Private Variables
        private MeterComponent skillMeter;

        /// <summary>
        /// Threshold read in OnMeterFilledEvent; with the default 0, or with 1, the HUD VFX is
        /// applied on every fill.
        /// </summary>
        private int numberOfFillsBeforeHUDUpdate;

        /// <summary>
        /// Set on each fill and read on the next consume to decide whether the HUD VFX is reverted
        /// now or the HUD clear is delayed.
        /// </summary>
        private bool needHudUpdate;

        /// <summary>
        /// The appliers of the fill visual effects: the first on every fill, the second (the HUD's)
        /// once enough fills are reached. Found in OnStart on the objects below this one that
        /// FillVFXApplierName / HudFillVFXApplierName name.
        /// </summary>
        private VFXApplierComponent fillVfxApplier;
        private VFXApplierComponent hudFillVFXApplier;
        private string fillVfxApplierName;
        private string hudFillVfxApplierName;
        #endregion

        #region TemplateProperties
        /// <summary>
        /// Sets the number of fills that have to be reached before the HUD VFX updates.
        /// </summary>
        /// <value>The minimum number of fills that need to be regged before actually updating the HUD.</value>
        public int NumberOfFillsToTriggerHUDVFX
        {
            set
            {
                numberOfFillsBeforeHUDUpdate = value;
            }
        }

        /// <summary>
        /// Path, below this effect's object, of the object whose VFXApplierComponent plays the
        /// effect of every fill.
        /// </summary>
        public string FillVFXApplierName
        {
            set
            {
                fillVfxApplierName = value;
            }
        }

        /// <summary>
        /// Path, below this effect's object, of the object whose VFXApplierComponent plays the HUD
        /// effect once enough fills are reached.
        /// </summary>
        public string HudFillVFXApplierName
        {
            set
            {
                hudFillVfxApplierName = value;
            }
        }

        [TemplateIgnore(true)]
        public MeterComponent MeterComponent
        {
            set
            {
                skillMeter = value;
            }
        }
        #endregion

        // this component will handle fill & level up of skill meter
        public override void OnStart()
        {
            AssertEffectTarget();

            // The meter must live on the effect target's GameObject; without one, OnStart throws
            // below.
            MeterComponent = Character.GameObject.GetComponent<MeterComponent>();

            if(skillMeter == null)
            {
                throw new Exception("[" + Character.GameObject.Name + ", " + Skill?.GameObject.Name + "] has scripted a skill meter component but no meter. Perhaps forget to script a Meter component?");
            }

            fillVfxApplier = fillVfxApplierName == null ? null : GameObject.Find(fillVfxApplierName)?.GetComponent<VFXApplierComponent>();
            hudFillVFXApplier = hudFillVfxApplierName == null ? null : GameObject.Find(hudFillVfxApplierName)?.GetComponent<VFXApplierComponent>();

            //Initializing event handlers to our meter.
            skillMeter.MeterFilledEvent += new EventHandler<MeterFilledEventArgs>(OnMeterFilledEvent);
            skillMeter.MeterConsumedEvent += new EventHandler<MeterConsumedEventArgs>(OnMeterConsumedEvent);
            skillMeter.MeterStartDepletingEvent += new EventHandler(OnMeterStartDepletingEvent);
            skillMeter.MeterDepletedEvent += new EventHandler(OnMeterDepletedEvent);
            skillMeter.StateOverriddenByServerEvent += OnStateOverriddenByServerEvent;
            skillMeter.CurrentNumberOfFillsChangedEvent += MeterCurrentNumberOfFillsChangedEvent;
            skillMeter.MeterAboutToAddValueEvent += OnMeterAboutToAddValueEvent;
        }

        /// <summary>
        /// Unsubscribes without a null check, so it relies on OnStart having found the meter.
        /// Clearing the public events also drops every external subscriber, who must subscribe
        /// again after a restart.
        /// </summary>
        public override void OnStop()
        {
            // remove filled / level up event
            skillMeter.MeterFilledEvent -= OnMeterFilledEvent;
            skillMeter.MeterConsumedEvent -= OnMeterConsumedEvent;
            skillMeter.MeterStartDepletingEvent -= OnMeterStartDepletingEvent;
            skillMeter.MeterDepletedEvent -= OnMeterDepletedEvent;
            skillMeter.StateOverriddenByServerEvent -= OnStateOverriddenByServerEvent;
            skillMeter.CurrentNumberOfFillsChangedEvent -= MeterCurrentNumberOfFillsChangedEvent;
            skillMeter.MeterAboutToAddValueEvent -= OnMeterAboutToAddValueEvent;

            // remove from events, to allow GC to collect these objects in case this component lives longer
            MeterFilledEvent = null;
            MeterConsumedEvent = null;
            MeterStartDepletingEvent = null;
            MeterDepletedEvent = null;
            StateOverriddenByServerEvent = null;
            MeterAboutToAddValueEvent = null;
        }

        /// <summary>
        /// Adds value to the skill meter. Should use a value for example from a gameobject
        /// </summary>
        /// <param name="valueToAdd"></param>
        [Scriptable]
        public void AddValue(float valueToAdd)
        {
            // Order matters: the incoming value is checked for NaN and sign, then the current
            // meter value for NaN and the 1e9 ceiling, all before any listener sees it. Each
            // rejected case logs and adds nothing.
            if (!FairPlayUtils.CheckNumber(valueToAdd, this, "FAIRPLAY", "Character:"+Character.GameObject.Name+" Method:SkilleMeterComponent.AddValue" + " Meter:" + meterName + " value to add isNan"))
                return;

            if (valueToAdd < 0)
            {
                Ixtarex.Log.Warning(GetType().Name + " : AddValue Avoiding exploit by adding a negative value: " + valueToAdd, "FairPlay");
                return;
            }
            if (!FairPlayUtils.CheckNumber(skillMeter.CurrentValue, this, "FAIRPLAY", "Character:" + Character.GameObject.Name + " Method:SkilleMeterComponent.AddValue" + " Meter:" + meterName + " skillMeter.CurrentValue isNan"))
                return;
            if (skillMeter.CurrentValue>1000000000f)
            {
                Ixtarex.Log.Warning(GetType().Name + " : AddValue Avoiding exploit by exceeding a too high meter value: " + skillMeter.CurrentValue, "FairPlay");
                return;
            }

            // Listeners may change ValueToAdd or set Cancel through these args; both are
            // read back after the event returns.
            MeterAboutToAddValueEventArgs args = new MeterAboutToAddValueEventArgs { ValueToAdd = valueToAdd, Character = Character };
            LogMeterStatus("Before Adding Value");
            OnMeterAboutToAddValueEvent(this, args);

            // only add value if the meter is enabled
            // in case a perk has made this meter not enabled, we'll have to test if a next perk has made it enabled or not
            bool skillMeterEnabled = !args.Cancel;

            if (skillMeterEnabled)
            {
                // Clamped so a listener lowering the value cannot drain the meter: a ValueToAdd
                // of -5 adds 0.
                skillMeter.AddValue(Math.Max(args.ValueToAdd, 0));
            }
        }

        /// <summary>
        ///     Consumes the meter, only if there is anything to consume
        /// </summary>
        [Scriptable]
        public void Consume()
        {
            LogMeterStatus("Before Consuming");
            // With no complete fill nothing is consumed, and any partial value stays.
            if (skillMeter.CurrentNumberOfFills > 0)
            {
                skillMeter.Consume();
            }
        }

        [Scriptable]
        public void Clear()
        {
            skillMeter.Clear();
        }

        [Scriptable]
        public void StartDepleting()
        {
            skillMeter.StartDepleting();
        }

        [Scriptable]
        public void StopDepleting()
        {
            skillMeter.StopDepleting();
        }

        [Scriptable]
        public void MultiplyNextAddValue(float multiplier)
        {
            skillMeter.MultiplyNextAddValue(multiplier);
        }
        #region Event Handling
        /// <summary>
        /// Executes the the meter filling event.
        /// Applies the fill visual effects, the HUD one once enough fills are reached, and fires an event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event argument.</param>
        private void OnMeterFilledEvent(object sender, MeterFilledEventArgs e)
        {
            MeterFilledEventArgs args = new MeterFilledEventArgs();
            LogMeterStatus("On Meter Filled, Total Fills: "+e.TotalFills);

            args.SkillComponent = this;
            fillVfxApplier.ApplyVFX(args);

            //need HUD update is determined by the number of fills
            needHudUpdate = (numberOfFillsBeforeHUDUpdate - 1 > e.TotalFills);
            if (!needHudUpdate)
            {
                hudFillVFXApplier.ApplyVFX(args);
            }

            if (MeterFilledEvent != null)
            {
                MeterFilledEvent(this, args);
            }
        }

        /// <summary>
        /// Executes the meter consumption event, which is to reinit visual effect and fire an event
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event argument.</param>
        private void OnMeterConsumedEvent(object sender, MeterConsumedEventArgs e)
        {
            LogMeterStatus("On Meter Consumed");
            MeterConsumedEventArgs args = new MeterConsumedEventArgs();

            if (e.ConsumedFill != null)
            {
                args.ConsumedFill = e.ConsumedFill;
            }
            args.SkillComponent = this;
            fillVfxApplier.RevertVFX(args);

            // When the HUD VFX was held back on the last fill, the incoming args are flagged
            // instead of reverting it here.
            if (needHudUpdate)
            {
                e.DelayHudClear = true;
            }
            else
            {
                hudFillVFXApplier.RevertVFX(args);
            }

            if (MeterConsumedEvent != null)
            {
                // Forwards the meter's own args, not the local copy, so subscribers see
                // DelayHudClear.
                MeterConsumedEvent(this, e);
            }
        }

        private void OnMeterStartDepletingEvent(object sender, EventArgs e)
        {
            LogMeterStatus("On Meter Start Depleting");
            if (MeterStartDepletingEvent != null)
            {
                MeterStartDepletingEvent(this, e);
            }
        }

        private void OnMeterDepletedEvent(object sender, EventArgs e)
        {
            LogMeterStatus("On Meter Depleted");
            if (MeterDepletedEvent != null)
            {
                MeterDepletedEvent(this, e);
            }
        }

        private void OnStateOverriddenByServerEvent(object sender, EventArgs e)
        {
            // don't log here because it spams
            if (StateOverriddenByServerEvent != null)
            {
                StateOverriddenByServerEvent(this, e);
            }
        }

        /// <summary>
        /// The effect's target, the skill owner's character whose meter this fills, must exist.
        /// </summary>
        private void AssertEffectTarget()
        {
            Log.Assert(Character != null, "SkillMeterComponent " + meterName + " has no effect target");
        }

        /// <summary>
        /// The meter must have been found (OnStart) before its state is read.
        /// </summary>
        private void AssertMeter()
        {
            Log.Assert(skillMeter != null, "SkillMeterComponent " + meterName + " has no meter");
        }

        /// <summary>
        /// Logs the meter's state at a step (debug level, category "Skills").
        /// </summary>
        private void LogMeterStatus(string step)
        {
            if (skillMeter != null)
                Log.Debug(meterName + " " + step + ": value " + skillMeter.CurrentValue + ", fills " + skillMeter.CurrentNumberOfFills + (skillMeter.IsDepleting ? ", depleting" : ""), "Skills");
        }

        private void MeterCurrentNumberOfFillsChangedEvent(int previousValue, int newValue)
        {
            LogMeterStatus("On Meter number of fills increment");
        }

        private void OnMeterAboutToAddValueEvent(object sender, MeterAboutToAddValueEventArgs e)
        {
            if(MeterAboutToAddValueEvent != null)
            {
                MeterAboutToAddValueEvent(this, e);
            }
        }
        #endregion
    }
}
