using Ixtarex.Engine;
using System;
using Math = System.Math;

namespace Game.ForcedMovements
{
	/// <summary>
	/// Abstract class for game object movements.
	/// Several derivative movements can exist such as <see cref="Game.ForcedMovements.Follow"/> or
	/// <see cref="Game.ForcedMovements.LaunchUpward"/>.
	/// </summary>
	abstract class Movement
	{
		/// <summary>
		/// The character component.
		/// </summary>
		CharacterComponent character;

		/// <summary>
		/// The character's skill movement requester.
		/// </summary>
		SkillMovementComponent movementRequester;

		/// <summary>
		/// The navigation mesh component.
		/// </summary>
		protected NavMeshComponent navMesh;
		/// <summary>
		/// The tags that allow or not a project character to pass through the ground.
		/// </summary>
		protected AreaPermissionComponent areaPermission;

		/// <summary>
		/// True if the movement is over.
		/// </summary>
		bool over = false;

		/// <summary>
		/// Gets the character.
		/// </summary>
		/// <value>The character.</value>
		public CharacterComponent Character
		{
			get
			{
				return character;
			}
			private set
			{
				character = value;
				// The nav mesh and area permission are cached only for a non-null character; with
				// null they keep their previous values.
				if (character != null)
				{
					navMesh = character.NavMesh;
					areaPermission = character.AreaPermission;
				}
			}
		}

		/// <summary>
		/// Gets the character's skill movement requester.
		/// </summary>
		/// <value>The movement requester.</value>
		public SkillMovementComponent MovementRequester
		{
			get
			{
				return movementRequester;
			}
			private set
			{
				movementRequester = value;
			}
		}

		/// <summary>
		/// The character's object.
		/// </summary>
		protected GameObject GameObject
		{
			get { return character != null ? character.GameObject : null; }
		}

		/// <summary>
		/// The character's forced movement component, which runs this movement.
		/// </summary>
		protected CharacterForcedMovementComponent Controller
		{
			get { return character != null ? character.CharacterForcedMovement : null; }
		}

		/// <summary>
		/// Called each frame while the movement runs; false once it is over, which ends it.
		/// </summary>
		public virtual bool OnUpdate()
		{
			return !over;
		}

		/// <summary>
		/// If true, try to interrupt the movement.
		/// </summary>
		/// <returns><c>true</c>, if to interrupt was tryed, <c>false</c> otherwise.</returns>
		public abstract bool TryToInterrupt();

		/// <summary>
		/// Called when the movement is complete. Is called when the movement is going to stop.
		/// </summary>
		public abstract void Finish();

		/// <summary>
		/// Actions to do when the movement is finished.
		/// </summary>
		public abstract void Cleanup();

		/// <summary>
		/// Gets a value indicating whether this instance has done everything it was suppose to do.
		/// </summary>
		/// <value><c>true</c> if a instance is over; otherwise, <c>false</c>.</value>
		public bool Over
		{
			get
			{
				return over;
			}
			private set
			{
				over = value;
			}
		}

		/// <summary>
		/// Construct the base of every Movement class.
		/// </summary>
		/// <param name="character">Character component.</param>
		/// <param name="movementRequester">Skill requesting the movement.</param>
		public Movement(CharacterComponent character, SkillMovementComponent movementRequester)
		{
			// The property setter is used rather than the field so the nav mesh and area
			// permission are cached before any derived constructor body runs.
			Character = character;
			MovementRequester = movementRequester;
		}

		/// <summary>
		/// Should stun animation be sent upon movement end
		/// </summary>
		bool useStunAnimation;

		/// <summary>
		/// Sets whether we should send the stun animation upon movement end
		/// </summary>
		/// <value><c>true</c> to send stun animation upon end, <c>false</c> otherwise.</value>
		public bool UseStunAnimation
		{
			set
			{
				useStunAnimation = value;
			}
		}
	}

