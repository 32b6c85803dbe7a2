using System;
using System.Collections.Generic;

using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.VFX;

using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Media;

using Game;
using UserInterface.Components;
using UserInterface.Utilities;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Menus.HUD.Controls
{
    /// <summary>
    /// Minimap container, with separate holders for champions, minions, creeps, buildings, pings,
    /// camera bounds and VFX.
    /// </summary>
    internal class MobaHUDMinimap : ContainerBase, IFastAccess
    {
        private VFXManager _vfxManager;
        private List<VFX> list_vfxInstances;
        /// <summary>
        /// Keyed by object, so keys that are equal by Equals and GetHashCode find the same marker,
        /// and a repeated key never yields a second entry.
        /// </summary>
        private Dictionary<object, MobaHUDMinimapObject> list_minimapObjs;
        private float _mapWidth;
        private float _mapHeight;
        private float _rotationOffset;
        private Sprite mc_hitZone;
        private Sprite mc_championHolder;
        private Sprite mc_minionHolder;
        private Sprite mc_creepHolder;
        private Sprite mc_buildingHolder;
        private Sprite mc_pingHolder;
        private Sprite mc_bounds;
        private BitmapBase mc_miniMapBg;
        private WorldDisplay mc_vfxHolder;

        /// <summary>
        /// Map width, height and rotation offset can only be set, not read, from outside.
        /// </summary>
        public float MapWidth
        {
            set
            {
            }
        }

        public float MapHeight
        {
            set
            {
            }
        }

        internal float RotationOffset
        {
            set
            {
            }
        }

        /// <summary>
        /// Private and write-only, so only this class can assign the hit zone.
        /// </summary>
        private Sprite HitZone
        {
            set
            {
            }
        }

        public MobaHUDMinimap()
        {
            this.InitSymbols();
        }

        protected override void Init()
        {
        }

        /// <summary>
        /// The camera distance the minimap's expanded view asks for: twice the match camera's 150.
        /// </summary>
        public const int EXPANDED_DISTANCE = 300;

        private UserInterface.Bridges.Bridge _bridge;
        private TooltipComponent _tooltipView;
        private Rect _cameraRect;
        private Vector3 _cameraOrigin;
        private float _objectRatio;

        /// <summary>
        /// Sets the minimap up with the bridge its match data comes from and the view its markers'
        /// tooltips show in.
        /// </summary>
        internal void Init(UserInterface.Bridges.Bridge bridge, TooltipComponent tooltipView)
        {
            _bridge = bridge;
            _tooltipView = tooltipView;
            Init();
        }

        /// <summary>
        /// The camera a touch of the minimap moves.
        /// </summary>
        public MobaCamera MastCamera { get; set; }

        /// <summary>
        /// The object the minimap marks as the closest target (a character or its display).
        /// </summary>
        public object TargetClosest { get; set; }

        /// <summary>
        /// Whether the camera's last move came from the latest camera (not from a drag of the HUD).
        /// </summary>
        public bool ChangeFromLatestCamera { get; set; }

        /// <summary>
        /// The part of the stage a touch of the minimap is kept to: its hit zone's bounds, null while
        /// the hit zone is on no stage.
        /// </summary>
        public Ixtarex.Engine.UI.Flash.Geom.Rectangle GetRestrainedRec()
        {
            return mc_hitZone != null && mc_hitZone.Stage != null ? mc_hitZone.GetBounds(mc_hitZone.Stage) : null;
        }

        /// <summary>
        /// The share of the map's size the minimap's markers are drawn at.
        /// </summary>
        internal void SetupObjectRatio()
        {
            _objectRatio = _mapWidth > 0f ? Width / _mapWidth : 0f;
        }

        /// <summary>
        /// Shows the map's objects and the camera's bounds, the camera at that origin.
        /// </summary>
        internal void Update(List<MinimapComponent.MinimapObject> characters, Rect cameraRect, Vector3 camOrigin)
        {
            _cameraRect = cameraRect;
            _cameraOrigin = camOrigin;
            RefreshData(characters);
            DrawCameraBounds(cameraRect);
        }

        /// <summary>
        /// Draws the camera's bounds again (the stage's size changed).
        /// </summary>
        public void RefreshCameraRangeLoop()
        {
            DrawCameraBounds(_cameraRect);
        }

        /// <summary>
        /// The champions' markers load their portraits again.
        /// </summary>
        public void UpdatePortrait()
        {
            foreach (DisplayObject child in mc_championHolder.GetChildren())
            {
                (child as MobaHUDMinimapChampion)?.LoadPortrait();
            }
        }

        /// <summary>
        /// Takes the whole list of minimap objects in one call.
        /// </summary>
        internal void RefreshData(List<MinimapComponent.MinimapObject> characters)
        {
        }

        public void ShowPing(MOBAPingType pingType, Vector2 pingPosition)
        {
        }

        private void PlayPingVFX(Vector2 position)
        {
        }

        public void ReleaseVFX()
        {
        }

        public void UpdateAnchorBound()
        {
        }

        public void PlayMarkerAnimation(Vector2 position, string iconPath)
        {
        }

        /// <summary>
        /// The color is an unsigned 32-bit value, so it cannot be negative.
        /// </summary>
        public void PlayRingAnimation(int index, Vector2 position, UInt32 color)
        {
        }

        public void DrawCameraBounds(Rect cameraRect)
        {
        }

        /// <summary>
        /// Tween end callbacks receive the finished tween and an object payload.
        /// </summary>
        private void m_BounceTween_OnTweenEnd(ITween tween, object param)
        {
        }

        private void m_popInTween_OnTweenEnd(ITween tween, object param)
        {
        }

        #region ASSET_BUNDLES_GENERATED_CODE - D0 NOT EDIT OR MOVE THIS REGION

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        #endregion
    }
}
