/*
 * Tracks the scene's lights and registered light rigs, splits the usable ones into per-type lists,
 * and keeps, for each registered mesh, an ordered set of the lights that reach it. Registration
 * calls and scene events only update worldLights and raise flags. OnUpdate does the work in a
 * fixed order: it applies a queued rig, rebuilds the type lists when m_refreshLights is set, culls
 * every mesh against each light's influence box, prepares the lights' parameters, and writes each
 * mesh's Lights. It writes LightsSorted only when m_dirty is set. The ambient light on the
 * manager's own object is switched on whenever the directional list is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Ixtarex.Templates;
using Ixtarex.Aspects;
using BrowsableAttribute = System.ComponentModel.BrowsableAttribute;
using CategoryAttribute = System.ComponentModel.CategoryAttribute;
using Profiler = Ixtarex.Engine.Profiler;

namespace Game
{
    [Scriptable]
    [Component("Graphics/Lighting/LightManager")]
    [KeepInHeadlessMode(false)]
    internal partial class LightManagerGameComponent : Component
    {
        /// <summary>
        /// The rig queued by ActiveLightRig; OnUpdate applies it and resets the field to null, so
        /// null means nothing is queued.
        /// </summary>
        GameObject nextActiveLightRig = null;
        /// <summary>
        /// Written only by EnableLightRig and only with a non-null object;
        /// VertexLightBakerComponent reads it to pick its bake file name.
        /// </summary>
        public GameObject currentlyActiveLightRig = null;
        AtmosphereLightGameComponent m_DefaultLight;

        /// <summary>
        /// Read by updateGizmos: the hide flag stops all gizmo handling for every light, and the
        /// three show flags each select a group of lights.
        /// </summary>
        bool m_hideAllGizmos = false;
        bool m_showActiveGizmos = false;
        bool m_showUnactiveGizmos = false;
        bool m_showOrphanGizmos = false;

        /// <summary>
        /// Rigs added through RegisterLightRig or RegisterMeshes; created in OnCreate, so
        /// registering before OnCreate fails on a null list.
        /// </summary>
        List<LightRigGameComponent> lightRigs;
        /// <summary>
        /// Rebuilt by setupLightRigs on every register or unregister call from rig lights and every
        /// LightGameComponent under World.Root; when it is empty, getLights falls back to the
        /// enabled rigs' lights.
        /// </summary>
        List<LightGameComponent> worldLights;
        public static bool DisableDynamicLighting;
        StringBuilder lightNameStringBuilder;
        /// <summary>
        /// Static, and a fresh value with every parameter field null is assigned each time any
        /// manager runs OnCreate.
        /// </summary>
        public static MaterialGlobalParameters globalParameters;
        LightGameComponent m_newLight;
        LightRigGameComponent m_newLightRig;

        /// <summary>
        /// Per-type lists filled by getLights; culling, sorting and parameter preparation iterate
        /// these lists, not worldLights.
        /// </summary>
        List<DirectionalLightGameComponent> m_directionalLights = new List<DirectionalLightGameComponent>();
        List<OmniLightGameComponent> m_omniLights = new List<OmniLightGameComponent>();
        /// <summary>
        /// Point and sphere lights whose omniLightType is SPECIAL; other point and sphere lights go
        /// to m_omniLights.
        /// </summary>
        List<OmniLightGameComponent> m_omniSpecLights = new List<OmniLightGameComponent>();
        List<BoxLightGameComponent> m_boxLights = new List<BoxLightGameComponent>();
        /// <summary>
        /// Box lights of type BOX_WITH_FOG; plain BOX lights go to m_boxLights.
        /// </summary>
        List<BoxLightGameComponent> m_boxFogLights = new List<BoxLightGameComponent>();
        /// <summary>
        /// Ambient lights are only prepared in UpdateLights; SortMeshes and CullMeshes leave them
        /// out of every mesh's light set.
        /// </summary>
        List<AtmosphereLightGameComponent> m_AtmosphereLights = new List<AtmosphereLightGameComponent>();
        /// <summary>
        /// Meshes added through AddMesh, each at most once; every mesh here also has an entry in
        /// m_meshToLightsDict, which CullMeshes relies on when it uses the indexer.
        /// </summary>
        List<MeshComponent> m_culledMeshes;

        /// <summary>
        /// Flat buffers that ToMatrixArray fills with one BoxLightGameComponent.matrixSize block
        /// per light, up to the matching ...ArrayMax count; a null buffer is skipped.
        /// </summary>
        float[] m_boxArray;
        float[] m_boxFogArray;
        int m_omniArrayMax;
        int m_omniSpecArrayMax;
        int m_boxArrayMax;
        int m_boxFogArrayMax;

        /// <summary>
        /// Filled by AddSceneLight without a duplicate check; while it is empty, OnUpdate clears
        /// every culled mesh's lights and skips culling.
        /// </summary>
        public List<LightGameComponent> m_sceneLights = new List<LightGameComponent>();
        /// <summary>
        /// Set whenever a mesh's light set may have changed; OnUpdate then rewrites LightsSorted on
        /// every culled mesh and clears the flag.
        /// </summary>
        bool m_dirty;
        bool m_disableLights;
        bool m_lightRigChanged;
        bool m_isBaking;
        /// <summary>
        /// Each mesh's lights, with the light as both key and value, ordered by the SortedList's
        /// default comparer for the light type; SortedList.Add throws on a key already present.
        /// </summary>
        Dictionary<MeshComponent, SortedList<LightGameComponent, LightGameComponent>> m_meshToLightsDict = new Dictionary<MeshComponent, SortedList<LightGameComponent, LightGameComponent>>();
        Dictionary<string, Dictionary<IntPtr, MaterialAndParameters>> m_lightsToMaterialsDict = new Dictionary<string, Dictionary<IntPtr, MaterialAndParameters>>();
        /// <summary>
        /// Set when the light set changes; the next OnUpdate runs getLights and then RefreshLights,
        /// which clears it.
        /// </summary>
        bool m_refreshLights;
        Dictionary<IntPtr, MeshComponent> m_sceneNodeToMeshComponentDict = new Dictionary<IntPtr, MeshComponent>();

        /// <summary>
        /// Disables every registered rig, records a non-null object as the current rig, switches
        /// the default ambient light by the current directional count, and raises the dirty and
        /// rig-changed flags.
        /// </summary>
        void EnableLightRig(GameObject lightRigGO)
        {
            // deactivate other rigs
            lightRigs.ForEach(lr => lr.Enabled = false);

            // A null argument keeps the previously recorded rig.
            if (lightRigGO != null)
            {
                currentlyActiveLightRig = lightRigGO;
            }

            // The directional list is whatever the last getLights built; this method does not
            // rebuild it.
            if (m_directionalLights.Count > 0)
                m_DefaultLight.Enabled = false;
            else
                m_DefaultLight.Enabled = true;

            m_dirty = true;
            m_lightRigChanged = true;
        }

        /// <summary>
        /// Reading returns the last applied rig; writing a different object only queues it, so the
        /// read value changes after the next OnUpdate that is neither paused nor headless.
        /// </summary>
        [Scriptable]
        [Browsable(false)]
        public GameObject ActiveLightRig
        {
            get { return currentlyActiveLightRig; }
            set
            {
                if (value == currentlyActiveLightRig)
                    return;

                nextActiveLightRig = value;
            }
        }

        /// <summary>
        /// Do not use this, use ActiveLightRig instead. Exists only for legacy editors.
        /// </summary>
        [ObsoleteAttribute("Use by the editor to set the light rig with a Choice drop down. DO NOT USE in code as GameObject.Path is very slow.", true)]
        [Category("003.LightRig")]
        [Choice("LightRigNamesSource")]
        [TemplateIgnore(true)]
        public string ActiveLightRigPath
        {
            // The empty string maps to no rig, matching the "None" entry of LightRigNamesSource;
            // any other value is looked up as a path from World.Root.
            set
            {
                if (value == "")
                {
                    ActiveLightRig = null;
                    return;
                }
                GameObject go = World.Root.Find(value);
                ActiveLightRig = go;
            }
        }

        /// <summary>
        /// Rig object names are the keys and rig paths the values; Dictionary.Add throws on a
        /// repeated key, so each rig's object name must be distinct and must not be "None".
        /// </summary>
        public Dictionary<string, string> LightRigNamesSource
        {
            get
            {
                Dictionary<string, string> rez = new Dictionary<string, string>();// from string x string
                rez.Add("None","");// "" is mandatory for no light rig
                foreach (LightRigGameComponent item in lightRigs)
                {
                    GameObject go = item.GameObject;
                    rez.Add(go.Name, go.Path);
                }

                return rez;
            }
        }

        /// <summary>
        /// Each display setter stores its flag and calls updateGizmos, which is Conditional on
        /// ENGINE_GAME_EDITABLE; in builds without that symbol, the calls are removed and only the
        /// flag changes.
        /// </summary>
        [Category("005.Display")]
        public bool HideAllLightsGizmos
        {
            set
            {
                m_hideAllGizmos = value;
                updateGizmos();
            }
        }

        /// <summary>
        /// The inverse of the hide flag; the EnabledIf attributes below name it as a string, so
        /// renaming it breaks them silently.
        /// </summary>
        bool m_showAllGizmos
        {
            get
            {
                return !m_hideAllGizmos;
            }
        }

        [Category("005.Display")]
        [EnabledIf("m_showAllGizmos")]
        public bool ShowActiveLightsGizmos
        {
            set
            {
                m_showActiveGizmos = value;
                updateGizmos();
            }
        }

        [Category("005.Display")]
        [EnabledIf("m_showAllGizmos")]
        public bool ShowUnactiveLightsGizmos
        {
            set
            {
                m_showUnactiveGizmos = value;
                updateGizmos();
            }
        }

        [Category("005.Display")]
        [EnabledIf("m_showAllGizmos")]
        public bool ShowOrphanLightsGizmos
        {
            set
            {
                m_showOrphanGizmos = value;
                updateGizmos();
            }
        }

        public LightManagerGameComponent()
        {
        }

        /// <summary>
        /// Creates the lists that every other method uses, so nothing may register with the manager
        /// before this runs.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            // From here on, each LightGameComponent added to the world reaches AddSceneLight.
            World.AnyComponentAdded += Scene_AnyComponentAdded;

            m_culledMeshes = new List<MeshComponent>();
            lightRigs = new List<LightRigGameComponent>();
            worldLights = new List<LightGameComponent>();
            globalParameters = new MaterialGlobalParameters();
            // The ambient light of the manager's own object, on while the scene has no directional
            // light.
            m_DefaultLight = GameObject.GetComponent<AtmosphereLightGameComponent>();
            // When the root has a StaticBatchingComponent, its next pre-update-batches event
            // triggers one RefreshLights.
            StaticBatchingComponent?.OnPreUpdateBatches += StaticBatchingComponent_OnPreUpdateBatches;
        }

        /// <summary>
        /// Unsubscribes itself after the first call, so the lights are re-sorted before the first
        /// batch update only.
        /// </summary>
        void StaticBatchingComponent_OnPreUpdateBatches()
        {
            RefreshLights();
            StaticBatchingComponent?.OnPreUpdateBatches -= StaticBatchingComponent_OnPreUpdateBatches;
        }

        /// <summary>
        /// Re-sorts every culled mesh against the current type lists without rebuilding those
        /// lists; OnUpdate calls getLights first for that. It then marks the manager dirty so
        /// LightsSorted is rewritten.
        /// </summary>
        void RefreshLights()
        {
            if (m_directionalLights.Count > 0)
                m_DefaultLight.Enabled = false;
            else
                m_DefaultLight.Enabled = true;

            foreach (var m in m_culledMeshes)
            {
                SortMeshes(m);
            }

            m_refreshLights = false;
            m_dirty = true;
        }

        /// <summary>
        /// Releases every non-zero material pointer key in every inner dictionary, then empties the
        /// outer dictionary.
        /// </summary>
        void ClearLightsToMaterialsDict()
        {
            if (m_lightsToMaterialsDict != null)
            {
                foreach (var i in m_lightsToMaterialsDict)
                {
                    foreach (var j in i.Value)
                    {
                        if (j.Key != IntPtr.Zero)
                        {
                            Material.Release(j.Key);
                        }
                    }
                }
                m_lightsToMaterialsDict.Clear();
            }
        }

        void ForceRefreshLights()
        {
            // The rebuild itself happens in the next OnUpdate.
            m_refreshLights = true;
            // clean materials only when light count changes (for lower memory allocation)
            ClearLightsToMaterialsDict();
        }

        /// <summary>
        /// setupLightRigs runs before the Add, so the new rig's lights join worldLights only on the
        /// next rebuild; there is no duplicate check here, unlike RegisterMeshes.
        /// </summary>
        public void RegisterLightRig(LightRigGameComponent lightRig)
        {
            setupLightRigs();
            lightRigs.Add(lightRig);
        }

        /// <summary>
        /// The rebuild runs before the Remove, so the removed rig's lights stay in worldLights
        /// until the next rebuild.
        /// </summary>
        public void UnRegisterLightRig(LightRigGameComponent lightRig)
        {
            setupLightRigs();
            lightRigs.Remove(lightRig);
        }

        /// <summary>
        /// setupLightRigs has already added every light under World.Root, so a light in the scene
        /// tree is found by Contains, and the sort and refresh flag are skipped for it.
        /// </summary>
        public void RegisterLight(LightGameComponent light)
        {
            setupLightRigs();

            if (!worldLights.Contains(light))
            {
                worldLights.Add(light);
                // Lights with an odd Priority come first. For example, priorities 4 and 3 compare
                // as 1 - 0, so 3 sorts before 4. In C#, -3 % 2 is -1, so odd negative priorities
                // sort after the even ones.
                worldLights.Sort((l1, l2) => l2.Priority % 2 - l1.Priority % 2);
                m_refreshLights = true;
            }
        }
        /// <summary>
        /// The removal lasts only until the next setupLightRigs call, which adds back any light
        /// still in a rig or under World.Root.
        /// </summary>
        public void UnRegisterLight(LightGameComponent light)
        {
            setupLightRigs();
            worldLights.Remove(light);
            m_refreshLights = true;
        }
        void Scene_AnyComponentAdded(ComponentListItemArgs e)
        {
            // A light added to the scene changes the light count: it joins the lists and the
            // next update rebuilds them.
            var light = e.Component as LightGameComponent;
            if (light == null)
                return;
            AddSceneLight(light);
        }

        /// <summary>
        /// A light joins the scene lights and the world's lights, and the next update rebuilds them.
        /// </summary>
        internal void AddSceneLight(LightGameComponent light)
        {
            // The light goes into m_sceneLights, which is what lets OnUpdate cull;
            // ForceRefreshLights then also frees the cached materials.
            m_sceneLights.Add(light);
            RegisterLight(light);
            ForceRefreshLights();
        }

        protected override void OnDestroy()
        {
        }

        /// <summary>
        /// Runs the rigs' and lights' editor updates and rebuilds the type lists through getLights
        /// outside OnUpdate; m_refreshLights is left as it was.
        /// </summary>
        [System.Diagnostics.Conditional("ENGINE_GAME_EDITABLE")]
        void updateGizmos()
        {
            // Froze the light's editor gizmo once for each enabled rig above it; the engine draws
            // no gizmos, so nothing is frozen.
            Action<LightGameComponent> freezeAllGizmos = l =>
            {
            };

            lightRigs.ForEach(lr =>
            {
                lr.OnEditorUpdate();
            });

            getLights();
            worldLights.ForEach(l =>
            {
                l.OnEditorUpdate();

                // Returning from the lambda skips only this light's gizmo handling, after its
                // editor update has run.
                if (m_hideAllGizmos)
                    return;

                // A light can match several flags, for example both orphaned and active, and
                // freezeAllGizmos then runs once for each match.
                if (m_showOrphanGizmos && l.isOrphan())
                    freezeAllGizmos(l);

                GameObject go = l.GameObject; // castShadows on light rigs can set the owner to one of the child gameobjects
                if (m_showActiveGizmos && go.Active)
                    freezeAllGizmos(l);

                if (m_showUnactiveGizmos && !go.Active)
                    freezeAllGizmos(l);
            });
        }

        public void updateRigMeshes()
        {
            lightRigs.ForEach(lr =>
            {
                lr.OnEditorUpdate();
            });
        }
        public override void OnEditorUpdate()
        {
            updateRigMeshes();
        }

        /// <summary>
        /// Drops the static-batching hook if it has not fired, empties all six type lists and
        /// releases cached materials; worldLights and the mesh dictionaries are kept.
        /// </summary>
        public override void OnDeactivate()
        {
            StaticBatchingComponent?.OnPreUpdateBatches -= StaticBatchingComponent_OnPreUpdateBatches;
            ClearLightLists();
            ClearLightsToMaterialsDict();
        }

        /// <summary>
        /// In headless worlds the rig is not applied and worldLights is not rebuilt.
        /// </summary>
        public override void OnStart()
        {
            if (World.Headless)
                return;

            EnableLightRig(currentlyActiveLightRig);

            // worldLights becomes exactly the LightGameComponents found under World.Root, so rig
            // lights outside that tree are missing until the next setupLightRigs.
            worldLights.Clear();
            foreach (var light in World.Root.GetComponentsInChildren<LightGameComponent>(true))
            {
                worldLights.Add(light);
            }
        }

        void ClearLightLists()
        {
            m_directionalLights.Clear();
            m_omniLights.Clear();
            m_omniSpecLights.Clear();
            m_boxLights.Clear();
            m_boxFogLights.Clear();
            m_AtmosphereLights.Clear();
        }

        /// <summary>
        /// Handles only meshes with a dictionary entry, that is, meshes added through AddMesh. It
        /// rebuilds the set from scratch with each listed light whose affectsMeshWithUID accepts
        /// the mesh's scene node.
        /// </summary>
        void SortMeshes(MeshComponent mesh)
        {
            if (m_meshToLightsDict.ContainsKey(mesh))
            {
                SortedList<LightGameComponent, LightGameComponent> sortedLights = m_meshToLightsDict[mesh];

                sortedLights.Clear();
                // With all five lists empty, the mesh keeps the cleared, empty set.
                if (m_directionalLights.Count + m_omniLights.Count + m_omniSpecLights.Count + m_boxLights.Count + m_boxFogLights.Count == 0)
                    return;

                foreach (LightGameComponent l in m_directionalLights)
                {
                    if (l.affectsMeshWithUID(mesh.SceneNode))
                        sortedLights.Add(l, l);
                }
                foreach (LightGameComponent l in m_omniLights)
                {
                    if (l.affectsMeshWithUID(mesh.SceneNode))
                        sortedLights.Add(l, l);
                }
                foreach (LightGameComponent l in m_omniSpecLights)
                {
                    if (l.affectsMeshWithUID(mesh.SceneNode))
                        sortedLights.Add(l, l);
                }
                foreach (LightGameComponent l in m_boxLights)
                {
                    if (l.affectsMeshWithUID(mesh.SceneNode))
                        sortedLights.Add(l, l);
                }
                foreach (LightGameComponent l in m_boxFogLights)
                {
                    if (l.affectsMeshWithUID(mesh.SceneNode))
                        sortedLights.Add(l, l);
                }
            }
        }

        /// <summary>
        /// Adds the mesh once, creates its empty light set once (marking dirty), sorts it against
        /// the current lists, and subscribes to its transformations. A second call subscribes
        /// again, so the handler then runs twice for each transformation.
        /// </summary>
        public void AddMesh(MeshComponent mesh)
        {
            if (mesh == null) return;
            if (!m_culledMeshes.Contains(mesh))
                m_culledMeshes.Add(mesh);


            MeshComponent meshComp = mesh;
            if (meshComp == null) return;
            SortedList<LightGameComponent, LightGameComponent> sortedLights = null;
            if (!m_meshToLightsDict.TryGetValue(meshComp, out sortedLights))
            {
                sortedLights = new SortedList<LightGameComponent, LightGameComponent>();
                m_meshToLightsDict[meshComp] = sortedLights;
                m_dirty = true;
            }

            SortMeshes(mesh);

            mesh.OnAnyTransformation += OnMeshTransformed;
        }

        /// <summary>
        /// Drops the mesh from both the culled list and the dictionary together, which keeps the
        /// CullMeshes indexer valid, and removes one transformation subscription.
        /// </summary>
        public void RemoveMesh(MeshComponent mesh)
        {
            if (mesh == null) return;
            if (m_culledMeshes.Contains(mesh))
                m_culledMeshes.Remove(mesh);

            m_meshToLightsDict.Remove(mesh);

            var meshComponent = mesh;
            if (meshComponent == null) return;
            meshComponent.OnAnyTransformation -= OnMeshTransformed;
        }

        /// <summary>
        /// Updates each mesh's set in place rather than rebuilding it: each listed light computes
        /// its influence box, then is added to meshes it affects and removed from the rest, and
        /// every change sets m_dirty.
        /// </summary>
        public void CullMeshes()
        {
            if (m_culledMeshes.Count == 0)
                return;

            // Shared by the lambda, which overwrites it for each light before testing any mesh.
            AxisBox3 lightBB = default(AxisBox3);

            Func<LightGameComponent, bool> linq_updateMeshesAffected = l =>
            {
                l.getInfluenceBox(out lightBB);
                foreach (MeshComponent m in m_culledMeshes)
                {
                    if (l.affectsMesh(lightBB, m))
                    {
                        SortedList<LightGameComponent, LightGameComponent> lights = m_meshToLightsDict[m];
                        // The ContainsKey check keeps SortedList.Add from throwing on a light
                        // already in the set.
                        if (!lights.ContainsKey(l))
                        {
                            lights.Add(l, l);
                            m_dirty = true;
                        }
                    }
                    else
                    {
                        SortedList<LightGameComponent, LightGameComponent> lights = m_meshToLightsDict[m];
                        if (lights.ContainsKey(l))
                        {
                            lights.Remove(l);
                            m_dirty = true;
                        }
                    }
                }

                return false;
            };


            // The lists are culled in a fixed order: directional, point, special point, box, then
            // box with fog. The ambient list is not culled.
            if (m_directionalLights.Count != 0)
            {
                if (m_directionalLights.Count > 0)
                    foreach (DirectionalLightGameComponent l in m_directionalLights)
                    {
                        linq_updateMeshesAffected(l);
                    }
            }

            if (m_omniLights.Count != 0)
            {
                if (m_omniLights.Count > 0)
                    foreach (OmniLightGameComponent l in m_omniLights)
                    {
                        linq_updateMeshesAffected(l);
                    }
            }

            if (m_omniSpecLights.Count != 0)
            {
                if (m_omniSpecLights.Count > 0)
                    foreach (OmniLightGameComponent l in m_omniSpecLights)
                    {
                        linq_updateMeshesAffected(l);
                    }
            }

            if (m_boxLights.Count != 0)
            {
                if (m_boxLights.Count > 0)
                    foreach (BoxLightGameComponent l in m_boxLights)
                    {
                        linq_updateMeshesAffected(l);
                    }
            }

            if (m_boxFogLights.Count != 0)
            {
                if (m_boxFogLights.Count > 0)
                    foreach (BoxLightGameComponent l in m_boxFogLights)
                    {
                        linq_updateMeshesAffected(l);
                    }
            }
        }


        /// <summary>
        /// Prepares the parameters of every listed light, then writes each culled mesh's Lights;
        /// each Profiler push must be matched by its pop.
        /// </summary>
        public void UpdateMeshes()
        {
            Profiler.PushEvent("Update lights");
            UpdateLights();
            Profiler.PopEvent();
            Profiler.PushEvent("Update Meshes");
            foreach (var m in m_culledMeshes)
            {
                UpdateMaterialLightParams(m);
            }
            Profiler.PopEvent();
        }

        /// <summary>
        /// Takes lights from every registered rig, enabled or not, whose replaceOnSceneLoad is
        /// null, then every LightGameComponent under World.Root; the Contains checks keep each
        /// light once.
        /// </summary>
        void setupLightRigs()
        {
            worldLights.Clear();
            foreach (LightRigGameComponent lr in lightRigs)
            {
                List<LightGameComponent> lrl = lr.getLights();

                foreach (LightGameComponent l in lrl)
                {
                    // If overriding light_rig is in the level, remove id from the list
                    if (l.replaceOnSceneLoad == null)
                    {
                        if (!worldLights.Contains(l))
                            worldLights.Add(l);
                    }
                }
            }

            // Without a root, only rig lights are listed.
            if (World.Root != null)
            {
                World.Root.GetComponentsInChildren<LightGameComponent>(true).ToList().ForEach((light) =>
                {
                    if (!worldLights.Contains(light))
                        worldLights.Add(light);
                });
            }
        }

        /// <summary>
        /// Rebuilds the type lists from one of two sources, then copies the box and box-fog
        /// matrices into their buffers.
        /// </summary>
        private void getLights()
        {
            // This path is used only when worldLights is empty: it takes the lights of enabled
            // rigs only, so a rig disabled by EnableLightRig contributes nothing here.
            if (worldLights.Count == 0)
            {
                // No lights in the scene so get them from the active_light_rigs
                ClearLightLists();
                List<LightRigGameComponent> currentLightRigs = lightRigs.Where(lr => lr.Enabled).ToList();
                for (int lrNr = 0; lrNr < currentLightRigs.Count; ++lrNr)
                {
                    List<LightGameComponent> l = currentLightRigs[lrNr].getLights();
                    // Affect flags parallel to the rig's light list, indexed by the same lNr, so
                    // the list must be at least as long as the lights list.
                    List<Boolean> a = currentLightRigs[lrNr].getAffects();
                    for (int lNr = 0; lNr < l.Count; ++lNr)
                    {
                        // The type field picks the list and the as-cast must agree with it: a
                        // POINT or SPHERE light that is not an OmniLightGameComponent throws on
                        // omniLightType, and other mismatches add null.
                        switch (l[lNr].type)
                        {
                            case LightType.DIRECTIONAL:
                                if (a[lNr] == true)
                                    m_directionalLights.Add((l[lNr] as DirectionalLightGameComponent));
                                break;
                            // Only on this rig path is AMBIENT handled, and only here do
                            // directional lights depend on the rig's affect flag.
                            case LightType.AMBIENT:
                                m_AtmosphereLights.Add((l[lNr] as AtmosphereLightGameComponent));
                                break;
                            case LightType.POINT:
                                if ((l[lNr] as OmniLightGameComponent).omniLightType == OmniLightGameComponent.OmniLightType.SPECIAL)
                                    m_omniSpecLights.Add((l[lNr] as OmniLightGameComponent));
                                else
                                    m_omniLights.Add((l[lNr] as OmniLightGameComponent));
                                break;
                            case LightType.SPHERE:
                                OmniLightGameComponent p = (l[lNr] as OmniLightGameComponent);
                                if (p.omniLightType == OmniLightGameComponent.OmniLightType.SPECIAL)
                                    m_omniSpecLights.Add(p);
                                else
                                    m_omniLights.Add(p);
                                break;
                            case LightType.BOX:
                                m_boxLights.Add((l[lNr] as BoxLightGameComponent));
                                break;
                            case LightType.BOX_WITH_FOG:
                                m_boxFogLights.Add((l[lNr] as BoxLightGameComponent));
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            else
            {
                m_directionalLights.Clear();
                m_omniLights.Clear();
                m_omniSpecLights.Clear();
                m_boxLights.Clear();
                m_boxFogLights.Clear();

                foreach (LightGameComponent light in worldLights)
                {
                    // Model lights, and lights that are not both Enabled and Active, stay out of
                    // every list.
                    if (light.isAModel || !(light.Enabled && light.Active))
                        continue;

                    switch (light.type)
                    {
                        case LightType.DIRECTIONAL:
                            // GetType() == typeof matches the exact class only, so a subclass of
                            // AtmosphereLightGameComponent is treated as a directional light.
                            if (light.GetType() == typeof(AtmosphereLightGameComponent))
                                m_AtmosphereLights.Add(light as AtmosphereLightGameComponent);
                            else
                                m_directionalLights.Add((light as DirectionalLightGameComponent));
                            break;

                        case LightType.POINT:
                            if ((light as OmniLightGameComponent).omniLightType == OmniLightGameComponent.OmniLightType.SPECIAL)
                                m_omniSpecLights.Add((light as OmniLightGameComponent));
                            else
                                m_omniLights.Add((light as OmniLightGameComponent));
                            break;

                        case LightType.SPHERE:
                            OmniLightGameComponent p = (light as OmniLightGameComponent);
                            if (p.omniLightType == OmniLightGameComponent.OmniLightType.SPECIAL)
                                m_omniSpecLights.Add(p);
                            else
                                m_omniLights.Add(p);
                            break;

                        case LightType.BOX:
                            m_boxLights.Add((light as BoxLightGameComponent));
                            break;

                        case LightType.BOX_WITH_FOG:
                            m_boxFogLights.Add((light as BoxLightGameComponent));
                            break;

                        default:
                            break;
                    }
                }
            }

            // Only the first min(Count, ...ArrayMax) box lights are written, each into its own
            // block.
            ToMatrixArray(m_boxLights, m_boxArray, m_boxArrayMax);

            ToMatrixArray(m_boxFogLights, m_boxFogArray, m_boxFogArrayMax);
        }


        /// <summary>
        /// Lets callers force or cancel the LightsSorted rewrite in the next OnUpdate.
        /// </summary>
        public void setDirty(bool dirty)
        {
            this.m_dirty = dirty;
        }

        public void setIsBaking(bool baking)
        {
            this.m_isBaking = baking;
        }

        /// <summary>
        /// Paused or headless frames skip everything, including a queued rig.
        /// </summary>
        public override void OnUpdate()
        {
            if (World.Paused)
                return;
            if (World.Headless)
                return;

            // The queued rig is applied first, so it takes effect on the next update.
            if (nextActiveLightRig != null)
            {
                EnableLightRig(nextActiveLightRig);
                nextActiveLightRig = null;
            }

            // The lists are rebuilt before the meshes are re-sorted, so the sort sees the new
            // light set.
            if (m_refreshLights)
            {
                getLights();
                RefreshLights();
            }

            // Every culled mesh gets null Lights and LightsSorted; m_dirty is left set for a later
            // update.
            if (m_sceneLights.Count == 0)
            {
                foreach (MeshComponent m in m_culledMeshes)
                {
                    m.Lights = null;
                    m.LightsSorted = null;
                }
                return;
            }

            // Culling runs first, so Lights reflects this update's culling; Lights is rewritten on
            // every update, and LightsSorted only when something changed.
            CullMeshes();
            UpdateMeshes();

            if (m_dirty)
            {
                foreach (var m in m_culledMeshes)
                {
                    ChangeMaterialLight(m);
                }
                m_dirty = false;
            }

        }

        /// <summary>
        /// The level's static batching, whose batch update gives the meshes their lights once.
        /// </summary>
        StaticBatchingComponent StaticBatchingComponent
        {
            // Searched on each read; null when World or its Root is null.
            get { return World?.Root?.GetComponent<StaticBatchingComponent>(true); }
        }

        /// <summary>
        /// A rig's meshes are lit by the manager: the rig is registered once and each of its meshes
        /// added.
        /// </summary>
        public void RegisterMeshes(LightRigGameComponent lightRig)
        {
            // Before OnCreate the rig list does not exist and the call does nothing.
            if (lightRigs == null)
                return;
            // The Contains check keeps a rig from being registered twice; AddMesh still runs for
            // every mesh under the rig on each call.
            if (!lightRigs.Contains(lightRig))
                RegisterLightRig(lightRig);
            foreach (MeshComponent mesh in lightRig.GameObject.GetComponentsInChildren<MeshComponent>(true))
                AddMesh(mesh);
        }

        /// <summary>
        /// Applies the rig at once (ActiveLightRig waits for the next update).
        /// </summary>
        public void SetActiveLightRig(LightRigGameComponent lightRig)
        {
            // Applies the rig now, but a rig already queued in nextActiveLightRig still replaces
            // it on the next update; lightRig must not be null.
            EnableLightRig(lightRig.GameObject);
        }

        /// <summary>
        /// A moved mesh is sorted again and the materials' light data sent again.
        /// </summary>
        void OnMeshTransformed(MeshComponent mesh)
        {
            // Sorting uses affectsMeshWithUID, not CullMeshes' influence-box test; the next
            // CullMeshes adjusts the set by that test.
            SortMeshes(mesh);
            m_dirty = true;
        }

        /// <summary>
        /// Each light of the lists prepares its parameters.
        /// </summary>
        void UpdateLights()
        {
            // Covers all six lists, including ambient lights, which are prepared but never
            // assigned to meshes.
            foreach (LightGameComponent l in m_directionalLights.Concat<LightGameComponent>(m_omniLights).Concat(m_omniSpecLights).Concat(m_boxLights).Concat(m_boxFogLights).Concat(m_AtmosphereLights))
                l.PrepareParameters();
        }

        /// <summary>
        /// The mesh's lights are the ones culling found for it.
        /// </summary>
        void UpdateMaterialLightParams(MeshComponent mesh)
        {
            SortedList<LightGameComponent, LightGameComponent> sortedLights;
            // Meshes without an entry keep their previous Lights.
            if (m_meshToLightsDict.TryGetValue(mesh, out sortedLights))
                mesh.Lights = sortedLights.Values.ToList<Component>();
        }

        /// <summary>
        /// The mesh's lights in the manager's order.
        /// </summary>
        void ChangeMaterialLight(MeshComponent mesh)
        {
            SortedList<LightGameComponent, LightGameComponent> sortedLights;
            // Keys and values are the same lights, so LightsSorted and Lights hold the same lights
            // in the same order.
            if (m_meshToLightsDict.TryGetValue(mesh, out sortedLights))
                mesh.LightsSorted = sortedLights.Keys.ToList<Component>();
        }

        /// <summary>
        /// Copies each box light's matrix into the array, one matrixSize block a light, at most max
        /// lights.
        /// </summary>
        void ToMatrixArray(List<BoxLightGameComponent> lights, float[] array, int max)
        {
            if (array == null)
                return;
            // Light i is copied to array[i * matrixSize]; for example, with max 4 and six lights,
            // lights 4 and 5 get no ConstructMatrix call. A matrix shorter than matrixSize leaves
            // the rest of its block unchanged, and the array must hold max * matrixSize floats or
            // Array.Copy throws.
            for (int i = 0; i < lights.Count && i < max; i++)
            {
                lights[i].ConstructMatrix();
                if (lights[i].matrix != null)
                    Array.Copy(lights[i].matrix, 0, array, i * BoxLightGameComponent.matrixSize, System.Math.Min(lights[i].matrix.Length, BoxLightGameComponent.matrixSize));
            }
        }

        private class Transformation
        {
            public static string className;

            public Transformation(Vector3 position, Quaternion rotation, Vector3 scale)
            {
            }
        }

        private struct MaterialAndParameters
        {
            public Material material;
            public IMaterialParameter omniLightMatrices;
            public IMaterialParameter omniLightMatricesSize;
            public IMaterialParameter omniSpecLightMatrices;
            public IMaterialParameter omniSpecLightMatricesSize;
            public IMaterialParameter boxLightMatrices;
            public IMaterialParameter boxLightMatricesSize;
            public IMaterialParameter boxFogLightMatrices;
            public IMaterialParameter boxFogLightMatricesSize;
        }

        public struct MaterialGlobalParameters
        {
            public IMaterialParameter SunColor;
            public IMaterialParameter SunDirection;
            public IMaterialParameter ShadowColor;
            public IMaterialParameter CloudShadowTexture;
            public IMaterialParameter CloudSpeed;
            public IMaterialParameter CloudTiling;
            public IMaterialParameter CloudShadowIntens;
            public IMaterialParameter AmbientColorA;
            public IMaterialParameter AmbientColorB;
            public IMaterialParameter AmbientColorB2;
            public IMaterialParameter AmbientColorC;
            public IMaterialParameter ColorAO;
            public IMaterialParameter LitAOStrength;
            public IMaterialParameter RotateAmbientSide;
            public IMaterialParameter FogLightColor;
            public IMaterialParameter FogNearFar;
            public IMaterialParameter RimLightColor;
            public IMaterialParameter RimLightIntensity;
            public IMaterialParameter RimLightSize;
            public IMaterialParameter HeightFogColor;
            public IMaterialParameter HeightFogStartEnd;
            public IMaterialParameter HeightFogTextureParams;
            public IMaterialParameter HeightFogTexture;
        }

    }
}
