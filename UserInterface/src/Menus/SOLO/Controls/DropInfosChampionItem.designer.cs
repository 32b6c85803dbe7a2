using Flash = Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.SOLO.Controls
{
public partial class DropInfosChampionItem
{
/// <summary>
/// The portrait's frame, as the timeline's slot: the portrait is placed on its centre.
/// </summary>
private Flash.Sprite EvoChampionAsset
{
    get { return GetAS3Member<Flash.Sprite>("EvoChampionAsset"); }
}

/// <summary>
/// The item's name module, as the timeline's slot; its panel holds the name.
/// </summary>
private DropInfosCommonModule CommonModuleAsset
{
    get { return GetAS3Member<DropInfosCommonModule>("CommonModuleAsset"); }
}
}
}
