using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;

namespace Game
{
    /// <summary>
    /// Used to manage the Minimap during gameplay
    /// </summary>
    public partial class MinimapComponent : Component, IFastAccess
    {
        #region Private
        /// <summary>
        /// The name of the default faction
        /// </summary>
        private string defaultFactionName = "";

        /// <summary>
        /// the default faction
        /// </summary>
        private FactionComponent defaultFaction;

        /// <summary>
        /// every how many frames to update the icons
        /// </summary>
        private int updateRate = 0;

        /// <summary>
        /// the main character manager
        /// </summary>
        private MainCharacterManagerComponent mainCharacterManager;

        /// <summary>
        /// the camera follow target override of the main character
        /// </summary>
        private MOBACameraFollowTargetOverrideComponent mobaCameraFollowOverride;

        /// <summary>
        /// how many frames have passed since last updated
        /// </summary>
        private int updateCounter = 0;

        /// <summary>
        /// A set, so adding an icon twice keeps one entry, and removing an absent icon does
        /// nothing.
        /// </summary>
        private HashSet<IMinimapIcon> additionalIcons = new HashSet<IMinimapIcon>();

        public delegate void UpdateMinimapDelegate(List<MinimapObject> objects, Rect cameraRect);

        /// <summary>
        /// Told the minimap's objects at each update (the HUD's minimap handler).
        /// </summary>
        public UpdateMinimapDelegate UpdateMinimap;
        
        private GridComponent grid;

        private CharacterComponent characterFollowed;

        /// <summary>
        /// Reference to the main top down camera
        /// </summary>
        private TopDownCameraComponent mainTopDownCamera;
        #endregion

        #region Public
        /// <summary>
        /// the name of the default faction
        /// </summary>
        public string DefaultFactionName
        {
            // Write-only. It is read in OnPostStart to look up the faction, so it must be set
            // before then.
            set 
            { 
                defaultFactionName = value; 
            }
        }

        /// <summary>
        /// how many frames to wait before updating all the minimap icons
        /// </summary>
        public int UpdateRate
        {
            set 
            { 
                updateRate = value; 
            }
        }

        #endregion

        #region Overrides
        /// <summary>
        /// Called after Start method was called
        /// </summary>
        public override void OnPostStart()
        {
            // The match grid is used to map minimap ratios to world positions.
            grid = World.Root.GetComponent<GridComponent>(true);

            // search for the default faction using the name provided in inspector
            defaultFaction = Factions.Instance.Faction(defaultFactionName);

            if(defaultFaction == null)
            {
                Log.Error("No default faction specified!");
            }

            mainCharacterManager = World.Root.GetComponent<MainCharacterManagerComponent>(true);
            if(mainCharacterManager != null)
            {
                // Unsubscribing first keeps a single subscription if OnPostStart runs again.
                mainCharacterManager.CharacterChangedEvent -= MainCharacterManager_CharacterChangedEvent;
                mainCharacterManager.CharacterChangedEvent += MainCharacterManager_CharacterChangedEvent;
            }
        }
        /// <summary>
        /// Called after OnUpdate
        /// If enough frame passed, will update the icons
        /// </summary>
        public override void OnPostUpdate()
        {
            // @NOTE-CAM: this is run after LateUpdate of all possible cameras, including CharacterFollow
            var mainCharacter = mainCharacterManager != null ? mainCharacterManager.CharacterFollowed : null;

            // The camera is looked up only when the main character changes, not every frame.
            if (characterFollowed != mainCharacter)
            {
                characterFollowed = mainCharacter;

                if (characterFollowed != null)
                {
                    TopDownCameraComponent playerCamera = World.Root.GetComponentsInChildren<TopDownCameraComponent>().FirstOrDefault(c => c.FollowTarget == characterFollowed.GameObject);
                    if (playerCamera != null)
                    {
                        mainTopDownCamera = playerCamera;
                    }
                }
            }

            // changes to the minimap icons in each frame could be expensive
            // so we keep a counter of how many frames passed and update the minimap only when updateRate frames passed
            if(updateCounter < updateRate)
            {
                updateCounter ++;
                return;
            }

            // With updateRate 3, frames 1 to 3 return early and frame 4 resets the counter, so one
            // in updateRate + 1 frames gets past here. With 0, every frame does.
            updateCounter = 0;

            if (grid == null || !grid.CornerNW.HasValue)
                return;
            // Every enabled character of the factions and every additional icon, at its ratio on
            // the match grid, and the part of the map the main camera sees.
            var objects = new List<MinimapObject>();
            foreach (FactionComponent faction in Factions.Instance.All)
                foreach (CharacterComponent character in faction.CharactersInTheFaction)
                    if (character.Enabled)
                        objects.Add(new MinimapObject(character, GridRatio(character.GameObject.WorldPosition), Heading(character.GameObject)));
            foreach (IMinimapIcon icon in additionalIcons)
                objects.Add(new MinimapObject(icon, GridRatio(icon.GameObject.WorldPosition), Heading(icon.GameObject)));
            UpdateMinimap?.Invoke(objects, CameraRect());
        }

