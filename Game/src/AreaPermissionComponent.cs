using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using Color = Ixtarex.Engine.Color;

namespace Game
{
    /// <summary>
    /// Keeps the collision flags of the static ranges in step with which named areas are open. Each
    /// open area sets its AreaComponent.Flag bit on every range its mesh overlaps.
    /// </summary>
    [ScriptableAttribute]
    internal class AreaPermissionComponent : Component
    {
        public List<Area> Areas { set; private get; }

        // Disable autogeneration of a template file.
        [TemplateIgnoreAttribute( true )]
        [ScriptableAttribute]
        public bool DefaultAreaOpened { private get; set; }

        private AreaComponent[] orderedAreas;
        private int openedAreaFlags;
        private Dictionary<FactionComponent, int> factionFlags;
        private const int DefaultWalkableFlag = 1;

        /// <summary>
        /// Which side opens the areas: the client alone, the server for everyone, or every peer.
        /// </summary>
        public enum AuthorityBehaviour
        {
            ClientOnly,
            ServerAuthoritative,
            Mirrored,
        }

        public AuthorityBehaviour Authority { get; set; }

        /// <summary>
        /// The part of the map the owner moves in (template-set; the whole map by default).
        /// </summary>
        public MapZone MovementZone { get; set; }

        /// <summary>
        /// The filters skills use when their selector's owner carries this component; null (the
        /// default) leaves the skill to its own fallback.
        /// </summary>
        public SkillComponent.TargetFilters? SkillTargetFilters { get; set; }

        /// <summary>
        /// Whether its owner runs rather than walks through the permitted areas (a follower runs
        /// while it moves away from its owner); kept as it was set.
        /// </summary>
        [TemplateIgnoreAttribute( true )]
        public bool IsRunning { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            // Bit 1 when DefaultAreaOpened is false, 0 otherwise; the later OR and AND-NOT steps
            // only add or remove area bits on top of it.
            openedAreaFlags = !DefaultAreaOpened ? 1 : 0;
            ApplyOpenedAreaFlags();

            // Client-only instances open the listed areas locally. Otherwise only the server opens
            // them when server-authoritative, while every peer does when mirrored.
            if (Authority == AuthorityBehaviour.ClientOnly)
            {
                if (Areas != null)
                {
                    foreach (var area in Areas)
                    {
                        OpenArea(area);
                    }
                }
            }
            else
            {
                if ((Authority == AuthorityBehaviour.ServerAuthoritative && new Game.Util.ApplicationRole(World).IsMultiplayerServer) ||
                    Authority == AuthorityBehaviour.Mirrored)
                {
                    if (Areas != null)
                    {
                        foreach (var area in Areas)
                        {
                            OpenArea(area);
                        }
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OpenArea(string areaName)
        {
            // A null Areas list counts as not found. Find returns the first Area whose name
            // matches, so later duplicates are never reached.
            Area areaToOpen = Areas != null ? Areas.Find(x => x.AreaName == areaName) : null;
            if (areaToOpen == null)
            {
                Log.Error("Area \"" + areaName + "\" does not exist or isn't connected to the AreaComponent.");
                return;
            }

            OpenArea(areaToOpen);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OpenArea(Area area)
        {
            // Missing pieces return silently here, unlike the string overload, which logs an
            // error.
            if (area == null)
            {
                return;
            }

            AreaComponent areaComponent = World.Root.GetComponentInChildren<AreaComponent>(area.AreaName);
            if (areaComponent == null)
            {
                return;
            }

            MeshComponent mesh = areaComponent.GameObject.GetComponent<MeshComponent>();
            if (mesh == null)
            {
                return;
            }


            // Worked example: the base is 1, opening Flag 4 gives 5, and closing it again gives 1.
            openedAreaFlags |= areaComponent.Flag;
            ApplyOpenedAreaFlags();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CloseArea(string areaName)
        {
            Area areaToClose = Areas != null ? Areas.Find(x => x.AreaName == areaName) : null;
            if (areaToClose == null)
            {
                Log.Error("Area \"" + areaName + "\" does not exist or isn't connected to the AreaComponent.");
                return;
            }

            CloseArea(areaToClose);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseArea(Area area)
        {
            if (area == null)
            {
                return;
            }

            AreaComponent areaComponent = World.Root.GetComponentInChildren<AreaComponent>(area.AreaName);
            if (areaComponent == null)
            {
                return;
            }

            MeshComponent mesh = areaComponent.GameObject.GetComponent<MeshComponent>();
            if (mesh == null)
            {
                return;
            }
            
            
            openedAreaFlags &= ~areaComponent.Flag;
            ApplyOpenedAreaFlags();
        }

        /// <summary>
        /// Whether the owner may walk to the place: inside an area's volume when that area is
        /// opened, elsewhere when the default ground is (its walkable bit is in the opened flags).
        /// </summary>
        public bool IsAreaPermitted(Vector3 position)
        {
            foreach (AreaComponent area in World.Root.GetComponentsInChildren<AreaComponent>())
            {
                if (area.Volumes == null)
                    continue;
                foreach (NavMeshVolume volume in area.Volumes)
                {
                    if (IsInVolume(volume, position))
                        return (openedAreaFlags & area.Flag) != 0;
                }
            }
            return (openedAreaFlags & DefaultWalkableFlag) != 0;
        }

        /// <summary>
        /// The place lies in the volume's box (its centre and size, turned by its rotation about
        /// the up axis).
        /// </summary>
        private static bool IsInVolume(NavMeshVolume volume, Vector3 position)
        {
            Vector3 local = position - volume.Center;
            float cos = (float)System.Math.Cos(-volume.Rotation.Raw);
            float sin = (float)System.Math.Sin(-volume.Rotation.Raw);
            float x = local.X * cos + local.Z * sin;
            float z = -local.X * sin + local.Z * cos;
            return System.Math.Abs(x) <= volume.Size.X * 0.5f && System.Math.Abs(local.Y) <= volume.Size.Y * 0.5f && System.Math.Abs(z) <= volume.Size.Z * 0.5f;
        }

        /// <summary>
        /// The nav queries of the level path only through the opened areas.
        /// </summary>
        private void ApplyOpenedAreaFlags()
        {
            foreach (NavQueryComponent navQuery in World.Root.GetComponentsInChildren<NavQueryComponent>())
                navQuery.SetIncludeFlags(openedAreaFlags);
        }

        public class Area
        {
            public string AreaName { get; set; }

            public bool Opened { set; private get; }

            public bool RestrictByFaction { set; private get; }
            
            /// <summary>
            /// AllowedFactions is shown in the editor only while RestrictByFaction is set.
            /// </summary>
            [VisibleIfAttribute( "RestrictByFaction" )]
            public List<FactionComponent> AllowedFactions { set; private get; }

            public Color Color { set; private get; }
        }
    }
}
