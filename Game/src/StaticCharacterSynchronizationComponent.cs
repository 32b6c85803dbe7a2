/*
 * Engine component, listed under Multiplayer/Static Character Synchronization, that implements
 * ISynchronizable and IFastAccess. Its one synchronized member, RemoteState, takes a
 * StaticCharacterRemoteState marked for manual dirty tracking. The engine hooks OnCreate,
 * OnConstantUpdate and OnUpdate are overridden, and each instance keeps its own references to
 * character, grid and multiplayer components.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Templates;
using System.Runtime.CompilerServices;

namespace Game
{
    [Component("Multiplayer/Static Character Synchronization", false)]
    public class StaticCharacterSynchronizationComponent : Component, ISynchronizable, IFastAccess
    {
        private bool isOwner = false;
        /// <summary>
        /// Write-only from outside; the flag starts false.
        /// </summary>
        public bool IsOwner { [MethodImpl(MethodImplOptions.NoInlining)] set { isOwner = value; } }
        private CharacterComponent character;
        private GameSynchronizationComponent multiSync;
        private MultiplayerComponent multiplayer;
        GridComponent grid;

        private StaticCharacterRemoteState currentRemoteState;
        private int lastSampleFrameId;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnConstantUpdate()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnUpdate()
        {
        }

        /// <summary>
        /// Kept out of templates and, through Browsable(false), out of property browsers. The
        /// setter keeps nothing, and there is no getter.
        /// </summary>
        [Sync(false, false, -1, SyncAttribute.DirtyAttributeMode.MANUAL)]
        [TemplateIgnore(true), System.ComponentModel.Browsable(false)]
        public StaticCharacterRemoteState RemoteState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        #region IFastAccess optimization
        /// <summary>
        /// Static, so one empty map is shared by every instance.
        /// </summary>
        static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>
        {
        };

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion IFastAccess optimization

        /// <summary>
        /// Public parameterless constructor; it sets nothing beyond the field initializers above.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StaticCharacterSynchronizationComponent()
        {

        }
    }
}