        /// <summary>
        /// A world position's ratio on the match grid: (0, 0) at CornerNW, (1, 1) at its far corner
        /// (the inverse of UpdateMinimapCameraMovement's placement).
        /// </summary>
        Vector2 GridRatio(Vector3 position)
        {
            Vector3 offset = position - grid.CornerNW.Value;
            return new Vector2(offset.X / grid.RightVector.X, offset.Z / grid.DownVector.Z);
        }

        static Angle Heading(GameObject gameObject)
        {
            Angle yaw, pitch;
            gameObject.WorldRotation.ToYawPitch(out yaw, out pitch);
            return yaw;
        }

        /// <summary>
        /// The grid ratios spanned by the ground (height 0) seen at the main camera's view corners.
        /// </summary>
        Rect CameraRect()
        {
            if (mainTopDownCamera == null)
                return new Rect();
            CameraComponent camera = mainTopDownCamera.Camera;
            float tan = (float)System.Math.Tan(camera.FOV.Raw / 2), aspect = camera.AspectRatio > 0 ? camera.AspectRatio : 1f;
            Vector3 eye = camera.GameObject.WorldPosition;
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = new Vector2(float.MinValue, float.MinValue);
            foreach (var corner in new[] { new Vector2(-1, -1), new Vector2(-1, 1), new Vector2(1, -1), new Vector2(1, 1) })
            {
                Vector3 ray = camera.GameObject.WorldRotation * new Vector3(corner.X * tan * aspect, corner.Y * tan, 1f);
                Vector2 ratio = GridRatio(eye + ray * (-eye.Y / ray.Y));
                min = new Vector2(System.Math.Min(min.X, ratio.X), System.Math.Min(min.Y, ratio.Y));
                max = new Vector2(System.Math.Max(max.X, ratio.X), System.Math.Max(max.Y, ratio.Y));
            }
            return new Rect(min.X, min.Y, max.X - min.X, max.Y - min.Y);
        }
        /// <summary>
        /// Called when this component is stopped or removed
        /// </summary>
        public override void OnStop()
        {
            // Dropping the subscription stops character changes from refilling the override after
            // stop.
            mobaCameraFollowOverride = null;

            if (mainCharacterManager != null)
            {
                mainCharacterManager.CharacterChangedEvent -= MainCharacterManager_CharacterChangedEvent;
                mainCharacterManager = null;
            }
        }

        #endregion

        /// <summary>
        /// Refreshes the cached override whenever the main character changes.
        /// </summary>
        private void MainCharacterManager_CharacterChangedEvent(object sender, MainCharacterChangedEventArgs e)
        {
            mobaCameraFollowOverride = e.CharacterFollowed.GameObject.GetComponentInChildren<MOBACameraFollowTargetOverrideComponent>(false);
        }

        /// <summary>
        /// Releasing the press clears the override, so the camera returns to its normal target.
        /// While pressed, ratio (0,0) is CornerNW and ratio (1,0) is CornerNW + RightVector.
        /// </summary>
        public void UpdateMinimapCameraMovement(bool pressed, Vector2 ratio)
        {
            // Fallback lookup for when no character-changed event has arrived yet.
            if(mobaCameraFollowOverride == null && mainCharacterManager.CharacterFollowed != null)
            {
                mobaCameraFollowOverride = mainCharacterManager.CharacterFollowed.GameObject.GetComponentInChildren<MOBACameraFollowTargetOverrideComponent>(false);
            }

            if(mobaCameraFollowOverride == null)
            {
                return;
            }

            if(pressed == false)
            {
                mobaCameraFollowOverride.MinimapPositionOverride = null;
            }
            else
            {
                // move the hidden MOBACameraFollowTarget icon based on the position on minimap
                MOBACameraFollowTargetOverrideComponent mobaCameraFollowTarget = mobaCameraFollowOverride;

                if (mobaCameraFollowTarget != null)
                {
                    // Ratio (0.5, 0.5) places the target at CornerNW + half of RightVector + half
                    // of DownVector.
                    mobaCameraFollowTarget.GameObject.WorldPosition = grid.CornerNW.Value + grid.RightVector * ratio.X + grid.DownVector * ratio.Y;
                    mobaCameraFollowOverride.MinimapPositionOverride = mobaCameraFollowTarget.GameObject.WorldPosition;
                }
            }
        }

        #region Extra Icons

        public void AddAdditionalIcon(IMinimapIcon newIcon)
        {
            additionalIcons.Add(newIcon);
        }

        public void RemoveAdditionalIcon(IMinimapIcon iconToRemove)
        {
            additionalIcons.Remove(iconToRemove);
        }

        #endregion

        /// <summary>
        /// No fast-access tokens are defined, so every token throws.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                default:
                    throw new FastAccessException(token);
            }
        }
        private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>()
        {
        };
    }
}
