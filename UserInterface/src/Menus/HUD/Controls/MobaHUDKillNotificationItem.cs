/*
 * Holds one kill-feed entry on the HUD: the killer's and the victim's character components, with a
 * portrait sprite for each and a label. A caller hands both characters to RefreshData, which
 * stores them and then raises UserStatusUpdate so subscribers can read the new pair. The class
 * also implements IVFXPlayable and IFastAccess alongside its sprite behaviour.
 */
using System.Collections.Generic;

using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;

using Game;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Menus.HUD.Controls
{
    class MobaHUDKillNotificationItem : Sprite, IVFXPlayable, IFastAccess
    {
        /// <summary>
        /// Set only by RefreshData, together with the victim field below, so the two always
        /// describe the same kill.
        /// </summary>
        private CharacterComponent _killerCharacterComponent;
        private CharacterComponent _victimCharacterComponent;

        // VFX related
        private VFXManager m_VfxManager;
        public VFXManager VfxManager
        {
            set
            {
            }
        }

        private MobaHUDKillNotificationPortrait mc_killerPortrait;
        private MobaHUDKillNotificationPortrait mc_victimPortrait;
        private Sprite mc_labelHolder;
        private TextBase tf_label;
        private List<VFX> list_vfxInstances;
        private WorldDisplay mc_vfxHolder;

        /// <summary>
        /// Runs InitSymbols while constructing, so the sprite's symbol fields are set up before any
        /// call to RefreshData.
        /// </summary>
        public MobaHUDKillNotificationItem()
        {
            InitSymbols();
        }

        /// <summary>
        /// Replaces both characters at once. The two player flags are taken alongside them.
        /// </summary>
        public void RefreshData(CharacterComponent killerCharacter,
            CharacterComponent victimCharacter,
            bool killerIsPlayer,
            bool victimIsPlayer)
        {
            _killerCharacterComponent = killerCharacter;
            _victimCharacterComponent = victimCharacter;
            // Raised only after both fields are stored, so a handler never sees a new killer
            // paired with the old victim. The null-conditional call makes this a no-op when
            // nothing is subscribed, and the arguments are always EventArgs.Empty.
            UserStatusUpdate?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Raised when the players the entry shows change.
        /// </summary>
        public event System.EventHandler UserStatusUpdate;

        public void PlayVFX(string filename, float posX = 0.0f, float posY = 0.0f, float scale = 100,
            float rotationX = 0.0f, float rotationY = 0.0f, VFXManager vfxManager = null)
        {
        }

        public void ReleaseVFX()
        {
        }

        public void PlayAnimation()
        {
        }

        private void PlayAnimationStep0(object param)
        {
        }

        private void PlayAnimationStep1(object param)
        {
        }

        private void PlayAnimationStep2(object param)
        {
        }

        private void PlayAnimationStep3(object param)
        {
        }

        private void PlayAnimationStep4(object param)
        {
        }

        private void PlayAnimationStep5(object param)
        {
        }

        #region ASSET_BUNDLES_GENERATED_CODE - D0 NOT EDIT OR MOVE THIS REGION

        /// <summary>
        /// Static, so one map is shared by every kill-notification item rather than held per
        /// instance.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        #endregion
	}
}
