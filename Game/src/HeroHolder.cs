/*
 * Bundles a hero definition, its outfit and a list of gear instances; all three can be read and
 * replaced, and the gear list starts empty rather than null.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Newtonsoft.Json;
using Game.Tracking;

using Array = System.Array;

namespace Game
{
    public class HeroHolder
    {
        HeroDef hero;
        OutfitDef outfit;
        List<GearInstance> gear = new List<GearInstance>();

        public HeroDef Hero { get { return hero; } set { hero = value; } }
        public OutfitDef Outfit { get { return outfit; } set { outfit = value; } }
        public List<GearInstance> GearList { get { return gear; } set { gear = value; } }
    }
}
