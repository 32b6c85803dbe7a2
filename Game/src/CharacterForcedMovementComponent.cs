/*
 * Runs at most one forced movement on a character at a time: a lateral push, an upward launch or
 * following another object. Each start call finishes the running movement before creating the new
 * one, and OnUpdate ticks the movement until its own OnUpdate returns false. Stop and retarget
 * calls act only when the running movement has the expected type and was started by the same
 * SkillMovementComponent. The component is enabled only while a movement exists. The recycling
 * interface clears the movement on Cleanup and finds the owning character again on
 * FinishInitialize.
 */
using Ixtarex.Engine;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Game
{
    [Component("Character/Forced Movement", false)]
    internal class CharacterForcedMovementComponent : Component, IRecyclableCharacterComponent
    {
        /// <summary>
        /// Set in FinishInitialize from this object or one of its parents. Until then, movements
        /// are created with null.
        /// </summary>
        private CharacterComponent character = null;

        /// <summary>
        /// True from the character's recycling (Cleanup) until it is used again (FinishInitialize).
        /// </summary>
        private bool IsInRecycleBin { get; set; }
        
        
        private ForcedMovements.Movement _currentMovement = null;

        /// <summary>
        /// Any change of movement, including a change to or from null, re-evaluates Enabled;
        /// assigning the same instance again does nothing.
        /// </summary>
        public ForcedMovements.Movement CurrentMovement
        {
            get { return this._currentMovement; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                ForcedMovements.Movement oldMovement = this._currentMovement;
                this._currentMovement = value;

                bool hasMovementChanged = oldMovement != this._currentMovement;

                if (hasMovementChanged)
                {
                    this.UpdateEnabled();
                }
            }
        }

        /// <summary>
        /// The running movement when it is of type T, else null.
        /// </summary>
        public T GetMovement<T>() where T : ForcedMovements.Movement
        {
            return this._currentMovement as T;
        }

        #region Ixtarex.Engine.Component
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            base.OnCreate();
            // While recycled, the component is not re-enabled by creation or start;
            // FinishInitialize does that instead.
            if (!this.IsInRecycleBin)
            {
                this.UpdateEnabled();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            base.OnStart();
            if (!this.IsInRecycleBin)
            {
                UpdateEnabled();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnUpdate()
        {
            base.OnUpdate();
            if (this._currentMovement == null)
                return;
            // A movement signals its end by returning false, and it is then finished and cleared
            // in the same update.
            if (!this._currentMovement.OnUpdate())
            {
                this.FinishCurrentMovement();
            }
        }
        #endregion

        #region Remote methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
        public void FinishCurrentMovement()
        {
            // Finish runs before the field is cleared, so the movement ends while it is still
            // current. Clearing it through the property then disables the component. With no
            // movement, nothing happens.
            if (this._currentMovement != null)
            {
                this._currentMovement.Finish();
                this.CurrentMovement = null;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
        public void StartLateralMovement(SkillMovementComponent movementRequester, Vector3 startPosition, Vector3 endPosition, bool isRequestedPosition, float speed)
        {
            // Finishing first means the previous movement always gets its Finish call before it is
            // replaced.
            this.FinishCurrentMovement();
            this.CurrentMovement = new ForcedMovements.LateralMovement(
                movementRequester, 
                this.character, 
                startPosition, 
                endPosition, 
                isRequestedPosition, 
                speed
                );
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
        public void InterruptLateralMovement(SkillMovementComponent movementRequester, bool force = false)
        {
            // Only a lateral movement is interrupted, and only by the requester that started it
            // unless force is set. Any other running movement is left alone.
            bool mustInterrupt = (null != this._currentMovement) && (this._currentMovement is ForcedMovements.LateralMovement) 
                && (force || this._currentMovement.MovementRequester == movementRequester);

            if (mustInterrupt)
            {
                this.FinishCurrentMovement();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
        public void UpdateLateralMovementEndPosition(SkillMovementComponent movementRequester, Vector3 newPosition, bool isRequestedPosition)
        {
            // Retargets only a lateral movement started by this requester. In every other case,
            // including when nothing is moving, the call is ignored.
            if (this._currentMovement != null && this._currentMovement is ForcedMovements.LateralMovement && _currentMovement.MovementRequester == movementRequester)
            {
                ((ForcedMovements.LateralMovement)this._currentMovement).UpdateTargetPosition(newPosition, isRequestedPosition);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
        public void LaunchUpward(SkillMovementComponent movementRequester, Time duration, float maxHeight, Vector3 startPosition)
        {
            FinishCurrentMovement();
            this.CurrentMovement = new ForcedMovements.LaunchUpward(movementRequester, character, duration, maxHeight, startPosition);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
        public void BroadcastStartFollow(SkillMovementComponent movementRequester, GameObject followed, int followedZoneId, int followedProjectileId, Vector3 offset)
        {
            this.FinishCurrentMovement();
            this.CurrentMovement = new ForcedMovements.Follow(movementRequester, this.character, followed, followedZoneId, followedProjectileId, offset);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
        public void BroadcastStopFollow(SkillMovementComponent movementRequester, GameObject followed, int followedZoneId, int followedProjectileId)
        {
            // Every identifier must match the running follow, so a stop for a different followed
            // object, zone or projectile leaves the current follow running.
            if (this._currentMovement != null
                && this._currentMovement is ForcedMovements.Follow
                && _currentMovement.MovementRequester == movementRequester
                && ((ForcedMovements.Follow)this._currentMovement).Followed == followed && ((ForcedMovements.Follow)this._currentMovement).FollowedZoneId == followedZoneId
                && ((ForcedMovements.Follow)this._currentMovement).FollowedProjectileId == followedProjectileId)
            {
                this.FinishCurrentMovement();
            }

        }
        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateEnabled()
        {
            this.Enabled = _currentMovement != null;
        }

        #region Implements IRecyclableCharacterComponent
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IRecyclableCharacterComponent.FinishInitialize()
        {
            // Takes the first CharacterComponent found along ParentsAndSelf, or null if there is
            // none. This runs on each reuse, so a recycled component binds to the character it now
            // sits under.
            this.character = this.GameObject.ParentsAndSelf.Select(o => o.GetComponent<CharacterComponent>()).FirstOrDefault(c => c != null);
            this.IsInRecycleBin = false;
            this.UpdateEnabled();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IRecyclableCharacterComponent.Cleanup()
        {
            // Marked as recycled so OnCreate and OnStart will not re-enable it. Finishing the
            // movement then clears it and disables the component.
            this.IsInRecycleBin = true;
            this.FinishCurrentMovement();
        }
        #endregion
    }
}
