/*
 * Two-dimensional SmoothedValue: each Update damps X and Y separately with SmoothDamp, each axis
 * keeping its own velocity component, and exposes the result as Smooth.
 */
using Ixtarex.Engine;

namespace Game
{
	internal class SmoothedVector2
	{
		public Vector2 Smooth { get; private set; }

		public Vector2 Target
		{
			set
			{
				this.target = value;
			}
		}

		public void Update(Time dt)
		{
			var smooth = this.Smooth;
			// Both axes share one duration and one dt.
			smooth = new Vector2(SmoothedValue.SmoothDamp(smooth.X, this.target.X, ref this.velocity.X, this.SmoothDuration.Seconds, dt.Seconds), SmoothedValue.SmoothDamp(smooth.Y, this.target.Y, ref this.velocity.Y, this.SmoothDuration.Seconds, dt.Seconds));
			this.Smooth = smooth;
		}

		public Time SmoothDuration { set; private get; }

		#region Private

		private Vector2 target;
		private Vector2 velocity;

		#endregion
	}
}
