using System;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Lets work run only every N frames and scales dt so the skipped frames are made up.
	/// </summary>
	internal class UpdateRateRegulatorComponent : Component
	{
		/// <summary>
		/// Frames we will wait until we update again
		/// </summary>
		public int NumberOfFramesBetweenUpdates
		{
			set
			{
				this.numberOfFramesBetweenUpdates = value;
			}
		}

		public override void OnStart()
		{
		}

		public override void OnUpdate()
		{
			this.shouldUpdateThisFrame = false;

			// When set, the callback replaces the configured interval every frame.
			if(this.UpdateNumberOfFramesBetweenUpdates != null)
			{
				this.numberOfFramesBetweenUpdates = this.UpdateNumberOfFramesBetweenUpdates();
			}

			// A zero counter marks the first frame. An interval of 0 or 1 updates every frame, and
			// 3 updates on every third frame.
			if (this.numberOfFramesBeforeNextUpdate == 0 || this.numberOfFramesBeforeNextUpdate >= this.numberOfFramesBetweenUpdates)
			{
				this.numberOfFramesBeforeNextUpdate = 0;
				this.shouldUpdateThisFrame = true;
			}

			this.numberOfFramesBeforeNextUpdate++;
			if (this.ID == 0)
			{
				this.ID = UpdateRateRegulatorComponent.NextID++;
			}
		}

		public void AdjustDt(ref Time dt)
		{
			if (this.shouldUpdateThisFrame)
			{
				// With 3 frames between updates and a 0.016 s frame, dt becomes 0.048 s. An
				// interval of 0, like 1, keeps the frame's dt.
				dt = new Time(dt.Seconds * System.Math.Max(1, this.numberOfFramesBetweenUpdates));
			}
		}

		public Func<int> UpdateNumberOfFramesBetweenUpdates;
		private int numberOfFramesBetweenUpdates;
		private int numberOfFramesBeforeNextUpdate;
		private bool shouldUpdateThisFrame;
		private int ID;
		private static int NextID;
	}
}
