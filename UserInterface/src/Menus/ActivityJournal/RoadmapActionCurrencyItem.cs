/*
 * A sprite holding one count text field, with a RefreshData method that receives a DisplayCurrency
 * and the RootManager. It implements IFastAccess explicitly, backed by a static token map shared
 * by all instances.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Game;
using UserInterface.Managers;
using UserInterface.Components;

namespace UserInterface.Menus.ActivityJournal
{
    class RoadmapActionCurrencyItem: Sprite, IFastAccess
    {
        TextBase tf_count;

        public RoadmapActionCurrencyItem()
        {

        }

        public void RefreshData(DisplayCurrency displayCurrency, RootManager root)
        {

        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {

        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }

}
