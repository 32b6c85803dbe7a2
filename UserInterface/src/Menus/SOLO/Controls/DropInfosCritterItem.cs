using Npgl_Model = UserInterface.Bridges.PlayerProfile.VO;
using Flash = Ixtarex.Engine.UI.Flash.Display;
using Components = UserInterface.Components;

namespace UserInterface.Menus.SOLO.Controls
{
/// <summary>
/// A critter a mission drops, in the drop info pop-up: its name and the chance it drops.
/// </summary>
public class DropInfosCritterItem : Flash.Sprite
{
private Components.TextBase tf_name;
private Components.TextBase tf_percent;

/// <summary>
/// The chance the critter drops, in percent.
/// </summary>
public float PercentDrop
{
    set { tf_percent.Text = value + "%"; }
}

public DropInfosCritterItem(Npgl_Model.ChampionVO critter)
{
    InitSymbols();

    tf_name.Text = critter.ChampionName;
}
}
}
