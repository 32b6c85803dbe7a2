using System;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// What a skill effect's zones share: the id the next zone takes (the same on every side,
    /// since a broadcast placement hands its id on first) and the spawning of a zone template.
    /// </summary>
    internal class SkillEffectSharedData
    {
        /// <summary>
        /// The id the next zone takes.
        /// </summary>
        public int NextZoneId { get; set; }

        /// <summary>
        /// Takes the next zone id.
        /// </summary>
        public int AllocateNewZoneId()
        {
            return NextZoneId++;
        }

        /// <summary>
        /// Spawns the zone template at the position (plus offset; on the nav mesh's floor when
        /// asked), facing frontDir, as zone zoneId placed by owner's manager; null when the template
        /// names no data file.
        /// </summary>
        public GameObject SpawnZoneAtPosition(GameObject owner, string template, Vector3 position, bool spawnAtFloorHeight,
            GameObject.Space space, Vector3 offset, Vector3 frontDir, Action<ZoneComponent> onZoneSpawned, int zoneId)
        {
            GameObject zoneObject = SpawnTemplate(owner, template);
            if (zoneObject == null)
                return null;

            Vector3 zonePosition = position + offset;
            if (spawnAtFloorHeight)
            {
                NavMeshComponent navMesh = owner.World.Root.GetComponent<NavMeshComponent>(true);
                if (navMesh != null)
                    zonePosition = NavMeshComponent.ProjectPointOnNavMesh(navMesh, zonePosition);
            }
            zoneObject.WorldPosition = zonePosition;
            zoneObject.WorldRotation = Quaternion.LookAt(frontDir);

            ZoneComponent zone = zoneObject.GetComponent<ZoneComponent>(true);
            if (zone != null)
            {
                zone.ZoneNetworkId = zoneId;
                onZoneSpawned?.Invoke(zone);
            }
            return zoneObject;
        }

        /// <summary>
        /// Spawns the zone template on the affected object (below it in object space, at its
        /// position in world space; plus offset), facing frontDir, as zone zoneId placed by owner's
        /// manager; null when the template names no data file.
        /// </summary>
        public GameObject SpawnZoneOnObject(GameObject owner, string template, GameObject affectedObject, bool spawnAtFloorHeight,
            GameObject.Space space, Vector3 offset, Vector3 frontDir, Action<ZoneComponent> onZoneSpawned, int zoneId)
        {
            if (affectedObject == null)
                return null;

            GameObject zoneObject = SpawnZoneAtPosition(owner, template, affectedObject.WorldPosition, spawnAtFloorHeight, space, offset, frontDir, onZoneSpawned, zoneId);
            if (zoneObject != null && space == GameObject.Space.Object)
            {
                zoneObject.Parent = affectedObject;
                zoneObject.LocalPosition = offset;
            }
            return zoneObject;
        }

        private static GameObject SpawnTemplate(GameObject owner, string template)
        {
            string file = string.IsNullOrEmpty(template) ? null : GameApplication.FindDataFile(template);
            if (file == null)
                return null;
            using (var stream = System.IO.File.OpenRead(file))
                return owner.World.Instantiate(World.ReadTemplate(stream, file), owner.World.Root);
        }
    }
}
