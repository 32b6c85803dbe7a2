using System.Collections.Generic;
using UserInterface.Extensions;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Components
{
    /// <summary>
    /// Menu shown as a pop-up. Content is centred on the stage, and the blocker is stretched over
    /// the whole stage.
    /// </summary>
    public class PopUpMenu : MenuBase, IFastAccess
    {
        #region Fields

        private bool _UseDefaultAnimation;
        private float _BlockerAlpha;
        private float? _ContentY;
        private string _SFXShow;
        protected Sprite mc_content;
        protected Sprite mc_blocker;
        /// <summary>
        /// The movie clip of the symbol the menu is built from.
        /// </summary>
        protected Sprite mc;

        #endregion

        #region Properties

        public bool UseDefaultAnimation
        {
            set
            {
                if (value != _UseDefaultAnimation)
                {
                    _UseDefaultAnimation = value;
                }
            }
        }

        public float BlockerAlpha
        {
            set
            {
                if (value != _BlockerAlpha)
                {
                    _BlockerAlpha = value;

                    if (mc_blocker != null)
                    {
                        mc_blocker.Alpha = _BlockerAlpha;
                    }
                }
            }
        }

        public float? ContentY
        {
            set
            {
                if (value != _ContentY)
                {
                    _ContentY = value;

                    // A null ContentY leaves the current position; Center then falls back to the
                    // stage middle.
                    if (mc_content != null && _ContentY != null)
                    {
                        mc_content.Y = _ContentY.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Whether the pop-up's context layer (the blocker behind it) comes and goes with it; without
        /// it, it shows none.
        /// </summary>
        public bool AutomaticAddRemoveContextLayer
        {
            set
            {
                if (mc_blocker != null)
                {
                    mc_blocker.Visible = value;
                }
            }
        }

        public string SFXShow
        {
            set
            {
                if (value != _SFXShow)
                {
                    _SFXShow = value;

                    Ixtarex.Engine.VoxManager.PlaySound(_SFXShow);
                }
            }
        }

        #endregion

        #region Constructor

        public PopUpMenu() : base()
        {
            _UseDefaultAnimation = false;
            _BlockerAlpha = 0.5f;
            _ContentY = null;
            _SFXShow = null;
            // Popped, the pop-up stops hearing the back key (its root may already be gone from it).
            Pop += (sender, e) => Managers.RootManager.Instance?.BackKeyPress -= BackKeyPressHandler;
        }

        /// <summary>
        /// A pop-up menu built from a symbol of a movie library: its blank clip is <see cref="mc"/>.
        /// </summary>
        public PopUpMenu(string library, string symbol) : this()
        {
            mc = new Sprite(symbol);
            mc.IsBlankSymbol = true;
            AddChild(mc);
        }

        /// <summary>
        /// A pop-up menu of the root that is itself the symbol of that name (its own clip is
        /// <see cref="mc"/>, blank without its movie), over a blocker of that alpha.
        /// </summary>
        public PopUpMenu(Managers.RootManager root, string symbol, float blockerAlpha) : this()
        {
            Root = root;
            Name = symbol;
            IsBlankSymbol = true;
            mc = this;
            _BlockerAlpha = blockerAlpha;
        }

        #endregion

        #region Init method

        protected override void Init()
        {
            base.Init();

            // Subscribed after base.Init added PreparePush, so on push Center runs after
            // PreparePush and OnPush.
            Push += (sender, e) => Center();
        }

        #endregion

        #region Event handlers

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);

            // Requires mc_content to exist. The negated content position gives the tutorial an
            // offset relative to the content, the same way MENU_ROOT is registered in MenuBase.
            RegisterTutorialTarget("MENU_ROOT", this, -mc_content.X, -mc_content.Y);

            Root.BackKeyPress += BackKeyPressHandler;
            // Each stage resize recentres the content and restretches the blocker.
            Root.Stage.StageResized += (s, args) => Center();

            PushAnimation();
        }

        /// <summary>
        /// The back key the root hears while the pop-up is pushed.
        /// </summary>
        private void BackKeyPressHandler(object sender, System.EventArgs e)
        {
            OnBackKeyPress();
        }

        #endregion

        #region Custom methods

        protected virtual void PushAnimation()
        {
        }

        /// <summary>
        /// Closes the popup: it leaves the popup stack.
        /// </summary>
        public void Close()
        {
            Root.PopUpStack.Pop();
        }

        /// <summary>
        /// Stops (or, given false, lets again) the popup's children take touches.
        /// </summary>
        protected void BlockInput(bool block = true)
        {
            MouseChildren = !block;
        }

        /// <summary>
        /// Closes the popup at once, without waiting for anything it still plays.
        /// </summary>
        public void ForceClose()
        {
            Close();
        }

        /// <summary>
        /// On a 1280x720 stage the content goes to (640, 360), unless ContentY is set, which
        /// replaces only the y. The blocker always covers the stage from its origin.
        /// </summary>
        protected virtual void Center()
        {
            if (mc_content != null)
            {
                float finalX = Root.Stage.StageWidth / 2;
                mc_content.X = finalX;

                float finalY = Root.Stage.StageHeight / 2;
                mc_content.Y = _ContentY.HasValue ? _ContentY.Value : finalY;
            }

            if (mc_blocker != null)
            {
                mc_blocker.X = 0;
                mc_blocker.Y = 0;
                mc_blocker.Width = Root.Stage.StageWidth;
                mc_blocker.Height = Root.Stage.StageHeight;
            }
        }

        #endregion

        #region Fast Access

        private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>();

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                case 1362106395:
				{ // useDefaultAnimation
					UseDefaultAnimation = (bool)value;
					break;
				}
                case -49598829:
				{ // blockerAlpha
					BlockerAlpha = (float)value;
					break;
				}
                case -938635930:
				{ // contentY
					ContentY = (float?)value;
					break;
				}
                case 164641787:
				{ // sFXShow
					SFXShow = (string)value;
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
