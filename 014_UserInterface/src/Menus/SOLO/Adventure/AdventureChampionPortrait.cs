using Ixtarex.Aspects;
using UserInterface.Bridges.Common;
using UserInterface.Bridges.PlayerProfile.VOs;
using UserInterface.Components.Interfaces;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Main;

namespace UserInterface.Menus.SOLO.Adventure{
    /// <summary>
    /// This adds no members; all its behaviour comes from ChampionPortraitBase.
    /// </summary>
    [Aspect(Aspects.SOLO)]
    internal class AdventureChampionPortrait : ChampionPortraitBase
    {
    }
}
