/*
 * A ButtonBase tile holding one ChampionVO, with many write-only settings. Only ChampionVO,
 * IsLocked and IsSelected keep values, each in a private field that its getter returns unchanged.
 * SelectedNum is an auto-property, and BoundsRect can be read by anyone but set only within the
 * class line. Init and Destroy override the button's hooks, while the touch handlers and most
 * refresh steps are virtual so subclasses can change them; the selected-icon and loading steps are
 * private. SetFastValue is implemented explicitly for IFastAccess.
 */
using System;
using System.Runtime;
using Ixtarex.Aspects;
using Ixtarex.Util;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Components;
using UserInterface.Controls.StarComponent;
using UserInterface.Bridges.PlayerProfile.VO;
using Ixtarex.Engine;

namespace UserInterface.Controls.ChampionPortraitItem
{
    public class ChampionPortraitItem : ButtonBase, IFastAccess
    {
        public ChampionVO ChampionVO
        {
            get
            {
                return _championVO;
            }
            set
            {
                _championVO = value;
            }
        }

        /// <summary>
        /// The champion the tile shows.
        /// </summary>
        private ChampionVO _championVO;
        /// <summary>
        /// Write-only, like most settings here: with no getter, the value cannot be read back
        /// through the property.
        /// </summary>
        public int UniqueID
        {
            set
            {
            }
        }
        public bool IsHoldDisabled
        {
            set
            {
            }
        }
        public bool IsEmpty
        {
            set
            {
            }
        }
        /// <summary>
        /// Readable, unlike most flags here: it returns the last value assigned to _isLocked, and
        /// false before any assignment.
        /// </summary>
        public bool IsLocked
        {
            get
            {
                return _isLocked;
            }
            set
            {
                _isLocked = value;
            }
        }
        private bool _isLocked;
        public bool IsLending
        {
            set
            {
            }
        }
        public bool IsGrayedOut
        {
            set
            {
            }
        }
        public bool UseMobaStat
        {
            set
            {
            }
        }
        /// <summary>
        /// Returns the last value assigned, and false by default; setting it does not touch
        /// SelectedNum, which is assigned separately.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
            }
        }
        private bool _isSelected;
        /// <summary>
        /// The tile's place in a selection (1 for the first), shown on its badge: 0 for a team's
        /// leader, -1 when it is not selected.
        /// </summary>
        public int SelectedNum { get; set; }
        public bool IsMainSelected
        {
            set
            {
            }
        }
        public bool IsSelectedIconInverted
        {
            set
            {
            }
        }
        public string Portrait
        {
            set
            {
            }
        }
        /// <summary>
        /// global:: resolves Game from the root namespace, so a Game name nested inside
        /// UserInterface cannot capture it.
        /// </summary>
        public global::Game.Element Element
        {
            set
            {
            }
        }
        public int Star
        {
            set
            {
            }
        }
        public int EmptyStar
        {
            set
            {
            }
        }
        public int Level
        {
            set
            {
            }
        }
        public int MaxLevel
        {
            set
            {
            }
        }
        public float HolderScale
        {
            set
            {
            }
        }
        public bool MobaIconVisible
        {
            set
            {
            }
        }
        public bool ArenaDefenseIconVisible
        {
            set
            {
            }
        }
        public bool GuildwarDefenseIconVisible
        {
            set
            {
            }
        }
        public bool ShowArenaDefenseIcon
        {
            set
            {
            }
        }
        public bool ShowGuildwarDefenseIcon
        {
            set
            {
            }
        }
        public bool SocialRepVisible
        {
            set
            {
            }
        }
        public bool ShowLeaderSkillIcon
        {
            set
            {
            }
        }
        public bool ShowDebugName
        {
            set
            {
            }
        }
        public bool UseBitmapBase
        {
            set
            {
            }
        }
        public bool UseTapEvent
        {
            set
            {
            }
        }
        /// <summary>
        /// Only this class and its subclasses can assign it; anyone can read it, as the other list
        /// items' BoundsRect.
        /// </summary>
        public Rectangle BoundsRect
        {
            // Auto-implemented, so it holds whatever was last assigned from inside the class or a
            // subclass, and the type's default before that.
            get;
            protected set;
        }
        public BitmapBase StarComponentGradientAsset
        {
            set
            {
            }
        }
        public LinearStarComponent StarAsset
        {
            set
            {
            }
        }
        public Sprite ElementAsset
        {
            set
            {
            }
        }
        public Sprite PortraitAsset
        {
            set
            {
            }
        }
        public BitmapBase MobaIconAsset
        {
            set
            {
            }
        }
        public BitmapBase ArenaDefenseIconAsset
        {
            set
            {
            }
        }
        public Type ChampionPreviewType
        {
            set
            {
            }
        }
        /// <summary>
        /// The overlays drawn over the portrait, as the timeline's slots (a holder that shows the
        /// bare portrait hides them).
        /// </summary>
        public BitmapBase mc_overlay;
        public BitmapBase mc_highestPortraitOverlay;
        public ChampionPortraitItem()
        {
        }
        /// <summary>
        /// Overrides the button's setup hook; the base setup runs only where base.Init() is called,
        /// as ListBase.Init does.
        /// </summary>
        protected override void Init()
        {
        }
        /// <summary>
        /// Overrides the button's teardown hook; as with Init, the base teardown runs only through
        /// base.Destroy().
        /// </summary>
        protected override void Destroy()
        {
        }
        /// <summary>
        /// Has the (sender, TouchEventArgs) shape of a touch event handler and is virtual, so a
        /// subclass can override the hold response.
        /// </summary>
        protected virtual void TouchHoldHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        protected virtual void TouchTapHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        /// <summary>
        /// Protected and virtual, as are RefreshLevelDisplay and RefreshData, so subclasses can
        /// replace each refresh step.
        /// </summary>
        protected virtual void RefreshEmptyDisplay()
        {
        }
        protected virtual void RefreshLevelDisplay()
        {
        }
        public void LoadPortrait()
        {
        }
        /// <summary>
        /// The offset is optional and 0 when omitted; the method is virtual, so subclasses can
        /// change how the content moves.
        /// </summary>
        public virtual void OffsetContent(float offset = 0)
        {
        }
        protected virtual void RefreshData()
        {
        }
        /// <summary>
        /// Private, unlike the other refresh steps, so subclasses can neither call nor override it;
        /// the same holds for DisplayLoading.
        /// </summary>
        private void RefreshSelectedIconDisplay()
        {
        }
        private void DisplayLoading(bool visible)
        {
        }
        /// <summary>
        /// Explicit implementation: callers reach SetFastValue only through an IFastAccess
        /// reference, not through a ChampionPortraitItem.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