	/// <summary>
	/// Follow.
	/// </summary>
	partial class Follow : Movement
	{
		GameObject follower;
		Vector3 offset;

		public GameObject Follower
		{
			get
			{
				return follower;
			}
		}

		GameObject followed;

		public GameObject Followed
		{
			get
			{
				return followed;
			}
			set
			{
				followed = value;
			}
		}

		public Vector3 Offset
		{
			set
			{
				offset = value;
			}
		}

		public bool? InterruptedByObstacle
		{
			set
			{
				interruptedByObstacle = value;
			}
		}

		/// <summary>
		/// Three states: null when never set, otherwise an explicit true or false.
		/// </summary>
		bool? interruptedByObstacle = null;
		/// <summary>
		/// The distance traveled.
		/// </summary>
		float distanceTraveled = 0.0f;
		int numberOfDistanceTraveledEventSent = 0;

		/// <summary>
		/// The zone and the projectile followed (their ids), as the follow request gave them.
		/// </summary>
		public int FollowedZoneId { get; private set; }
		public int FollowedProjectileId { get; private set; }

		public Follow(SkillMovementComponent movementRequester, CharacterComponent character, GameObject followed, int followedZoneId, int followedProjectileId, Vector3 offset)
			: base(character, movementRequester)
		{
			this.follower = character != null ? character.GameObject : null;
			this.followed = followed;
			FollowedZoneId = followedZoneId;
			FollowedProjectileId = followedProjectileId;
			this.offset = offset;
		}

		/// <summary>
		/// A follow stops following when interrupted.
		/// </summary>
		public override bool TryToInterrupt()
		{
			followed = null;
			return true;
		}

		/// <summary>
		/// The follower is kept at the followed object's position plus the offset each update (on the
		/// nav mesh, under it); it stops at a wall of the nav mesh (the follow is then interrupted by
		/// the obstacle). Every FollowTravelDistance of the requester travelled is reported. Over once
		/// nothing is followed.
		/// </summary>
		public override bool OnUpdate()
		{
			if (followed == null || followed.Destroyed || follower == null || follower.Destroyed)
				return false;

			Vector3 from = follower.WorldPosition;
			Vector3 to = followed.WorldPosition + offset;
			if (navMesh != null)
				to = NavMeshComponent.ProjectPointOnNavMesh(navMesh, to);
			Vector3 hit;
			if (navMesh != null && NavMeshComponent.Raycast(from, to, out hit, navMesh))
			{
				follower.WorldPosition = hit;
				if (interruptedByObstacle == null && MovementRequester != null)
					MovementRequester.BroadcastFollowInterrupted(followed, FollowedZoneId, FollowedProjectileId, follower);
				return false;
			}
			follower.WorldPosition = to;

			distanceTraveled += (to - from).Length;
			float travelDistance = MovementRequester != null ? MovementRequester.FollowTravelDistance : 0f;
			if (travelDistance > 0f && distanceTraveled >= travelDistance * (numberOfDistanceTraveledEventSent + 1))
			{
				numberOfDistanceTraveledEventSent++;
				MovementRequester.OnFollowTravelDistance(followed, follower, distanceTraveled);
			}
			return base.OnUpdate();
		}

		/// <summary>
		/// Tells the requester the follow is about to finish, then that it finished.
		/// </summary>
		public override void Finish()
		{
			if (MovementRequester == null)
				return;
			MovementRequester.LateralMovementAboutToFinish(follower, interruptedByObstacle == true, false);
			MovementRequester.MovementFollowFinished(followed, FollowedZoneId, FollowedProjectileId, follower);
		}

		public override void Cleanup()
		{
		}
	}

	/// <summary>
	/// Knock up movement.
	/// </summary>
	partial class KnockUpMovement : LateralMovement
	{
		Vector3 origin;
		CubicBezier bezierCurve;
		float horizontalDistanceFromStart;

