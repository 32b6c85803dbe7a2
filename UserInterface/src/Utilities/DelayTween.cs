using System;
using Ixtarex.Engine.UI.Animation;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Utilities
{
	/// <summary>
	/// A tween that moves nothing: once played, after delay ms it runs for duration ms on the UI's
	/// ticker and calls its update function with its param on each tick. Looping, it starts again
	/// at its end, counting the passes it has played.
	/// </summary>
	public class DelayTween : ITween
	{
		private readonly float delay;
		private readonly float duration;
		private readonly Action<DelayTween, object> onUpdate;
		private readonly object param;
		private float time;
		private int repeat;
		private bool playing;

		public DelayTween(float delay, float duration, Action<DelayTween, object> onUpdate, object param)
		{
			this.delay = delay;
			this.duration = duration;
			this.onUpdate = onUpdate;
			this.param = param;
		}

		public bool IsComplete { get; set; }

		/// <summary>
		/// How many more times the tween runs again from its start once it ends.
		/// </summary>
		public int Repeat { set { repeat = value; } }
		public float Value { get { return duration > 0 ? Position / duration : 1; } }

		/// <summary>
		/// Runs again from its start at each end, until stopped.
		/// </summary>
		public bool IsLoop { get; set; }

		/// <summary>
		/// The passes played to their end.
		/// </summary>
		public int PlayedTimesCount { get; private set; }

		/// <summary>
		/// Milliseconds into the current pass (0 to duration).
		/// </summary>
		public float Position { get; private set; }

		public void Play()
		{
			if (playing)
				return;
			playing = true;
			Ticker.Instance.Tick += TickHandler;
		}

		public void Stop()
		{
			playing = false;
			Ticker.Instance.Tick -= TickHandler;
		}

		private void TickHandler(object sender, EventArgs e)
		{
			time += Ticker.Instance.Dt;
			Update();
		}

		public void Update()
		{
			if (IsComplete)
			{
				Stop();
				return;
			}
			if (time < delay)
				return;
			Position = Math.Min(time - delay, duration);
			if (onUpdate != null)
				onUpdate(this, param);
			if (Position < duration)
				return;
			PlayedTimesCount++;
			if (IsLoop || repeat > 0)
			{
				if (!IsLoop)
					repeat--;
				time = delay;
				return;
			}
			IsComplete = true;
			Stop();
		}
	}
}
