using Flash = Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.SOLO.Controls
{
public partial class DropInfosChampionShardsItem
{
/// <summary>
/// The portrait's frame, as the timeline's slot: the portrait is placed on its centre.
/// </summary>
private Flash.Sprite EvoChampionAssetShards
{
    get { return GetAS3Member<Flash.Sprite>("EvoChampionAssetShards"); }
}

/// <summary>
/// The item's name module, as the timeline's slot; its panel holds the name.
/// </summary>
private DropInfosCommonModule CommonModuleAssetShards
{
    get { return GetAS3Member<DropInfosCommonModule>("CommonModuleAssetShards"); }
}

/// <summary>
/// The menu this item is shown in: the nearest menu up its parents (null off a menu).
/// </summary>
private Ixtarex.Engine.UI.Controls.Menu MyParent
{
    get { return Ixtarex.Engine.UI.Controls.Menu.Holding(this); }
}
}
}