		public CubicBezier BezierCurve
		{
			set
			{
				bezierCurve = value;
			}
		}

		/// <summary>
		/// Origin of the knockup movement
		/// </summary>
		/// <value>The origin.</value>
		public Vector3 Origin
		{
			get
			{
				return origin;
			}
			set
			{
				origin = value;
			}
		}

		public float HorizontalDistanceFromStart
		{
			set
			{
				horizontalDistanceFromStart = value;
			}
		}

		/// <summary>
		/// The jump the character is knocked up along: its forward distance over the jump's time.
		/// </summary>
		public class JumpDefinition
		{
			public Curve ForwardDistanceCurve { get; set; }
		}

		/// <summary>
		/// The jump followed, and the time into it at which the movement is sampled.
		/// </summary>
		public JumpDefinition Jump { get; set; }
		public Time SampleDuration { get; set; }

		public KnockUpMovement(SkillMovementComponent movementRequester, CharacterComponent character, Vector3 startPosition, Vector3 endPosition, bool isRequestedPosition, float speed)
			: base(movementRequester, character, startPosition, endPosition, isRequestedPosition, speed)
		{
		}

		/// <summary>
		/// The character lands at the height of the new target position.
		/// </summary>
		void UpdateYPosition(Vector3 newPosition)
		{
			Vector3 target = TargetPosition;
			target.Y = newPosition.Y;
			TargetPosition = target;
		}

		/// <summary>
		/// Sets the character state (in case of knockup, the character position should be updated from dummy actor in UpdateMovement call)
		/// </summary>
		public override void SetCharacterState()
		{ }

		/// <summary>
		/// Updates the movement.
		/// </summary>
		/// <param name="dt">Delta time since last frame.</param>
		/// <param name="remainingMovement">Remaining movement.</param>
		protected override void UpdateMovement(Time dt, Vector3 remainingMovement)
		{
		}

		/// <summary>
		/// Finish this instance.
		/// </summary>
		public override void Finish()
		{
		}

		/// <summary>
		/// Cleanup this instance.
		/// </summary>
		public override void Cleanup()
		{
		}

		/// <summary>
		/// Updates the target position.
		/// </summary>
		/// <param name="newPosition">New target position.</param>
		/// <param name="isRequestedPosition">True if the position is a requested position. Otherwise this a notification position.</param>
		public override void UpdateTargetPosition(Vector3 newPosition, bool isRequestedPosition)
		{
			// The vertical position is handled first, separately from the z offset built below.
			UpdateYPosition(newPosition);

			Vector3 direction = TargetPosition - Origin;
			// SqrMagnitude followed by Sqrt gives the plain length; origin (0,0,0) and target
			// (3,0,4) give 25, then 5.
			float distance = direction.LengthSq;
			distance = (float)Math.Sqrt(distance);

			// Forward distance along the jump curve at the current sample time.
			var z = Jump.ForwardDistanceCurve[SampleDuration.Seconds];
			// Share of the path already covered before this movement started: 2 of 5 units gives
			// 0.4. When the target equals Origin, distance is 0 and the float division yields
			// infinity or NaN.
			float startRatio = horizontalDistanceFromStart / distance;

			// With a negative minimum, that minimum is added together with the start distance;
			// otherwise only the start distance is added. A curve value of 1.5 and a start
			// distance of 2 give 3.5.
			if (Jump.ForwardDistanceCurve.HasNegativeMinium)
				z += Jump.ForwardDistanceCurve.NegativeMinium + horizontalDistanceFromStart;
			else
				z += horizontalDistanceFromStart;

			// Only z is set, so this offset moves the position along z and leaves x and y
			// unchanged.
			Vector3 zero = Vector3.Zero;
			zero.Z = z;

			Follow followMovement = Controller.GetMovement<Follow>();

			// A requested position made while a target is followed is rebuilt from the bezier
			// curve, and the incoming newPosition is discarded.
			if (isRequestedPosition && followMovement != null && followMovement.Followed != null)
			{
				// Segment of the curve still ahead, from startRatio to its end at 1.
				Vector3 segmentStart = bezierCurve.Evaluate(startRatio);
				Vector3 segmentEnd = bezierCurve.Evaluate(1.0f);

				Vector3 directionToFollowed = followMovement.Followed.WorldPosition - GameObject.WorldPosition;
				Vector3 segment = segmentEnd - segmentStart;

				// The remaining segment is turned from the object's current facing toward the
				// followed object.
				Quaternion deltaQuat = GameObject.WorldRotation.RotationTo(directionToFollowed);
				Vector3 newDirection = deltaQuat * segment;

				// Normalizing and rescaling keeps the turned vector exactly as long as the
				// untouched curve segment.
				newDirection = Vector3.Normalize(newDirection);
				newDirection = newDirection * segment.Length;

				newPosition = GameObject.WorldPosition + newDirection + zero;
			}
			else if (followMovement != null)
			{
				newPosition += zero;
				// Without a followed target, or for a notification, the follow offset is cleared
				// to zero.
				followMovement.Offset = new Vector3();
			}
			else
			{
				newPosition += zero;
			}

			// Requested and notified positions are kept apart, so a notification never replaces a
			// request.
			if (isRequestedPosition)
				RequestedPosition = newPosition;
			else
				PositionNotification = newPosition;
		}

