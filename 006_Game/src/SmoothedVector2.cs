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
			// Smooth is copied to a local because a property cannot be passed by ref.
			Vector2.SmoothDamp(ref smooth, ref this.target, ref this.velocity, this.SmoothDuration.Seconds);
			this.Smooth = smooth;
		}

		public Time SmoothDuration { set; private get; }

		#region Private

		private Vector2 target;
		private Vector2 velocity;

		#endregion
	}
}
