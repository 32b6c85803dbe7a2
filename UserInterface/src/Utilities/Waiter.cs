using System;
using Ixtarex.Engine.UI.Animation;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Utilities
{
	/// <summary>
	/// Calls a function once a delay (in seconds) has passed on the UI's ticker.
	/// </summary>
	public class Waiter : ITween
	{
		private Delegate _callback;
		private object _param;
		private float _delay;
		private float _time;
		private Ticker _ticker;

		public bool IsComplete { get; set; }

		public int Repeat { set { } }
		public float Value { get { return _delay > 0 ? System.Math.Min(_time / _delay, 1) : 1; } }

		/// <summary>
		/// Starts waiting at once; callback is called with param, or with nothing when it takes no
		/// argument.
		/// </summary>
		public Waiter(float delay, object param, Delegate callback)
		{
			_delay = delay;
			_param = param;
			_callback = callback;
			_ticker = Ticker.Instance;
			_ticker.Tick += TickHandler;
		}

		public static Waiter CallFunctionWithDelay(float delay, Action callback)
		{
			return new Waiter(delay, null, callback);
		}

		public static Waiter CallFunctionWithDelay<T>(float delay, Action<T> callback, T param)
		{
			return new Waiter(delay, param, callback);
		}

		private void TickHandler(object sender, EventArgs e)
		{
			_time += _ticker.Dt / 1000f;
			Update();
		}

		/// <summary>
		/// Calls the function once the delay is over, then stops waiting.
		/// </summary>
		public void Update()
		{
			if (IsComplete || _time < _delay)
				return;

			IsComplete = true;
			_ticker.Tick -= TickHandler;

			if (_callback.Method.GetParameters().Length == 0)
				_callback.DynamicInvoke();
			else
				_callback.DynamicInvoke(_param);
		}
	}
}