		/// <summary>
		/// The last position requested for the knock-up and the last one notified.
		/// </summary>
		public Vector3 RequestedPosition { get; private set; }
		public Vector3 PositionNotification { get; private set; }
	}

	/// <summary>
	/// Lateral Movement.
	/// </summary>
	partial class LateralMovement : Movement
	{
		Vector3 startPosition;
		Vector3 targetPosition;
		bool requestedPosition;
		Time timer;
		Time? overtime;

		/// <summary>
		/// Is this movement started with animation
		/// </summary>
		bool animationStarted = false;
		float speed;
		bool movementOver;
		bool interrupted;

		/// <summary>
		/// Sets starting position of the movement
		/// </summary>
		/// <value>The start position.</value>
		public Vector3 StartPosition
		{
			get
			{
				return startPosition;
			}
			set
			{
				startPosition = value;
			}
		}

		/// <summary>
		/// Sets target position of the movement
		/// </summary>
		/// <value>The target position.</value>
		public Vector3 TargetPosition
		{
			get
			{
				return targetPosition;
			}
			set
			{
				targetPosition = value;
			}
		}

		/// <summary>
		/// Should try to apply movement from target position (overriding the dummy actors)
		/// </summary>
		/// <value><c>true</c> if this requested position; otherwise, <c>false</c>.</value>
		public bool IsRequestedPosition
		{
			set
			{
				requestedPosition = value;
			}
		}

		/// <summary>
		/// Sets speed of the movement
		/// </summary>
		/// <value>The speed.</value>
		public float Speed
		{
			set
			{
				speed = value;
			}
		}

		/// <summary>
		/// Sets timer since the start of movement, to limit movement by setup duration
		/// </summary>
		/// <value>The timer.</value>
		public Time Timer
		{
			set
			{
				timer = value;
			}
		}

		/// <summary>
		/// Sets movement direction before any notification updated the target position
		/// </summary>
		/// <value>The direction from start.</value>
		public Vector3 DirectionFromStart
		{
			set
			{
			}
		}

