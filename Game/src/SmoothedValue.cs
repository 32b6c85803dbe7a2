/*
 * Eases a float toward a target with a damped spring, keeping velocity between updates; callers
 * set Target, SmoothDuration and optionally Smooth, then call Update each frame.
 */
using Ixtarex.Engine;

namespace Game
{
	internal class SmoothedValue
	{
		public float Smooth
		{
			set
			{
				this.smooth = value;
			}
		}

		public float Target
		{
			set
			{
				this.target = value;
			}
		}

		public void Update(Time dt)
		{
			this.smooth = SmoothedValue.SmoothDamp(this.smooth, this.target, ref this.velocity, this.SmoothDuration.Seconds, dt.Seconds);
		}

		public Time SmoothDuration { set; private get; }
		
		#region Private

		internal static float SmoothDamp(float current, float target, ref float velocity, float smoothTime, float deltaTime)
		{
			// The floor keeps omega finite when the duration is zero.
			smoothTime = System.Math.Max(0.0001f, smoothTime);
			float omega = 2f / smoothTime;
			float x = omega * deltaTime;
			// Polynomial approximation of e^-x for the per-step decay.
			float decay = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float change = current - target;
			float temp = (velocity + omega * change) * deltaTime;
			velocity = (velocity - omega * temp) * decay;
			return target + (change + temp) * decay;
		}

		private float smooth;
		private float target;
		private float velocity;

		#endregion
	}
}
