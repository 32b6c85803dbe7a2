/*
 * Adds nothing to its base portrait type beyond the SOLO aspect.
 */
using Ixtarex.Aspects;
using UserInterface.Controls.ChampionPortraitItem;

namespace UserInterface.Menus.SOLO.Adventure{
    [Aspect(Aspects.SOLO)]
    internal class AdventureChampionPortrait : ChampionPortraitBase
    {
    }
}
