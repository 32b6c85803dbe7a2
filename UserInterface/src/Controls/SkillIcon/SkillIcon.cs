using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using System.Collections.Generic;
using UserInterface.Components;
using UserInterface.Managers;

namespace UserInterface.Controls.SkillIcon
{
    /// <summary>
    /// Skill icon item.
    /// Relative assets :
    ///     - /res/ui/data/library_assets.swf/librarylink_SkillIcon.fla
    /// </summary>
    public class SkillIcon : Sprite, IFastAccess
    {
        #region Private data members
        private float _boundsWidth;

        private float _boundsHeight;

        /// <summary>
        /// True if the skill will be leader
        /// </summary>
        private bool _isLeader;

        private bool _isTinted;

        /// <summary>
        /// Element
        /// </summary>
        private Element _element;

        private string _defaultIcon;

        /// <summary>
        /// Icon path
        /// </summary>
        private string _iconPath;
        #endregion
        #region Display ships component
        //
        // Display objects
        //
        private Sprite mc_leader;
        //
        // Texts
        //
        private TextBase tf_leader;
        #endregion
        //
        // FAST ACCESS MAP
        //
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        #region Properties
        /// <summary>
        /// Specifies if the image should be tinted or not (rarity tint)
        /// </summary>
        public bool IsTinted { set { } }

        /// <summary>
        /// Image element
        /// </summary>
        public Element Element { set { } }

        /// <summary>
        /// Default icon if no icon defined on load 
        /// </summary>
        public string DefaultIcon { set { } }

        /// <summary>
        /// Icon path
        /// </summary>
        public string IconPath { set { } }

        /// <summary>
        /// If true this skill will be displayed as the leader
        /// </summary>
        public bool IsLeader { set { } }

        /// <summary>
        /// The image loader the icon is loaded through; while unset no image is loaded
        /// </summary>
        public DisplayObject ActionObject { get; set; }

        /// <summary>
        /// What the icon stands for: a champion's skill, or its leader skill.
        /// </summary>
        public enum SkillType
        {
            SKILL,
            LEADER_SKILL,
        }

        /// <summary>
        /// How the icon answers touches: a hold shows the skill's tooltip.
        /// </summary>
        [System.Flags]
        public enum SkillFlag
        {
            NONE = 0,
            SKILL_HOLD_TO_TOOLTIPE = 1,
        }

        /// <summary>
        /// The skill shown (a leader skill's text id).
        /// </summary>
        public object Value { get; set; }

        public SkillType Type { get; set; }

        /// <summary>
        /// NONE while the icon shows no skill.
        /// </summary>
        public SkillFlag Flags { get; set; }

        /// <summary>
        /// The flags an icon holding those flags has once set to these: the ones given, whatever it
        /// held (0 clears them).
        /// </summary>
        public static SkillFlag SetFlags(SkillFlag flags, SkillFlag current)
        {
            return flags;
        }
        #endregion
        #region Constructor

        /// <summary>
        /// Create an item featuring a skill icon.
        /// Default size correspond to the intrinsic sprite size if icons were 34x34px
        /// </summary>
        /// <param name="size">Size to set the bounding box - size / 34 = ratio</param>
        public SkillIcon(float size)
            : this(size, size)
        {

        }

        /// <summary>
        /// An icon a movie places, at the intrinsic size of the icons (34x34px).
        /// </summary>
        public SkillIcon()
            : this(34f)
        {
        }

        /// <summary>
        /// Create an item featuring a skill icon, in a bounded rectangle.
        /// </summary>
        /// <param name="boundsWidth">Width to set the bounding box - size / 34 = ratio</param>
        /// <param name="boundsHeight">Height to set the bounding box - size / 34 = ratio</param>
        public SkillIcon( float boundsWidth, float boundsHeight )
        {
            // These bounds are only used when an icon loads, to derive the scale from the image
            // size.
            _boundsWidth = boundsWidth;
            _boundsHeight = boundsHeight;
        }
        #endregion
        #region Public methods
        /// <summary>
        /// The ".png" extension is appended here, so callers pass the path without it. When
        /// ActionObject is null no image is loaded, but the leader marker is still refreshed.
        /// </summary>
        public async void LoadIcon(string iconPath = null)
        {
            // 
            // Load icon
            //            
            if (iconPath == null)
                iconPath = string.IsNullOrEmpty(_iconPath) ? _defaultIcon : _iconPath;

            if (this.ActionObject != null && !string.IsNullOrEmpty(iconPath))
            {
                ImageLoadingResult result;

                // LoadIcon is async void, so callers cannot await it. Scaling and the leader
                // refresh only run once the image has finished loading.
                result = await ((ImageLoader)ActionObject).Load(iconPath + ".png");
                AddChild(result.Sprite);

                // ScaleX and ScaleY are set on this whole sprite, so the loaded image fills the
                // bounds. For example, 68 / 34 gives 2.0. A zero width or height keeps the scale
                // at 1 and avoids dividing by zero.
                ScaleX = result.RawData.Width == 0 ? 1.0f : _boundsWidth / result.RawData.Width;
                ScaleY = result.RawData.Height == 0 ? 1.0f : _boundsHeight / result.RawData.Height;
            }

            RefreshLeaderDisplay();
        }

        /// <summary>
        /// The marker and its label are always shown or hidden together. The localized text is only
        /// set when the icon is the leader.
        /// </summary>
        private void RefreshLeaderDisplay()
        {
            if (_isLeader)
            {
                mc_leader.Visible = true;
                tf_leader.Visible = true;

                tf_leader.Text = LocalizationManager.GetString("StringsID_1704");
            }
            else
            {
                mc_leader.Visible = false;
                tf_leader.Visible = false;
            }
        }

        #endregion
        #region IFastAccess Members

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion
    }
}
