/*
 * Extends the engine's nav-mesh config: reports a version one above the base and fetches the
 * object's area-permission component on creation.
 */
using System;
using Ixtarex.Engine;

namespace Game
{
internal class GameNavMeshConfigComponent : NavMeshConfigComponent
{
    private AreaPermissionComponent areaPermission;

    public override int Version => base.Version + 1;

    protected override void OnCreate ()
	{
        base.OnCreate ();

        areaPermission = GameObject.GetComponent<AreaPermissionComponent> ();
    }
}
}
