/*
 * Bundles an OutfitData, an Element and a ChampionVO into one object so they can be passed as a
 * single parameter. The constructor assigns all three through setter-only properties, so once
 * built, the values can be replaced from outside but read only by code inside the class.
 */
using Game;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Menus.Inventory
{
    public class OutfitPreviewParam
    {
        private Game.OutfitData _outfitData;
        [Ixtarex.Aspects.MultipleImplementationContext(Utils.ApplicationContext.PlatformContext)]
        public OutfitData OutfitData
        {
            set
            {
                _outfitData = value;
            }
        }

        private Element _element;
        [Ixtarex.Aspects.MultipleImplementationContext(Utils.ApplicationContext.PlatformContext)]
        public Element Element
        {
            set
            {
                _element = value;
            }
        }

        private UserInterface.Bridges.PlayerProfile.VO.ChampionVO _championVO;
        [Ixtarex.Aspects.MultipleImplementationContext(Utils.ApplicationContext.PlatformContext)]
        public ChampionVO ChampionVO
        {
            set
            {
                _championVO = value;
            }
        }

        /// <summary>
        /// Each argument is stored as given, null included, with no checks. The order of assignment
        /// has no effect because the setters are independent.
        /// </summary>
        [Ixtarex.Aspects.MultipleImplementationContext(Utils.ApplicationContext.PlatformContext)]
        public OutfitPreviewParam(OutfitData outfitData, Element element, ChampionVO championVO)
        {
            OutfitData = outfitData;
            Element = element;
            ChampionVO = championVO;
        }
    }
}
