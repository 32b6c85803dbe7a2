using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Moves a point along a curve over a time: each frame the point reached is handed to the
	/// setter, until the end of the curve.
	/// </summary>
	public class TweenerComponent : Component
	{
		private Action<Vector3> setter;
		private Vector3[] points;
		private float duration;
		private float elapsed;

		/// <summary>
		/// Starts a move from <paramref name="start"/> along the Bezier curve that the later points
		/// of <paramref name="path"/> shape (the first point of the path is where it starts), over
		/// <paramref name="duration"/> seconds.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void MoveToHeight(Action<Vector3> setter, List<Vector3> path, float duration, Vector3 start)
		{
			points = new Vector3[System.Math.Max(path.Count, 1)];
			points[0] = start;
			for (int i = 1; i < path.Count; i++)
				points[i] = path[i];
			this.setter = setter;
			this.duration = duration;
			elapsed = 0f;
			setter(start);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnUpdate()
		{
			base.OnUpdate();
			if (setter == null)
				return;

			elapsed += World.DeltaTime;
			float t = duration > 0f ? System.Math.Min(elapsed / duration, 1f) : 1f;
			Action<Vector3> set = setter;
			if (t >= 1f)
				setter = null;
			set(PointAt(t));
		}

		/// <summary>
		/// The curve's point at t (0 to 1), by repeated interpolation between the points.
		/// </summary>
		private Vector3 PointAt(float t)
		{
			Vector3[] work = (Vector3[])points.Clone();
			for (int n = work.Length - 1; n > 0; n--)
				for (int i = 0; i < n; i++)
					work[i] = work[i] + (work[i + 1] - work[i]) * t;
			return work[0];
		}
	}
}
