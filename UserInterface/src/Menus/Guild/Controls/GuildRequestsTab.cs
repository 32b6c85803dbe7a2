/*
 * Container for the guild requests page that only exposes its empty-list text field. The owner
 * decides when that text shows and what it says, and Animate does nothing.
 */
#region

using System;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using UserInterface.Components;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Utilities;
using TextFieldAutoSize = Ixtarex.Engine.UI.Flash.Text.TextFieldAutoSize;

#endregion

namespace UserInterface.Menus.Guild.Controls
{
    [UI_VarSyncPrimitive]

    class GuildRequestsTab : Sprite
    {
        #region Accessors

        /// <summary>
        /// Returned directly so the owner can set its text and visibility.
        /// </summary>
        public TextBase RequestListEmptyText { get { return tf_emptyList; } }

        #endregion

        #region Member Variables

        [UI_FieldMapping("tf_emptyList")] 
        private TextBase tf_emptyList = null;
        #endregion

        #region Initialization

        public GuildRequestsTab()
        {

        }
        #endregion

        #region Updating

        internal void Animate()
        {

        }

        #endregion
    }
}
