using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Sequences;
using Ixtarex.Aspects;

namespace Game
{
/// <summary>
/// This component is used to WIN an area.
/// It probably needs the areaID from the navmesh as well.
/// In which case it could only run in the designer just remember the ID for export to the game.
/// Either that, or it tries to find a volume component at runtime and uses that
/// </summary>
[ScriptableAttribute]
[Ixtarex.Engine.ComponentAttribute("Environment/Area", false)]
class AreaComponent : NavMeshVolumeComponent
{
    string areaName = null;
    [ChoiceAttribute("AreaName_Values")]
    public string AreaName
    {
        set
        {
            areaName = value;
        }
    }

    Dictionary<string, string> AreaName_Values
    {
        get
        {
            // The list always holds exactly one entry, "Area_0". The increment after the add has
            // no effect on the result.
            Dictionary<string, string> area_Values = new Dictionary<string, string>();

            int areaIndex = 0;

            string name = "Area_" + areaIndex;

            area_Values.Add(name, name);

            ++areaIndex;

            return area_Values;
        }
    }
    AreaPermissionComponent areaPermission;

    public int AreaID
    {
        get;
    }

    /// <summary>
    /// The area's bit in the opened-area flags of the level's AreaPermissionComponent (set by
    /// the level's template).
    /// </summary>
    public int Flag { get; set; }

    protected override void OnCreate()
    {
        base.OnCreate();
        areaPermission = GameObject.GetComponent<AreaPermissionComponent>();
    }

    public override void OnVolumeAdded(NavMeshVolume volume)
    {
        // Each time a volume is added, every volume is given this component's AreaID, so earlier
        // volumes are rewritten with the same value.
        int areaID = AreaID;
        Volumes.ForEach((x) => x.AreaID = areaID);
    }

    [ScriptableAttribute]
    public void OpenArea()
    {
        // Does nothing when there is no CaptureThePoint instance.
        CaptureThePoint.Instance?.OpenNewArea(AreaID);
    }

    [ScriptableAttribute]
    public void CloseArea()
    {
    }
}
}
