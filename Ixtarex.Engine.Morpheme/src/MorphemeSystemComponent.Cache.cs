using System.Collections.Generic;

namespace Ixtarex.Engine
{
    public partial class MorphemeSystemComponent
    {
        NetworkCache cache;

        /// <summary>
        /// The networks of this system by file name, loaded once and shared while they are used.
        /// </summary>
        public NetworkCache Cache
        {
            get { return cache ?? (cache = new NetworkCache(this)); }
        }

        /// <summary>
        /// Loads a network file on its first preload and counts its users (CharacterDef.NumberOfUses);
        /// the last release disposes it.
        /// </summary>
        public class NetworkCache
        {
            readonly MorphemeSystemComponent system;

            internal NetworkCache(MorphemeSystemComponent system)
            {
                this.system = system;
            }

            public void Preload(string networkFile)
            {
                CharacterDef characterDef;
                if (system.networks.TryGetValue(networkFile, out characterDef))
                {
                    characterDef.NumberOfUses++;
                    return;
                }
                characterDef = new CharacterDef();
                if (!characterDef.Init(networkFile))
                    return;
                characterDef.NumberOfUses = 1;
                system.networks.Add(networkFile, characterDef);
            }

            public void ReleaseNetwork(string networkFile)
            {
                CharacterDef characterDef;
                if (!system.networks.TryGetValue(networkFile, out characterDef))
                    return;
                if (--characterDef.NumberOfUses > 0)
                    return;
                system.networks.Remove(networkFile);
                characterDef.Dispose();
            }
        }
    }
}
