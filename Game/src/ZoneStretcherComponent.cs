/*
 * Stretches the ZoneComponent on the same game object so that its size equals the distance from
 * this object to EndPoint. Zone init and anticipation end both run ZoneInitEvent, which sizes
 * unscripted zones and marks the zone stretchable. After that, OnPostUpdate keeps an unscripted
 * zone's size equal to the distance each frame. When needReorientation is set, it also turns this
 * object toward the end point. OnStop clears Stretchable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;using System.Runtime.CompilerServices;
using Ixtarex.Aspects;namespace Game
{
	[Scriptable]
	[Component("Skills/Zone Stretcher", false)]
	internal class ZoneStretcherComponent : Component, IFastAccess
	{
		public GameObject EndPoint
		{
			set
			{
				this.endPoint = value;
			}
		}
		private GameObject endPoint;

		private ZoneComponent zone;

		private ITargetSelector targetSelector;

		private Action<float> stretchFunction;

		private bool needReorientation;
		
		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>
		{
			{ new FastTokenKey("EndPoint"), 0 },
		};
[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCreate()
		{
			// EndPoint must be assigned before OnCreate, or creation throws ArgumentException.
			if (this.endPoint == null)
			{
				throw new ArgumentException("ZoneStretcherComponent missing endpoint.");
			}
			this.zone = this.GameObject.GetComponent<ZoneComponent>();
			this.stretchFunction = (length) => this.zone.Size = length;
			this.zone.ZoneInitEvent += this.ZoneInitEvent;
			this.zone.AnticipationEndEvent += this.ZoneInitEvent;
		}
[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnPostUpdate()
		{
			if (this.zone.Scripted)
			{
				return;
			}
			Vector3 position = this.endPoint.WorldPosition;
			this.endPoint.WorldPosition = position;
			float distance = Vector3.Distance(this.endPoint.WorldPosition, this.GameObject.WorldPosition);
			this.stretchFunction(distance);
			if (this.needReorientation)
			{
				// The new rotation is built from three axes: the cross product of the end-point
				// direction with this object's world down vector, Vector3.Right, and the direction
				// itself.
				Vector3 from = -(this.GameObject.WorldRotation * Vector3.Up);
				Vector3 endPosition = this.endPoint.WorldPosition;
				Vector3 ownPosition = this.GameObject.WorldPosition;
				Vector3 direction = (endPosition - ownPosition).Normalized;
				Quaternion rotation = Quaternion.RotationAxes(Vector3.Cross(direction, from), Vector3.Right, direction);
				this.GameObject.WorldRotation = rotation;
			}
		}
[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStop()
		{
			this.zone.Stretchable = false;
		}
[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnDestroy()
		{
			this.zone.ZoneInitEvent -= this.ZoneInitEvent;
			this.zone.AnticipationEndEvent -= this.ZoneInitEvent;
		}
[MethodImpl(MethodImplOptions.NoInlining)]
		private void ZoneInitEvent(object sender, EventArgs e)
		{
			if (!this.zone.Scripted)
			{
				this.InitZoneStretcher();
			}
			// Scripted zones are marked stretchable too, but only unscripted ones are resized
			// here.
			this.zone.Stretchable = true;
		}
[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitZoneStretcher()
		{
			// One unit is added to the distance, so an end point 4 units away gives size 5; later
			// OnPostUpdate passes use the plain distance.
			float distance = Vector3.Distance(this.endPoint.WorldPosition, this.GameObject.WorldPosition) + 1f;
			this.stretchFunction(distance);
		}
[MethodImpl(MethodImplOptions.NoInlining)]
		private void StretchZone()
		{
			// This requires a line, circle or cone target selector and an end point apart from
			// this object. The second condition also keeps the direction in OnPostUpdate from
			// being a zero-length vector.
			this.needReorientation = ((this.zone.TargetSelector is LineTargetSelectorComponent || this.zone.TargetSelector is CircleTargetSelectorComponent || this.zone.TargetSelector is ConeTargetSelectorComponent) && !this.endPoint.WorldPosition.Equals(this.GameObject.WorldPosition));
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (token)
			{
			case 0:
				this.EndPoint = (global::Ixtarex.Engine.GameObject)value;
				break;
			default:
				base.SetFastValue(token, level, value);
				break;
			}
		}
	}
}
