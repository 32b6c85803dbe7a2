/*
 * Holds one player's state of one achievement: a lifecycle value (Disabled, Active, Completed,
 * Claimed), a progress counter and a required amount that starts at 1. Progress written through
 * progression, SetProgress or AddProgression moves an Active achievement to Completed once
 * progress reaches required. MarkAsClaim then moves Completed to Claimed. Activate and SetState
 * assign the state directly, without those checks. The state-changing methods pass the new value
 * to NotifyStateChange, while the state property's setter assigns it without that call.
 */
using System;
using System.Runtime.CompilerServices;

namespace Game
{
    public class AchievementState
    {
        public enum State
        {
            Disabled = 0,
            Active,
            Completed,
            Claimed,
        }

        public static readonly DateTime Default = new DateTime(0);

        State _state = State.Disabled;

        uint progress = 0;
        /// <summary>
        /// Starting at 1 means a fresh active state completes on its first progress write of at
        /// least 1; a required of 0 would complete on any write, even of 0.
        /// </summary>
        uint required = 1;


        [MethodImpl(MethodImplOptions.NoInlining)]
        public AchievementState()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AchievementState(AchievementState.State s)
        {
            _state = s;
        }

        public State state {
            [MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return _state;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                _state = value;
            }
        }

        /// <summary>
        /// Writing this is the only path from Active to Completed. A write while Disabled,
        /// Completed or Claimed only stores the number. Example: with required 3 and progress 2,
        /// writing 3 makes the state Completed. The state is assigned before NotifyStateChange
        /// runs, so the call receives the new value.
        /// </summary>
        public uint progression {
            [MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return progress;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                progress = value;
                // An active achievement is completed once its progress reaches the required amount.
                if (_state == State.Active && progress >= required)
                    NotifyStateChange(_state = State.Completed);
            }
        }

        public uint RequiredAmount {
            [MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return required;
            }
            // Changing the requirement does not re-check completion; only the next progress write
            // does.
            [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                required = value;
            }
        }

        public bool Completed {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _state == State.Completed;
            }
        }

        public bool Claimed {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _state == State.Claimed;
            }
        }

        /// <summary>
        /// Completed also counts as active, so an achievement that is finished but not yet claimed
        /// still reports true; Disabled and Claimed report false.
        /// </summary>
        public bool Active {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _state == State.Active || _state == State.Completed;
            }
        }

        /// <summary>
        /// Sets Active unconditionally, even from Completed or Claimed, and keeps the current
        /// progress, so the next progress write can complete it at once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Activate()
        {
            NotifyStateChange(_state = State.Active);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetProgress(uint value)
        {
            progression = value;
        }

        /// <summary>
        /// Adds to the stored progress and goes through the progression setter so the completion
        /// check runs. Unless the build enables overflow checking, a sum past uint.MaxValue wraps
        /// to a small value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddProgression(uint value)
        {
            progression = progress + value;
        }

        /// <summary>
        /// Copies another state's required amount, progress and lifecycle value as they are, with
        /// no completion check, so a copied Active state already at or above required stays Active
        /// until its next progress write. A null argument throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetState(AchievementState s)
        {
            required = s.required;
            progress = s.progress;
            NotifyStateChange(_state = s._state);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MarkAsClaim()
        {
            // Only a completed achievement can be claimed.
            if (_state == State.Completed)
                NotifyStateChange(_state = State.Claimed);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void NotifyStateChange(State newState)
        {
        }
    }
}
