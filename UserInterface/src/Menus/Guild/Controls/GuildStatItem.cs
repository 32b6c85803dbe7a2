/*
 * Displays one guild stat row with a bullet, a name and an amount. Only the name reaches the
 * screen, with a colon added at the end. Stat and HasBonus are only stored in fields.
 */
#region

using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using UserInterface.Components;
using UserInterface.Utilities;
using MovieClip = Ixtarex.Engine.UI.Flash.Display.MovieClip;
using Rectangle = Ixtarex.Engine.UI.Flash.Geom.Rectangle;
using Shape = Ixtarex.Engine.UI.Flash.Display.Shape;
using Sprite = Ixtarex.Engine.UI.Flash.Display.Sprite;
using TextFieldAutoSize = Ixtarex.Engine.UI.Flash.Text.TextFieldAutoSize;

#endregion

namespace UserInterface.Menus.Guild.Controls
{
    [UI_VarSyncPrimitive]

    class GuildStatItem : Sprite
    {
        #region Public accessors

        public string Stat { set { _stat = value; } }

        public bool HasBonus { set { _hasBonus = value; } }

        public string StatName
        {
            // The colon is added here, so callers pass the bare name; "Speed" is shown as
            // "Speed:".
            set { tf_statName.Text = value + ":"; }
        }

        #endregion

        #region Member variables

        private string _stat = null;
        private bool _hasBonus = false;

        [UI_FieldMapping("mc_bullet")] private BitmapBase mc_bullet = null;
        [UI_FieldMapping("mc_bulletOn")] private BitmapBase mc_bulletOn = null;

        [UI_FieldMapping("tf_statName")] private TextBase tf_statName = null;
        [UI_FieldMapping("tf_statAmount")] private TextBase tf_statAmount = null;

        #endregion

        #region Initialization

        public GuildStatItem()
        {
            // Uses the same minimum loading level as the other guild list rows.
            SetMinimumLoadingLevel(LoadingLevel.AfterRenderingLevel1);
        }

        #endregion

    }
}
