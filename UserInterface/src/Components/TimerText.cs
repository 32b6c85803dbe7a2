using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace UserInterface.Components
{
    /// \addtogroup UserInterface
    /// @{

    // -------------------------- Doxygen-1.8.16 type aliasing bug -------------------------

    /// A TextBase-derived component displaying the state of a timer value.
    /**
    *	Most of the parameters may be set via ActionScript, while the rest would need to be
    *	set manually in C#.
    */
	public class TimerText : Control, IFastAccess
	{
        /// Delegate declaration for timer events
        /**
        *	Using the declaration is not necessary to invoke it.
        *	Primarily used to declare the event in the XPrefab.
        */
        public delegate void TimerEventDelegate(object sender, object param);

        /// Triggered when the timer reaches zero seconds in stop mode.
        public event TimerEventDelegate TimerComplete;

        /// <summary>
        /// These fields back the set-only properties below. Since none of those properties has a
        /// getter, the values can be read only inside TimerText.
        /// </summary>
        private bool _useAbbr;
        private string _delimiter;
        private bool _isPaused = true;
        private float _timeModifier;
        private string _prefix;
        /// <summary>
        /// When true, completion is reported through TimerComplete. Its param arrives typed as
        /// object, so a handler must cast it to use it.
        /// </summary>
        private bool _stopsAtZero;
        /// <summary>
        /// The text the time shows in; Textfield gives it.
        /// </summary>
        private TextBase tf_timer;

        public bool UseAbbr
        {
			// Set-only like the other timer settings. Outside code cannot query whether
			// abbreviations are on.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
        }

        /// The separator between the hours, minutes, and seconds.
        /*
        *   Can use ':' or '|' for the separator (can modify as needed)
        *   As long as it is the same character length.
        */
        public string Delimiter
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
        }

        /// Returns whether the timer is currently paused.
        /**
        *	Defaults to true until the StartTimer function is called.
        */
        public bool IsPaused { get { return _isPaused; } private set { _isPaused = value; } }

        /// A float value that allows setting an accelerated time rate.
        /// for accelerated beat downs, etc.
        public float TimeModifier
        {
			// Set-only: a caller that changes the rate cannot read the previous rate back through
			// this property to restore it.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
        }

        /// The allocated time for the timer.
        /**
        *	This special type structure simply provides an interface for object-oriented timers.
        *	There are more details in the ixtarex system for this timer.
        */
        public Time Timer
        {
			// Set-only: the assigned Time cannot be fetched back through TimerText, so a caller
			// that needs it must keep its own reference.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
        }

        /// The prefix to show in the front of the timer: for example "Total Time: 05:24"
        /**
        *	Defaults to TIMER. so, without this string setting, the result would read as:
        *	TIMER. 05:24
        */
        public string Prefix
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
        }

        /// Whether the timer is in rewind mode or not.
        /**
        *	IsRewinding allows an alternate style of timer where it goes from zero to a target.
        */
        public bool IsRewinding
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
        }

        /// Whether the timer should stop at 0 or continue to countdown endlessly.
        /**
        *	If stopsAtZero = true, when the timer hits zero the following happens:
        *	1. TimerComplete event fires
        *	2. TimerComplete param gets the assigned _endToken;
        *	3. Text stops refreshing
        */
        public bool StopsAtZero
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_stopsAtZero = value;
			}
        }

        /// The time between two refreshes of the text, in milliseconds.
        public int interval { get; set; }

        /// The layout of the shown time, such as "mm:ss", "hh:mm", "dd:hh" or "d".
        public string format { get; set; }

        /// The number of decimals shown for the smallest unit.
        public int precision { get; set; }

        /// Convenience descendant of standard UI TextBase for directly restyling, etc.
        public TextBase Textfield { get { return tf_timer; } }

        /// The time left, in seconds, that UpdateContent shows.
        public double UsableTime { get; set; }

        /// Whether UpdateContent shows the days, hours, minutes and seconds of the time left.
        public bool ShowDays { get; set; }
        public bool ShowHours { get; set; }
        public bool ShowMinutes { get; set; }
        public bool ShowSeconds { get; set; }

        /// Called with the timer when its time has run out.
        public Action<TimerText> OnFinishCallback { get; set; }

        /// Called with the timer each second it counts.
        public Action<TimerText> SecondsElapsedCallback { get; set; }

        private double _endDate;

        /// <summary>
        /// The timer counts down to that date (seconds since 1970-01-01 UTC): the time left is shown.
        /// </summary>
        public void SetEndDateStr(double endDate)
        {
            _endDate = endDate;
            UsableTime = (new DateTime(1970, 1, 1).AddSeconds(endDate) - DateTime.UtcNow).TotalSeconds;
            UpdateContent();
        }

        /// <summary>
        /// The date the timer counts down to, in seconds since 1970-01-01 UTC (the format is the one the
        /// date is written in when it is read as text).
        /// </summary>
        public void GetEndDate(out double endDate, string format)
        {
            endDate = _endDate;
        }

        public TimerText()
        {
        }

        /// <summary>
        /// Aligns the shown time in its text field.
        /// </summary>
        public void SetTextAlignment(Ixtarex.Engine.UI.Flash.Text.TextFormatAlign align)
        {
            if (Textfield != null)
                Textfield.Align = align;
        }

        /// Update time method
        /**
        *	This method handles the advancement of the timer. Note that the underlying Time type
        *	has time advancement built into its update method. This method, however, is present because
        *	there are checks being made on each TimerText instance to determine things such as whether the
        *	timer should stop when it hits zero (or reaches it's MaxTime for mirrored-mode).
        *	Another reason for this being here is that it is technically possible for the TimerText
        *	component to have more than one Time instance.
        */
        public override void Advance(ref TimeSpan dt)
        {
            if (_isPaused)
                return;
            double before = UsableTime;
            UsableTime -= dt.TotalSeconds;
            if (System.Math.Floor(before) != System.Math.Floor(UsableTime))
                SecondsElapsedCallback?.Invoke(this);
            if (UsableTime <= 0 && _stopsAtZero)
            {
                UsableTime = 0;
                _isPaused = true;
                UpdateContent();
                TimerComplete?.Invoke(this, null);
                OnFinishCallback?.Invoke(this);
                return;
            }
            UpdateContent();
        }

        /// Custom override for setting who needs advancement
        /**
        *	Will always need advancement if another Time wasn't assigned
        *	via the text_time property. So, by default, any TimerText will obtain
        *	the global timer from the scene in basic applications.
        *	If the text_time property is assigned via the atlas stylesheet, then the
        *	text_time will be assigned - which allows for the unique situation of
        *	having more than one active timer at once within a scene.
        */
        protected override void UpdateNeedsAdvance()
        {
            NeedsAdvance = true;
        }

        /// A template method that takes care of refreshing the text referenced by the \ref Textfield property.
        private void RefreshText(string text)
        {
            tf_timer.Text = text;
        }

        /// Shows the time left (UsableTime) with the units its Show flags allow, e.g. "2d 5h 10m".
        public void UpdateContent()
        {
            TimeSpan left = TimeSpan.FromSeconds(System.Math.Max(UsableTime, 0));
            var parts = new System.Collections.Generic.List<string>();
            if (ShowDays && left.Days > 0)
                parts.Add(left.Days + "d");
            if (ShowHours)
                parts.Add(left.Hours + "h");
            if (ShowMinutes)
                parts.Add(left.Minutes + "m");
            if (ShowSeconds)
                parts.Add(left.Seconds + "s");
            RefreshText(string.Join(" ", parts));
        }

        /// A public method to explicitly start the timer.
        /*
        *   This is intended to be used to reset the timer common use case scenarios.
        */
        public void StartTimer()
        {
            _isPaused = false;
        }

        /// A public method to explicitly stop the timer.
        public void StopTimer()
        {
            _isPaused = true;
            UsableTime = 0;
        }

        /// A public method to explicitly pause the timer.
        public void PauseTimer()
        {
            _isPaused = true;
        }

        /// A public method to explicitly resume the timer if it was paused.
        public void ResumeTimer()
        {
            _isPaused = false;
        }

        /// <summary>
        /// Whether the timer's end goes before the screen's other timers' (the screen's time limit).
        /// </summary>
        public bool HasPriority { get; set; }

        /// <summary>
        /// When the timed period began.
        /// </summary>
        public DateTime StartDate { get; set; }

        /// <summary>
        /// When the timed period ends: the timer counts down the time left to it from now.
        /// </summary>
        public DateTime EndDate
        {
            get { return _endDateTime; }
            set
            {
                _endDateTime = value;
                UsableTime = (value - DateTime.UtcNow).TotalSeconds;
                StartTimer();
            }
        }

        private DateTime _endDateTime;

        /// <summary>
        /// Explicit IFastAccess implementation; it can be called only through an interface
        /// reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
	}
	/** @} */ // end of group
}
/// \endcond
