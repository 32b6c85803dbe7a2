/*
 * After start, posts work to the world's thread that gathers VFX templates from the game's data
 * folders, caps their number at a shared static maximum, reads each one and asks the world for a
 * pool of it. Pool requests are split into tasks of two templates each. Each task posts one pool
 * request per instance back to the world's thread, and every 250th task is waited on before the
 * next one starts. A helper adds the templates of a parent's pre-poolable components to such a
 * list under the same cap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Game;
using Ixtarex.Util;
using Ixtarex.Templates;

namespace Game
{
    class ObjectPrePoolComponent : Component
    {
        /// <summary>
        /// Of these settings only NumberOfInstancesToPool and MaximumNumberOfInstancesToPool are
        /// read below.
        /// </summary>
        struct PrePoolInfo
        {
            public bool                 UseRandom;
            public bool                 UseAutomaticTemplateSelectionByElement;          
            public bool                 UseAutomaticAwakenedTemplateSelection;

            public List<string>         RandomTemplatePaths;
            public string               TemplatePath;
            public string               MissingTemplatePath;
            public int                  NumberOfInstancesToPool;
            public int                  MaximumNumberOfInstancesToPool;

            public bool                 Gameplay;
        }

        /// <summary>
        /// Static, so one value caps the VFX list of every instance; it can only be set, not read
        /// from outside.
        /// </summary>
        static int maximumVFXInstance = 128;

        public static int   MaximumVFXInstance            { set { maximumVFXInstance = value; } }
        
        public override void OnPostStart()
        {
            // The pools are made on the world's thread once the start is over.
            World.Context.Post(_ =>
            {
                // One instance per template.
                PrePoolInfo info = new PrePoolInfo
                {
                    NumberOfInstancesToPool               = 1,
                    MaximumNumberOfInstancesToPool        = 1,
                    
                    Gameplay                              = true
                };

                List<string> vfxToPrePool = new List<string>();

                // Keeps paths ending in "_vfx" (before the extension) or containing "VFX/", in the
                // data paths' order.
                var templateDatas = (from tData in ActiveTemplateDatas where (System.IO.Path.ChangeExtension(tData, null).EndsWith("_vfx") || tData.Contains("VFX/")) select tData).Distinct().ToArray();

                for (int index = 0; index < templateDatas.Length; index++)
                {
                    string sPath = templateDatas[index];

                    vfxToPrePool.Add(sPath);
                }

                // Drops from the end: 130 paths with a cap of 128 lose the last two, and a cap of
                // zero or less empties the list so that nothing is read.
                while (vfxToPrePool.Count > maximumVFXInstance)
                {
                    vfxToPrePool.RemoveAt(vfxToPrePool.Count - 1);
                }

                List<TObject> prepoolElementTemplates = new List<TObject>();

                int vfxToPrePoolCount = vfxToPrePool.Count;

                for (int i = 0; i < vfxToPrePoolCount; i++)
                {
                    TObject prepoolElementTemplate;
                    // All templates are read one after another on the world's thread before any
                    // pool is made; an exception from a read ends the rest of the posted work.
                    using (var stream = new AssetStream(vfxToPrePool[i]))
                        prepoolElementTemplate = World.ReadTemplate(stream, vfxToPrePool[i]);
                    prepoolElementTemplates.Add(prepoolElementTemplate);
                }

                int numberOfOperationsPerFrame = 2;
                int numberOfZoneOperations = 500;

                for (int i = 0; i < prepoolElementTemplates.Count; i+= numberOfOperationsPerFrame)
                {
                    int batchStart = i;
                    // The last batch may hold a single template: with 5 templates the batches
                    // cover 0 to 2, 2 to 4 and 4 to 5.
                    int batchEnd = System.Math.Min(i + numberOfOperationsPerFrame, prepoolElementTemplates.Count);

                    Task t = new Task(() =>
                    {
                        for (int prePoolTemplateIndex = batchStart; prePoolTemplateIndex < batchEnd; prePoolTemplateIndex++)
                        {
                            int numberOfInstancesToCreate = info.NumberOfInstancesToPool;
                            TObject prepoolElementTemplateInfo = prepoolElementTemplates[prePoolTemplateIndex];
                            for (int prePoolIndex = 0; prePoolIndex < numberOfInstancesToCreate; prePoolIndex++)
                            {
                                // The world's pool of the template holds one instance more.
                                int poolSize = prePoolIndex + 1;
                                // poolSize is a new variable on each pass, so each posted call
                                // sees its own value; the pool is asked to keep at least that many
                                // instances.
                                World.Context.Post(__ => World.GetPool(prepoolElementTemplateInfo, poolSize, info.MaximumNumberOfInstancesToPool).MinSize = poolSize, null);
                            }
                        }

                    });
                    
                    t.Start();

                    // This is reached each time i + 2 reaches a multiple of 500. It waits for that
                    // batch before further tasks are started.
                    if ((i + numberOfOperationsPerFrame) % numberOfZoneOperations == 0)
                    {
                        t.Wait();
                    }
                }                    
            }, null);
        }

        /// <summary>
        /// The templates (.tx files) of the game's data paths, by their path relative to the data
        /// path that holds them ('/' separated).
        /// </summary>
        static IEnumerable<string> ActiveTemplateDatas
        {
            get
            {
                // With no application instance the sequence is empty, and folders that don't exist
                // are skipped. The listing runs lazily each time the sequence is enumerated.
                foreach (string dataPath in GameApplication.Instance?.DataPaths ?? Enumerable.Empty<string>())
                {
                    if (!System.IO.Directory.Exists(dataPath))
                        continue;
                    foreach (string file in System.IO.Directory.EnumerateFiles(dataPath, "*.tx", System.IO.SearchOption.AllDirectories))
                        yield return System.IO.Path.GetRelativePath(dataPath, file).Replace('\\', '/');
                }
            }
        }

        static void FillVFXToPrePool(GameObject element, bool awakened, PrePoolInfo info, List<string> vfxToPrePool)
        {
            // With a cap of zero the name is null, so no component's type name matches and nothing
            // is added.
            var componentName = maximumVFXInstance != 0 ? typeof(PrePoolableComponent).Name : null;

            // Looks at the parent's components, not the element's own; a component passes only if
            // its type has PrePoolableComponent's name and a PrePoolableComponent can be assigned
            // to it.
            foreach (var c in element.Parent.Components.Where(c => (c.GetType().Name == componentName && c.GetType().IsAssignableFrom(typeof(PrePoolableComponent)))))
            {
                string path = c.GameObject.Template.Name.Name;

                if (vfxToPrePool.Contains(path))
                    continue;

                vfxToPrePool.Add(path);

                // Keeps the list at the cap: a list of 128 with a cap of 128 loses the path just
                // added.
                if (vfxToPrePool.Count > maximumVFXInstance)
                {
                    vfxToPrePool.RemoveAt(vfxToPrePool.Count - 1);
                }
            }
        }
    }
}
