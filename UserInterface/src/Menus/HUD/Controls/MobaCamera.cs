using Game;
using Ixtarex.Engine;

namespace UserInterface.Menus.HUD.Controls
{
    /// <summary>
    /// The MOBA match's camera as the HUD moves it. Its origin is a place of the map, from -1 to 1
    /// either way of the map's centre (x to the right, z down), and its distance the height it looks
    /// from (-1: none set); the level's minimap component takes each new origin and moves the
    /// camera's target there.
    /// </summary>
    public class MobaCamera
    {
        /// <summary>
        /// Share of a vertical move that goes to the camera's tilt rather than to its origin: none,
        /// the map is seen from straight above.
        /// </summary>
        public const float CAMERA_OFFSET_V = 0f;

        private readonly MinimapComponent _minimap;
        private Vector3 _origin = new Vector3(0f, -1f, 0f);
        private bool _originUpdated;

        public MobaCamera(MinimapComponent minimap)
        {
            _minimap = minimap;
        }

        /// <summary>
        /// Where the HUD put the camera last: x and z on the map, y its distance.
        /// </summary>
        public Vector3 GetOrigin()
        {
            return _origin;
        }

        /// <summary>
        /// Puts the origin at that place of the map (a distance below zero keeps the distance).
        /// </summary>
        public void UpdateOriginByMapCoord(float x, float y, float distance)
        {
            _origin = new Vector3(x, distance < 0f ? _origin.Y : distance, y);
            _originUpdated = true;
            // The minimap takes the place as a share of the map from its north-west corner.
            _minimap?.UpdateMinimapCameraMovement(true, new Vector2((x + 1f) * 0.5f, (y + 1f) * 0.5f));
        }

        /// <summary>
        /// Moves the origin by that step of the map.
        /// </summary>
        public void UpdateOriginBy(float dx, float dy, float distance)
        {
            UpdateOriginByMapCoord(_origin.X + dx, _origin.Z + dy, distance);
        }

        /// <summary>
        /// Whether the origin was moved since the last ask and its distance is now that one; keep
        /// leaves the move to be told again.
        /// </summary>
        public bool IsUpdatedOriginTo(float distance, bool keep)
        {
            bool updated = _originUpdated && _origin.Y == distance;
            if (!keep)
                _originUpdated = false;
            return updated;
        }
    }
}
