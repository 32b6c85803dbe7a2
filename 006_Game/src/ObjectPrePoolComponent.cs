using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Game;
using Ixtarex.Util;

namespace Game
{
    /// <summary>
    /// After start, creates pools for the VFX templates listed in the locale database.
    /// </summary>
    class ObjectPrePoolComponent : Component
    {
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
        /// Static cap on how many VFX paths are pre-pooled. Setting it affects every instance and
        /// FillVFXToPrePool.
        /// </summary>
        static int maximumVFXInstance = 128;

        public static int   MaximumVFXInstance            { set { maximumVFXInstance = value; } }
        
        public override void OnPostStart()
        {
            SetPoolParameters camViewParams = new SetPoolParameters { maximumElements = 5000, minimumCharacterAllocationDelay = 0.2f };
            Scene.MainCamera.GameObject.InvokeMethod("SetPoolParameters", camViewParams);

            // Pool creation must be allowed before the asynchronous callback below calls
            // CreatePool.
            Pools.IsCreatePoolAllowed = true;

            Scene.OwningLevel.GetTemplateAsync<LocaleDatabase>("Data/Locale", (LocaleDatabase localeDatabase) =>
            {
                // One instance per template. A template's own maximumInstances can lower this to
                // zero.
                PrePoolInfo info = new PrePoolInfo
                {
                    NumberOfInstancesToPool               = 1,
                    MaximumNumberOfInstancesToPool        = 1,
                    
                    Gameplay                              = true
                };

                List<string> vfxToPrePool = new List<string>();

                // Keeps paths ending in "_vfx" or containing "VFX/", in database order.
                var templateDatas = (from tData in localeDatabase.ActiveTemplateDatas where (tData.Path.ToString().EndsWith("_vfx") || tData.Path.ToString().Contains("VFX/")) select tData).Distinct().ToArray();

                for (int index = 0; index < templateDatas.Length; index++)
                {
                    string sPath = templateDatas[index].Path.ToString();

                    vfxToPrePool.Add(sPath);
                }

                // Trims from the end, so the first entries survive. For example, 200 matches with
                // a cap of 128 keep the first 128.
                while (vfxToPrePool.Count > maximumVFXInstance)
                {
                    vfxToPrePool.RemoveAt(vfxToPrePool.Count - 1);
                }

                List<ElementTemplate> prepoolElementTemplates = new List<ElementTemplate>();

                int vfxToPrePoolCount = vfxToPrePool.Count;

                for (int i = 0; i < vfxToPrePoolCount; i++)
                {
                    // Each template is loaded synchronously inside the callback, which blocks
                    // until it is ready.
                    ElementTemplate prepoolElementTemplate = (ElementTemplate)Template.GetSynchronous(vfxToPrePool[i], out prepoolElementTemplate, Template.FindNativeFile("CSharp", new[] { "Data/Levels/ClassMatch.Level" }));
                    prepoolElementTemplates.Add(prepoolElementTemplate);
                }

                int numberOfOperationsPerFrame = 2;
                int numberOfZoneOperations = 500;

                // Each task handles two templates. For example, 7 templates give the batches
                // [0,2), [2,4), [4,6) and [6,7).
                for (int i = 0; i < prepoolElementTemplates.Count; i+= numberOfOperationsPerFrame)
                {
                    // Copies of the bounds, so the lambda does not read i after the loop has moved
                    // it.
                    int batchStart = i;
                    int batchEnd = Math.Min(i + numberOfOperationsPerFrame, prepoolElementTemplates.Count);

                    Task t = new Task(() =>
                    {
                        for (int prePoolTemplateIndex = batchStart; prePoolTemplateIndex < batchEnd; prePoolTemplateIndex++)
                        {
                            int numberOfInstancesToCreate = info.NumberOfInstancesToPool;
                            // A negative maximumInstances leaves the default count unchanged.
                            if(prepoolElementTemplates[prePoolTemplateIndex].ObjectDefinitions.maximumInstances >= 0)
                            {
                                numberOfInstancesToCreate = Math.Min(numberOfInstancesToCreate, prepoolElementTemplates[prePoolTemplateIndex].ObjectDefinitions.maximumInstances);
                            }
                            ElementClassInfo prepoolElementTemplateInfo = prepoolElementTemplates[prePoolTemplateIndex].Class;
                            for (int prePoolIndex = 0; prePoolIndex < numberOfInstancesToCreate; prePoolIndex++)
                            {
                                Pools.CreatePool(prepoolElementTemplateInfo, prePoolIndex);
                            }
                        }

                    });
                    
                    t.Start();

                    // This is reached only when more than 498 templates remain, at i = 498. It
                    // waits for that batch, then sets i so the increment brings it back to 0.
                    if (i + numberOfOperationsPerFrame >= numberOfZoneOperations)
                    {
                        t.Wait();
                        i = -numberOfOperationsPerFrame;
                    }
                }                    
            });
        }

        /// <summary>
        /// Duplicate paths are skipped. A path that pushes the count past maximumVFXInstance is
        /// removed right after being added, so a list starting at or below the cap stays within it.
        /// </summary>
        static void FillVFXToPrePool(Element element, bool awakened, PrePoolInfo info, List<string> vfxToPrePool)
        {
            var componentName = maximumVFXInstance == 0 ? typeof(PrePoolableComponent).Name : null;

            foreach (var c in element.Parent.Components.Where(c => (c.GetType().Name == componentName && c.GetType().IsAssignableFrom(typeof(PrePoolableComponent)))))
            {
                string path = c.ClassInfo.FilePath;

                if (vfxToPrePool.Contains(path))
                    continue;

                vfxToPrePool.Add(path);

                if (vfxToPrePool.Count > maximumVFXInstance)
                {
                    vfxToPrePool.RemoveAt(vfxToPrePool.Count - 1);
                }
            }
        }
    }
}
