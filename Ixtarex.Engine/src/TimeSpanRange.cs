using Ixtarex.Sequences;
using System;

namespace Ixtarex.Engine
{
    public class TimeSpanRange
    {
        private TimeSpan _Min;
        private TimeSpan _Max;

        public TimeSpanRange() { }

        /// <summary>
        /// Min must not be negative, and Max must be at least Min and at most half of
        /// TimeSpan.MaxValue. Equal bounds give a zero Duration. The parameterless constructor and
        /// the setters skip these checks.
        /// </summary>
        public TimeSpanRange(TimeSpan min, TimeSpan max)
        {
            if (min < TimeSpan.Zero)
                throw new Exception("Range invalid." + min);

            if (max < min)
                throw new Exception("Range invalid." + min + ">" + max);

            if (max > new TimeSpan(TimeSpan.MaxValue.Ticks / 2))
                throw new Exception("Durée invalide" + max + ">" + new TimeSpan(TimeSpan.MaxValue.Ticks / 2));

            // These assignments go through the virtual setters, so a subclass's checks also apply
            // during construction.
            this.Max = max;
            this.Min = min;
        }
        public TimeSpan Duration
        {
            // For example, Min 00:10 and Max 00:25 give 00:15.
            get { return new TimeSpan(this.Max.Ticks - this.Min.Ticks); }
        }
        public virtual TimeSpan Min
        {
            get { return this._Min; }
            set { this._Min = value; }
        }
        public virtual TimeSpan Max
        {
            get { return this._Max; }
            set { this._Max = value; }
        }

        /// <summary>
        /// Ranges compare by their Duration: a longer range is greater.
        /// </summary>
        public int CompareTo(TimeSpanRange other)
        {
            return this.Duration.CompareTo(other.Duration);
        }

        /// <summary>
        /// True when the time span lies between Min and Max, both included.
        /// </summary>
        public bool Contains(TimeSpan timeSpan)
        {
            return timeSpan >= this.Min && timeSpan <= this.Max;
        }
    }
    
    public class DayTimeSpanRange:TimeSpanRange
    {

        public DayTimeSpanRange() { }

        public DayTimeSpanRange(TimeSpan min, TimeSpan max)
            :base(min,max)
        { }

        /// <summary>
        /// Only values with Days == 0 are accepted. 23:59:59 passes and 1.00:00:00 throws. A
        /// negative value under a day, such as -00:30, also passes.
        /// </summary>
        public override TimeSpan Min
        {
            set
            {
                if (value.Days != 0)
                    throw new Exception("Value is Out Of Range :"+value);

                base.Min = value;
            }
        }

        public override TimeSpan Max
        {
            // The same rule as Min. Assignments from the base constructor reach this override too.
            set
            {
                if (value.Days != 0)
                    throw new Exception("Value is Out Of Range :" + value);

                base.Max = value;
            }
        }
    }

}
