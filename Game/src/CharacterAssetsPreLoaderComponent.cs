/*
 * Preloads a list of morpheme network files into the morpheme system's cache when the list is
 * assigned, and releases each of them from that cache when the component is destroyed, both only
 * while a morpheme system is held. The character shader list is only stored, and a helper disposes
 * each held material and then empties the material list.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    [KeepInHeadlessMode(false)]
    [Component("Util/MorphemeNetworkPreLoader")]
    class CharacterAssetsPreLoaderComponent : Component
    {
        List<string> morphemeNetworks;
        List<CharacterDef> characterDefs;
        List<string> characterShaders;
        List<Material> materials;

        MorphemeSystemComponent morphemeSystem;

        public CharacterAssetsPreLoaderComponent()
        {
        }

        [FileName("All", "*.nmb")]
        public List<string> MorphemeNetworks
        {
            set
            {
                morphemeNetworks = value;
                // Without a morpheme system the list is only stored and nothing is preloaded.
                if (morphemeSystem != null)
                {
                    for (int i = 0; i < morphemeNetworks.Count; ++i)
                    {
                        morphemeSystem.Cache.Preload(morphemeNetworks[i]);
                    }
                }
            }
        }

        [FileName("All", "*.bdae")]
        public List<string> CharacterShaders
        {
            set
            {
                characterShaders = value;
            }
        }

        protected override void OnDestroy()
        {
            ReleaseMorphemeNetworks();
        }
        
        void ReleaseMorphemeNetworks()
        {
            if (morphemeSystem != null)
            {
                // Assumes a list was assigned, and releases by the same paths the setter
                // preloaded.
                for (int i = 0; i < morphemeNetworks.Count; ++i)
                {
                    morphemeSystem.Cache.ReleaseNetwork(morphemeNetworks[i]);
                }
            }
        }

        void DisposeMaterials()
        {
            foreach (Material curMaterial in materials)
            {
                if (curMaterial != null)
                {
                    curMaterial.Dispose();
                }
            }

            materials.Clear();
        }
    }
}
