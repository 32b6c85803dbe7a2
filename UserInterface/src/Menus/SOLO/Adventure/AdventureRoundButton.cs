/*
 * A round button for the adventure screen that builds on SocialHubRoundButton and forwards its
 * background to it. It adds a locked-state text identifier that callers set through a write-only
 * property. Because it overrides RefreshText and SetDisabledState, any base code that calls those
 * virtual methods runs these versions instead.
 */
using Ixtarex.Aspects;
using UserInterface.Menus.Main.Controls;
using M = System.Runtime.CompilerServices.MethodImplAttribute;
using O = System.Runtime.CompilerServices.MethodImplOptions;

namespace UserInterface.Menus.SOLO.Adventure
{
    internal class AdventureRoundButton : SocialHubRoundButton, IFastAccess
    {
        #region --- MEMBERS ---

        /// <summary>
        /// Written only through LockedStrID; no getter is declared.
        /// </summary>
        private string lockedStrID;

        #endregion

        #region --- PROPERTIES ---

        public string LockedStrID { [M(O.NoInlining)] set { lockedStrID = value; } }

        #endregion

        #region --- CONSTRUCTORS ---

        /// <summary>
        /// Takes the background, as SocialHubRoundButton does.
        /// </summary>
        [M(O.NoInlining)]
        public AdventureRoundButton(string background)
            : base(background)
        {
        }

        #endregion

        #region --- METHODS (PUBLIC) ---

        [M(O.NoInlining)]
        public override void RefreshText()
        {
        }

        #endregion

        #region --- METHODS (PROTECTED) ---

        [M(O.NoInlining)]
        protected override void SetDisabledState()
        {
        }

        #endregion

        [M(O.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