		/// <summary>
		/// Sets if movement was interrupted and declared over, then another one was started, having overall duration
		/// greater than what was intended
		/// </summary>
		/// <value>The overtime (if not null).</value>
		public Time? Overtime
		{
			set
			{
				overtime = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this movement is started from animation notification
		/// </summary>
		/// <value><c>true</c> if animation starts this movement; otherwise, <c>false</c>.</value>
		public bool AnimationStarted
		{
			set
			{
				animationStarted = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is movement over.
		/// </summary>
		/// <value><c>true</c> if this instance is movement over; otherwise, <c>false</c>.</value>
		public bool MovementOver
		{
			set
			{
				movementOver = value;
			}
		}

		/// <summary>
		/// Lateral movements put the character in the steerable state by default; KnockUpMovement
		/// overrides this with an empty body.
		/// </summary>
		public virtual void SetCharacterState()
		{
			Character.SetState<Game.Character.PushedState>();
		}

		public LateralMovement(SkillMovementComponent movementRequester, CharacterComponent character, Vector3 startPosition, Vector3 endPosition, bool isRequestedPosition, float speed)
			: base(character, movementRequester)
		{
			StartPosition = startPosition;
			TargetPosition = endPosition;
			IsRequestedPosition = isRequestedPosition;
			Speed = speed;
		}

		/// <summary>
		/// A lateral movement is marked interrupted.
		/// </summary>
		public override bool TryToInterrupt()
		{
			interrupted = true;
			return true;
		}

		/// <summary>
		/// Moves the character each update until it arrives at the target position (or meets a
		/// wall, or is interrupted).
		/// </summary>
		public override bool OnUpdate()
		{
			if (!movementOver && !interrupted && Character != null)
				UpdateMovement(GameObject.World.DeltaTime, targetPosition - Character.Position);
			return !movementOver && !interrupted && base.OnUpdate();
		}

		/// <summary>
		/// Advances the character toward the target position by the speed over dt; it arrives when
		/// the step covers the remaining movement. Over the nav mesh, a wall on the way stops it
		/// where it meets it.
		/// </summary>
		protected virtual void UpdateMovement(Time dt, Vector3 remainingMovement)
		{
			float step = speed * dt.Seconds;
			float remaining = remainingMovement.Length;
			Vector3 from = Character.Position;
			Vector3 to = targetPosition;
			if (step < remaining)
				to = from + remainingMovement.Normalized * step;
			else
				movementOver = true;

			Vector3 hit;
			if (navMesh != null && NavMeshComponent.Raycast(from, to, out hit, navMesh))
			{
				to = hit;
				movementOver = true;
			}
			Character.Position = to;
		}

		/// <summary>
		/// Tells the requester the movement is about to finish, then that it finished (interrupted
		/// when it ends before it arrived).
		/// </summary>
		public override void Finish()
		{
			if (MovementRequester == null)
				return;
			bool wasInterrupted = interrupted || !movementOver;
			MovementRequester.LateralMovementAboutToFinish(GameObject, wasInterrupted, requestedPosition);
			MovementRequester.MovementFinished(GameObject, requestedPosition, wasInterrupted);
		}

		public override void Cleanup()
		{
		}

		/// <summary>
		/// The movement goes on toward the new target position.
		/// </summary>
		public virtual void UpdateTargetPosition(Vector3 newPosition, bool isRequestedPosition)
		{
			TargetPosition = newPosition;
			IsRequestedPosition = isRequestedPosition;
		}

		void OnTimerCallback(object state)
		{
		}
	}

	/// <summary>
	/// Launch upward.
	/// </summary>
	partial class LaunchUpward : Movement
	{
		Time duration;
		Time timer;
		Vector3 startPosition;
		Curve curve;
		float maxHeight;

		/// <summary>
		/// The duration.
		/// </summary>
		public Time Duration
		{
			set
			{
				duration = value;
				// Time is a value, so counting the timer down leaves the duration itself intact.
				timer = duration;
			}
		}

		/// <summary>
		/// The start position.
		/// </summary>
		public Vector3 StartPosition
		{
			set
			{
				startPosition = value;
			}
		}

		/// <summary>
		/// The curve.
		/// </summary>
		public Curve Curve
		{
			set
			{
				curve = value;
			}
		}

		/// <summary>
		/// The max height.
		/// </summary>
		public float MaxHeight
		{
			set
			{
				maxHeight = value;
			}
		}

		/// <summary>
		/// The time.
		/// </summary>
		public Time Timer
		{
			get
			{
				return timer;
			}
			private set
			{
				timer = value;
			}
		}

		public LaunchUpward(SkillMovementComponent movementRequester, CharacterComponent character, Time duration, float maxHeight, Vector3 startPosition)
			: base(character, movementRequester)
		{
			Duration = duration;
			MaxHeight = maxHeight;
			StartPosition = startPosition;
		}

		/// <summary>
		/// Counts the timer down and raises the character above its start: the curve (over the
		/// share of the duration gone, 0 to 1) times the max height; without a curve, an arc that
		/// tops at the max height halfway. Over once the timer has run out.
		/// </summary>
		public override bool OnUpdate()
		{
			if (Character == null)
				return false;
			timer = new Time(timer.Seconds - GameObject.World.DeltaTime.Seconds);
			float ratio = duration.Seconds > 0f ? 1f - Math.Max(timer.Seconds, 0f) / duration.Seconds : 1f;
			float height = curve != null ? curve[ratio] * maxHeight : 4f * maxHeight * ratio * (1f - ratio);

			Vector3 pos = Character.Position;
			pos.Y = startPosition.Y + height;
			Character.Position = pos;
			return timer.Seconds > 0f && base.OnUpdate();
		}

		/// <summary>
		/// An interrupted launch has no time left.
		/// </summary>
		public override bool TryToInterrupt()
		{
			Timer = Time.Zero;
			return true;
		}

		/// <summary>
		/// Finishes the operation and cleanup.
		/// </summary>
		public override void Finish()
		{
			// State is reset before the height correction and before falling speed is cleared.
			Character.ResetState();

			// Only a downward launch (negative max height) that ended below its start is lifted
			// back; start Y 2 and end Y 1.4 give 2, with x and z kept.
			if (maxHeight < 0 && Character.Position.Y < startPosition.Y)
			{
				Vector3 pos = Character.Position;
				pos.Y = startPosition.Y;
				Character.Position = pos;
			}

			// Cleared so no vertical speed carries over once the launch is done.
			Character.FallingSpeed = 0;

			if (MovementRequester != null)
				MovementRequester.MovementFinished(GameObject, false, Timer.Seconds > 0f);
		}

		/// <summary>
		/// Cleanup this instance.
		/// </summary>
		public override void Cleanup()
		{
		}
	}

	/// <summary>
	/// Steerable lateral movement.
	/// </summary>
	class SteerableLateralMovement : LateralMovement
	{
		/// <summary>
		/// True if was hitting wall.
		/// </summary>
		bool wasHittingWall;

		public SteerableLateralMovement(SkillMovementComponent movementRequester, CharacterComponent character, Vector3 startPosition, Vector3 endPosition, bool isRequestedPosition, float speed)
			: base(movementRequester, character, startPosition, endPosition, isRequestedPosition, speed)
		{
		}

		public override void UpdateTargetPosition(Vector3 newPosition, bool isRequestedPosition)
		{
			if (isRequestedPosition)
			{
				// Direction of the change from the old target; used to nudge the retry past a
				// wall.
				var positionOffset = newPosition - TargetPosition;
				Vector3 hit;
				bool hardLockTarget = NavMeshComponent.Raycast(TargetPosition, newPosition, out hit, navMesh);

				// After a wall hit on the previous update, a second hit retries with the target
				// pushed 0.25 units further along that direction.
				if (wasHittingWall && hardLockTarget)
				{
					hardLockTarget = NavMeshComponent.Raycast(TargetPosition, newPosition + positionOffset.Normalized * 0.25f, out hit, navMesh);
				}
				wasHittingWall = hardLockTarget;
			}

			base.UpdateTargetPosition(newPosition, isRequestedPosition);
		}
	}
}
