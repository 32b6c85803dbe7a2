/*
 * A pop-up container that, on Init, finds the nearest menu holding it and, when PopsWithParent is
 * set, disposes itself once that menu pops. Destroy removes that subscription and drops the menu
 * reference before the base teardown runs. The title is written into a tf_title child only during
 * Init. The show sound plays when SFXShow changes and again on every Show.
 */
using System;
using System.Collections.Generic;
using UserInterface.Extensions;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Aspects;

namespace UserInterface.Components
{
    public class PopUp : ContainerBase, IFastAccess
    {
        #region Fields

        private string _SFXShow;
        private bool _AnimateBlocker;
        private float _BlockerAlpha;
        private bool _ShowBlocker;
        private MenuBase _ParentMenu;
        private string _TitleStrId;
        protected Sprite mc_blocker;

        #endregion

        #region Properties

        public string SFXShow
        {
            set
            {
                // Only a change is stored, and a changed id plays at once, before any Show; Show
                // then plays it again.
                if (value != _SFXShow)
                {
                    _SFXShow = value;

                    VoxManager.PlaySound(_SFXShow);
                }
            }
        }

        public bool AnimateBlocker
        {
            set
            {
                if (value != _AnimateBlocker)
                {
                    _AnimateBlocker = value;
                }
            }
        }

        public float BlockerAlpha
        {
            set
            {
                // An alpha equal to the stored one (0.5 from the constructor) skips the write, so
                // mc_blocker keeps whatever alpha it already had.
                if (value != _BlockerAlpha)
                {
                    _BlockerAlpha = value;
                    mc_blocker.Alpha = _BlockerAlpha;
                }
            }
        }

        public bool ShowBlocker
        {
            set
            {
                if (value != _ShowBlocker)
                {
                    _ShowBlocker = value;
                    mc_blocker.Visible = _ShowBlocker;
                }
            }
        }

        public bool PopsWithParent { get; set; }

        public MenuBase ParentMenu
        {
            get { return _ParentMenu; }
            private set { _ParentMenu = value; }
        }

        /// <summary>
        /// The menu this pop-up is shown in: the nearest menu up its parents.
        /// </summary>
        private Menu menu
        {
            get { return Menu.Holding(this); }
        }

        #endregion

        #region Constructor

        public PopUp()
        {
            _SFXShow = null;
            _AnimateBlocker = false;
            _BlockerAlpha = 0.5f;
            _ShowBlocker = false;

            PopsWithParent = false;
            ParentMenu = null;
        }

        /// <summary>
        /// A pop-up titled by the string id titleStrId, shown in its tf_title when it has one.
        /// </summary>
        public PopUp(string titleStrId) : this()
        {
            _TitleStrId = titleStrId;
        }

        #endregion

        #region Init and dispose methods

        protected override void Init()
        {
            base.Init();

            // Taken after base.Init. The cast leaves ParentMenu null when the nearest menu is not
            // a MenuBase, and then no pop subscription is made.
            ParentMenu = menu as MenuBase;

            if (_TitleStrId != null)
            {
                GetChildByName<TextBase>("tf_title")?.SetText(_TitleStrId, false);
            }

            // PopsWithParent is read only here, so setting it after Init has no effect until the
            // pop-up is initialised again.
            if (PopsWithParent && ParentMenu != null)
            {
                ParentMenu.Pop += ParentMenuPopHandler;
            }
        }

        protected override void Destroy()
        {
            if (ParentMenu != null)
            {
                // Unhooked before ParentMenu is cleared, since the reference is needed to reach
                // the event.
                ParentMenu.Pop -= ParentMenuPopHandler;
                ParentMenu = null;
            }

            base.Destroy();
        }

        #endregion

        #region Public methods

        public override void Show()
        {
            base.Show();
            VoxManager.PlaySound(_SFXShow);
        }

        /// <summary>
        /// Closes the popup (it can be shown again).
        /// </summary>
        public void Close()
        {
            Hide();
        }

        #endregion

        #region EventHandlers

        private void ParentMenuPopHandler(object sender, EventArgs e)
        {
            // The parent's pop disposes the pop-up, where Close only hides it.
            Dispose();
        }

        #endregion

        #region Helpers

        public void CenterContent()
        {
            LimitContentBounds();
            Rectangle bounds = ContentBounds;
            // The height is capped by the smaller of the panel and the pop-up: a 900-tall panel in
            // a 720-tall pop-up is centred as 720 tall.
            bounds.Height = System.Math.Min(ContentPanel.Height, Height);
            PositionContentAtCenter(bounds);
        }

        #endregion

        #region Fast Access

        private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>();

        /// <summary>
        /// Known tokens go straight to the matching setter. Any other token is resolved through
        /// FastAccessBaker once for each token and level pair, cached in the static map, and then
        /// set through FastAccessBridge.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                case 164641787:
				{ // sFXShow
					SFXShow = (string)value;
					break;
				}
                case 1220673040:
				{ // animateBlocker
					AnimateBlocker = (bool)value;
					break;
				}
                case -49598829:
				{ // blockerAlpha
					BlockerAlpha = (float)value;
					break;
				}
                case -1703500178:
				{ // showBlocker
					ShowBlocker = (bool)value;
					break;
				}
                case 279681105:
				{ // popsWithParent
					PopsWithParent = (bool)value;
					break;
				}
                default:
				{
					if (!__FastAccessMap.ContainsKey(new FastTokenKey(token, level)))
						__FastAccessMap.Add(new FastTokenKey(token, level), FastAccessBaker.Instance.GetToken(GetType().FullName, level, token));

					FastAccessBridge.SetFastValue(this, __FastAccessMap[new FastTokenKey(token, level)], value);
					break;
				}
            }
        }

        #endregion
    }
}
