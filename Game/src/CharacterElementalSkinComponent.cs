/*
 * Skin component whose Criteria is the name of its Element, which is Fire unless set. The Element
 * and Gameplay settings are tied by EnabledIf to the always-false False property.
 */
using System.Collections.Generic;

using Ixtarex.Engine;
using Ixtarex.Util;
using System.Runtime.CompilerServices;

namespace Game
{
    [KeepInHeadlessMode(false)]
    [Component("Character/Character Elemental Skin", false)]
    class CharacterElementalSkinComponent : SkinComponent
    {
        Element element = Element.Fire;
        bool gameplay = false;

        private bool False { [MethodImpl(MethodImplOptions.NoInlining)] get { return false; } }


        [EnabledIf("False")]
        public Element Element { [MethodImpl(MethodImplOptions.NoInlining)] set { this.element = value; } }

        [EnabledIf("False")]
        public bool Gameplay { [MethodImpl(MethodImplOptions.NoInlining)] set { this.gameplay = value; } }

        /// <summary>
        /// Builds a new single-item list on each read, for example ["Fire"] with the default
        /// element.
        /// </summary>
        public override List<string> Criteria
        {   
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new List<string>() { element.ToString() }; }
        }
    }
}
