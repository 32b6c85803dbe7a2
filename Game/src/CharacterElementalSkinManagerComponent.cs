/*
 * Skin manager that offers one criteria set for each Element value other than DefaultElement. Each
 * set holds only the element's name, the same form that CharacterElementalSkinComponent.Criteria
 * produces.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtarex.Engine;
using Ixtarex.Util;
using System.Runtime.CompilerServices;

namespace Game
{
    [KeepInHeadlessMode(false)]
    [Component("Character/Character Elemental Skin Manager", false)]
    class CharacterElementalSkinManagerComponent : SkinManagerComponent
    {
        private IEnumerable<IEnumerable<string>> criterias = null;

        private Element defaultElement;

        /// <summary>
        /// The element of the character's own look, which needs no special skin.
        /// </summary>
        public Element DefaultElement
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return defaultElement; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { defaultElement = value; }
        }

        public override IEnumerable<IEnumerable<string>> Criterias
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Only the query is cached. Where reads DefaultElement each time the result is
                // enumerated, so a later change to DefaultElement still takes effect. With
                // DefaultElement set to Fire, Fire is left out and every other element yields its
                // own one-string array.
                if (null == criterias)
                {
                    IEnumerable<Element> all_criterias = Enum.GetValues(typeof(Element)).Cast<Element>().Where(el => el != DefaultElement);
                    criterias = all_criterias.Select(el => el.ToString()).Select(al => new string[1] { al });
                }

                return criterias;
            }
        }
    }
}
