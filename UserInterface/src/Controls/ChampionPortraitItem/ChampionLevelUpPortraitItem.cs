/*
 * Extends the champion portrait with a level-up effect. A VFXManager is passed in through a
 * write-only property and kept in a protected field, which the effect play and release methods and
 * any subclass can reach.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.Util;
using UserInterface.Components;
namespace UserInterface.Controls.ChampionPortraitItem
{
    public class ChampionLevelUpPortraitItem : ChampionPortraitItem, IFastAccess
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChampionLevelUpPortraitItem() {}

        /// <summary>
        /// The manager the item's effects are played through.
        /// </summary>
        protected VFXManager vfxManager;

        /// <summary>
        /// This property is write-only. The manager set here can be read back only through the
        /// protected vfxManager field.
        /// </summary>
        public VFXManager VfxManager
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                vfxManager = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlayLevelUpVFX()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReleaseVFX()
        {

        }

        #region IFastAccess

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            
        }

        #endregion
    }
}
