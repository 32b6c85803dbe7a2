/*
 * A guild search-result row that receives its Clan through fast access and keeps it in clanData.
 * The IsSelected setter discards its value, and RefreshDisplay has an empty body.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.OnlinePlatform;
using UserInterface.Components;
using UserInterface.Controls.FreemiumBar.Controls;

namespace UserInterface.Menus.Guild.Controls {
	[Aspect]
	internal class SearchGuildItem : Sprite, IFastAccess {
		private Clan clanData;

		public Rectangle BoundsRect { get; private set; }

        #region FAST ACCESS
        public Clan Data {
            set { clanData = value; }
        }

        public bool IsSelected {
            set { }
        }

        #endregion FAST ACCESS


        private TextBase tf_alias;
		private TextBase tf_guildName;
		private TextBase tf_guildLevel;
		private BattleRating mc_guildBattleRating;
		private TextBase tf_memberNumber;
		private Sprite mc_minReqierement;
		private BattleRating mc_minBattleRating;
		private TextBase tf_minBr;
		private TextBase tf_minLvl;

		public SearchGuildItem() : base()
		{
			_uiType = (int)UIActions.Ignore;
		}

		public void RefreshDisplay()
		{
		}

        #region FAST ACCESS

        /// <summary>
        /// Sets Data or IsSelected from the token. The casts throw InvalidCastException on a
        /// mismatched value, and unknown tokens go to MemberAccessError.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value) {
        	switch (token) {
        		case 1905626050:
        			Data = (Clan)value;
        			break;
        		case 350581032:
        			IsSelected = (bool)value;
        			break;
        		default:
        			this.MemberAccessError(token);
        			break;
        	}
        }

        private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        #endregion FAST ACCESS
	}
}
