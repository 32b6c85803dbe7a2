using System.Linq;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Guesses the object a player's ping points at: of the identified objects of the level
    /// (ObjectIdentifierComponent), the one nearest the pinged point on the ground, within the
    /// threshold; among equally near ones, the one nearest the cone's start.
    /// </summary>
    internal class PingObjectDetector
    {
        public bool GetPingedObject(FactionComponent faction, Vector2 position, Vector3 conePosition, out GameObject pingedObject, float threshold)
        {
            pingedObject = null;
            if (faction == null || faction.World == null)
                return false;
            pingedObject = faction.World.Root.GetComponentsInChildren<ObjectIdentifierComponent>()
                .Select(identifier => identifier.GameObject)
                .Select(obj => new { obj, distance = new Vector2(obj.WorldPosition.X - position.X, obj.WorldPosition.Z - position.Y).Length })
                .Where(candidate => candidate.distance <= threshold)
                .OrderBy(candidate => candidate.distance)
                .ThenBy(candidate => (candidate.obj.WorldPosition - conePosition).LengthSq)
                .Select(candidate => candidate.obj)
                .FirstOrDefault();
            return pingedObject != null;
        }
    }
}
