using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Templates;

namespace Game
{
    using Ixtarex.Sequences;

    [ScriptableAttribute]
    [Ixtarex.Engine.ComponentAttribute("Util/VFX Applier", false)]
    class VFXApplierComponent : Component
    {
        /// <summary>
        /// Static, so this debug toggle switches every applier between the player impact template
        /// and the NPC impact template.
        /// </summary>
        static bool _playerImpactOnly;

        //When enabled, the component will use one of the vfx from the RandomVFXPaths, when applying them
        bool _useRandomVFX = false;

        //The path of the Vfx file. Used when UseRandomVFX is disabled
        private string _vfxPath = "";

        //The paths of the vfxs. One of these vfx will be selected, if UseRandomVFX is enabled, or the VFXPath will be used when checked
        List<string> _randomVFXPaths = new List<string>();
        
        //When enabled, the Vfx that spawned will be scaled with Visual Character
        bool _scaleVFXWithVisualCharacter = false;

        //When enabled, the Vfx will Play at te falloor, using the X and Y coordinates of the Vfx Root
        bool _playAtFloorPosition = false;

        //When enabled, the Vfx will be unparent from the game objects to which they were attached
        bool _unparentVFXOnStop = true;

        string _usedVFXPath = "";

        //The vfx that will be selected as random, if random vfx is enabled
        List<string> _usedRandomVFXPaths = new List<string>();

        // The impact effect templates played on the player's and on the other characters' objects
        // (template-set).
        string playerImpactVFXTemplate;
        string npcImpactVFXTemplate;

        int _numberOfInstancesToPool = 5;
        int _maxNumberOfInstancesToPool = 15;
        bool _enforceMaxNumberOfInstances = false;

        bool _fireAndForgetVFX = false;

        // The name of the bone the Vfx should be attached to
        string _childBoneName = "";

        //The name of the bone that can be used to determine impact times
        string _impactBoneName = "";

        float _startTimeMSOffset = 0;

        bool _orientHorizontally = false;

        //When enabled, the component will cap the instances of VFX at one per frame
        bool _playOnceOnFrame = false;

        bool playedThisFrame = false;

        SkillVfxHandlerComponent skillVFXHandler;

        Dictionary<GameObject, List<GameObject>> spawnedVFXs;

        List<System.Tuple<GameObject, GameObject, GameObject>> stretchedVFXsOnObject = new List<System.Tuple<GameObject, GameObject, GameObject>>();

        NavMeshComponent navMesh;

        GameObjectPool impactVFXPool;

        [PrePoolDynamic("NumberOfInstancesToPool", "MaxNumberOfInstancesToPool", "EnforceMaxNumberOfInstances", false)]
        [TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public string UsedVFXPath
        {
            get { return _usedVFXPath; }
            protected set { _usedVFXPath = value; }
        }

        [TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        [PrePoolDynamic("NumberOfInstancesToPool", "MaxNumberOfInstancesToPool", "EnforceMaxNumberOfInstances", false)]
        public List<string> UsedRandomVFXPaths
        {
            get { return _usedRandomVFXPaths; }
            protected set { _usedRandomVFXPaths = value; }
        }

        [VisibleIf("DoNotUseRandomVFX")]
        [FileNameAttribute("*.tx", "*.*")]
        public string VFXPath
        {
            set { _vfxPath = value; }
        }

        [VisibleIf("UseRandomVFX")]
        [FileNameAttribute("*.tx", "*.*")]
        public List<string> RandomVFXPaths
        {
            set { _randomVFXPaths = value; }
        }

        [FileNameAttribute("*.tx", "*.*")]
        public string PlayerImpactVFXTemplate
        {
            set { playerImpactVFXTemplate = value; }
        }

        [FileNameAttribute("*.tx", "*.*")]
        public string NpcImpactVFXTemplate
        {
            set { npcImpactVFXTemplate = value; }
        }

        public int NumberOfInstancesToPool
        {
            set { _numberOfInstancesToPool = value; }
        }

        public int MaxNumberOfInstancesToPool
        {
            set { _maxNumberOfInstancesToPool = value; }
        }

        public bool FireAndForgetVFX
        {
            set { _fireAndForgetVFX = value; }
        }

        public bool EnforceMaxNumberOfInstances
        {
            set { _enforceMaxNumberOfInstances = value; }
        }

        public string ChildBoneName
        {
            set { _childBoneName = value; }
        }

        public string ImpactBoneName
        {
            set { _impactBoneName = value; }
        }

        public float StartTimeMSOffset
        {
            set { _startTimeMSOffset = value; }
        }

        public bool OrientHorizontally
        {
            set { _orientHorizontally = value; }
        }

        public bool PlayOncePerFrame
        {
            set { _playOnceOnFrame = value ; }
        }

        public bool UseRandomVFX
        {
            set 
            {
                if(_useRandomVFX != value)
                {
                    _useRandomVFX = value;
                }
            }
        }

        /// <summary>
        /// Read by name by the VisibleIf attribute on VFXPath, so renaming it breaks that binding.
        /// </summary>
        bool DoNotUseRandomVFX
        {
            get { return !_useRandomVFX; }
        }

        public bool ScaleVFXWithVisualCharacter
        {
            set { _scaleVFXWithVisualCharacter = value; }
        }

        public bool PlayAtFloorPosition
        {
            set { _playAtFloorPosition = value; }
        }

        public bool UnparentVFXOnStop
        {
            set { _unparentVFXOnStop = value; }
        }

        [Ixtarex.Engine.UI.Diagnostics.Debug("Gameplay")]
        public static bool PlayerImpactOnly
        {
            set { _playerImpactOnly = value; }
        }
        /// <summary>
        /// True from the moment the effect is played until the last animation has finished
        /// Stays true after a StopVFX is called until the effect is completely done, which may be a while after StopVFX is called.
        /// </summary>
        public bool EffectInProgress
        {
            get;
            protected set;
        }

        /// <summary>
        /// Overridable target that OnCreate hands to the skill VFX handler as its owner.
        /// </summary>
        protected virtual GameObject Applier { get { return GameObject; } }

        protected override void OnCreate()
        {
            skillVFXHandler = GameObject.GetNearestComponent<SkillVfxHandlerComponent>();
            if (skillVFXHandler != null)
            {
                skillVFXHandler.owner = Applier;
            }

            // The tracking dictionary exists only when unparenting on stop; otherwise it stays
            // null and the Stop methods return early.
            if (_unparentVFXOnStop)
            {
                spawnedVFXs = new Dictionary<GameObject, List<GameObject>>();
            }

            _usedRandomVFXPaths.Clear();


            // In random mode the first entry is taken, so RandomVFXPaths must contain at least one
            // path or ArgumentOutOfRangeException is thrown.
            _usedVFXPath = _useRandomVFX ? _randomVFXPaths[0] : _vfxPath;
        }

        public override void OnStart()
        {
            navMesh = GameObject.GetNearestComponent<NavMeshComponent>();
        }

        /// <summary>
        /// The impact template comes from the static PlayerImpactOnly flag, not from the used path;
        /// that path only decides stacking.
        /// </summary>
        [ScriptableAttribute]
        public void PlayImpactVFXOnObject(GameObject affectedObject, float scale = 1.0f, Ixtarex.Engine.Vector3? sourcePosition = null)
        {
            //spawn the vfx attached to the affected object
            GameObject vfxGo = SpawnVFX(
                _playerImpactOnly ? playerImpactVFXTemplate : npcImpactVFXTemplate);

            // Parented next to the applier's owner, not under the target, so it does not follow
            // the target's transform; placed once parented (a parent keeps its child's local pose).
            vfxGo.Parent = GameObject.Parent;

            //position VFX on target
            vfxGo.WorldPosition = affectedObject.WorldPosition;
            // Faces from the target toward the source. For a target at (0,0,0) and a source at
            // (5,0,0) the direction is (5,0,0). Without a source, the target's rotation is copied.
            vfxGo.WorldRotation = sourcePosition != null ?
                Quaternion.LookAt(sourcePosition.Value - affectedObject.WorldPosition) :
                affectedObject.WorldRotation;

            float localScale = 1;
            if (_scaleVFXWithVisualCharacter)
            {
                localScale = affectedObject.LocalScale.X;
            }

            // Uniform scale. For example, scale 2 with a target ScaleX of 1.5 gives 3 on every
            // axis; with scaling disabled it gives 2.
            vfxGo.LocalScale = new Ixtarex.Engine.Vector3(scale * localScale, scale * localScale, scale * localScale);


            // Set even when no VfxAnimatorComponent is found; only OnVFXStopped clears it.
            EffectInProgress = true;

            VfxAnimatorComponent vfxAnimator = vfxGo.GetNearestComponent<VfxAnimatorComponent>();
            if (vfxAnimator != null)
            {
                bool stacking = false;
                // Stacking is looked up only when the target already has tracked effects; the
                // first handler entry whose path matches wins.
                if(skillVFXHandler != null && spawnedVFXs != null && spawnedVFXs.ContainsKey(affectedObject))
                {
                    foreach (SkillVfxHandlerComponent.VfxEntry vfxEntry in skillVFXHandler.vfxs)
                    {
                        if(vfxEntry._vfxPath == _usedVFXPath)
                        {
                            stacking = vfxEntry._stacking;
                            break;
                        }
                    }
                }

                // A stacking effect is neither tracked nor started here.
                if(!stacking)
                {
                    if (_unparentVFXOnStop)
                    {
                        List<GameObject> spawnedForAffectedObject;
                        if (spawnedVFXs.TryGetValue(affectedObject, out spawnedForAffectedObject))
                        {
                            spawnedForAffectedObject.Add(vfxGo);
                        }
                        else
                        {
                            spawnedVFXs.Add(affectedObject, new List<GameObject> { vfxGo });
                        }

                        // When its animation ends, the effect removes itself from tracking, which
                        // may clear EffectInProgress.
                        vfxAnimator.AnimationEndedEvent += new Action<VfxAnimatorComponent>((VfxAnimatorComponent) => OnVFXStopped(vfxGo));
                    }

                    vfxAnimator.GameObject.AddComponent(new GameObjectTag { Name = "ImpactVFX" });

                    // With a null delegate, the animator falls back to destroying its own owner
                    // once the effect ends.
                    vfxAnimator.DestroyDelegate = null;
                    vfxAnimator.TriggerStart();	// This plays the animation of the particle effect
                }
            }
        }

        [ScriptableAttribute]
        public void PlayImpactVFXOnAffectedObjects(List<GameObject> affectedObjects, float scale = 1.0f, Ixtarex.Engine.Vector3? sourcePosition = null)
        {
            foreach (GameObject target in affectedObjects)
            {
                PlayImpactVFXOnObject(target, scale, sourcePosition);
            }
        }

        [ScriptableAttribute]
        public void StopVFXOnAffectedObjects(List<GameObject> affectedObjects)
        {
            if (spawnedVFXs == null)
                return;

            for (int i = spawnedVFXs.Count - 1; i >= 0; i--)
            {
                // Every tracked target that appears in affectedObjects has all its spawned effects
                // sent to their end clip.
                if (affectedObjects.Contains(spawnedVFXs.ElementAt(i).Key))
                {
                    foreach (GameObject spawnedVfx in spawnedVFXs.ElementAt(i).Value)
                    {
                        spawnedVfx.GetNearestComponent<VfxAnimatorComponent>().TriggerEnd();
                    }
                }
            }
        }

        [ScriptableAttribute]
        public void StopVFXOnObject(GameObject affectedObject, GameObject vfxInstance = null, bool forceDestroy = false)
        {
            if (spawnedVFXs == null || spawnedVFXs.Count == 0)
                return;

            // A nearby VfxHandlerComponent takes over removal and is keyed by the instance when
            // one is given, otherwise by the target.
            VfxHandlerComponent handler = GameObject.GetNearestComponent<VfxHandlerComponent>();
            if (handler != null)
            {
                handler.Remove((vfxInstance == null) ? affectedObject : vfxInstance, forceDestroy);
            }
            else
            {
                List<GameObject> spawnedVFXList;

                if (spawnedVFXs.TryGetValue(affectedObject, out spawnedVFXList) && spawnedVFXList.Count > 0)
                {
                    // With no specific instance, every effect spawned on the target is ended; null
                    // entries are skipped.
                    if (vfxInstance == null)
                    {
                        for (int i = spawnedVFXList.Count - 1; i >= 0; i--)
                        {
                            if (spawnedVFXList[i] == null)
                                continue;

                            spawnedVFXList[i].GetNearestComponent<VfxAnimatorComponent>().TriggerEnd();
                        }
                    }
                    else
                    {
                        VfxAnimatorComponent animator = vfxInstance.GetComponent<VfxAnimatorComponent>();

                        if (animator != null)
                        {
                            animator.TriggerEnd();
                        }
                    }
                }
            }
        }

        [ScriptableAttribute]
        public void StopVFXAtPosition(GameObject vfxInstance = null)
        {
            // Despite the default, the instance must be non-null and carry a VfxAnimatorComponent.
            vfxInstance.GetComponent<VfxAnimatorComponent>().TriggerEnd();
        }

        [ScriptableAttribute]
        public void StopStretchVFXOnObject(GameObject origin = null, GameObject target = null)
        {
            int listCount = stretchedVFXsOnObject.Count;
            for (int i = listCount - 1; i >= 0; i--)
            {
                var stretchedVFX = stretchedVFXsOnObject.ElementAt(i);
                // A null origin or target acts as a wildcard, so calling with no arguments ends
                // every stretched effect.
                if ((origin == null || stretchedVFX.Item1 == origin) && (target == null || stretchedVFX.Item2 == target))
                {
                    if (stretchedVFX.Item3 == null)
                        continue;

                    stretchedVFX.Item3.GetNearestComponent<VfxAnimatorComponent>().TriggerEnd();

                    stretchedVFX.Item3.Destroy();
                }
            }
        }

        [ScriptableAttribute]
        public void ParentVFXToWorldRoot(GameObject vfxInstance)
        {
            // NoId marks an object that is no longer live.
            if (vfxInstance == null || vfxInstance.Destroyed)
                return;

            vfxInstance.Parent = vfxInstance.World.Root;

            vfxInstance.LocalPosition = new Ixtarex.Engine.Vector3(vfxInstance.LocalPosition.X, vfxInstance.LocalPosition.Y, 0.0f);
        }

        /// <summary>
        /// Plays the effect on the character of the skill effect whose meter filled.
        /// </summary>
        public void ApplyVFX(MeterFilledEventArgs args)
        {
            GameObject character = args.SkillComponent?.Character?.GameObject;
            if (character != null)
            {
                PlayImpactVFXOnObject(character);
            }
        }

        /// <summary>
        /// Ends the effects played on the character of the skill effect whose meter was consumed.
        /// </summary>
        public void RevertVFX(MeterConsumedEventArgs args)
        {
            GameObject character = args.SkillComponent?.Character?.GameObject;
            if (character != null)
            {
                StopVFXOnObject(character);
            }
        }

        /// <summary>
        /// The effect's template instantiated under the level's root; a template missing from the
        /// data paths gives a blank placeholder object.
        /// </summary>
        private GameObject SpawnVFX(string template)
        {
            string file = string.IsNullOrEmpty(template) ? null : GameApplication.FindDataFile(template);
            if (file == null)
            {
                GameObject placeholder = new GameObject(template ?? "VFX");
                placeholder.Parent = World.Root;
                return placeholder;
            }
            using (var stream = System.IO.File.OpenRead(file))
                return World.Instantiate(World.ReadTemplate(stream, file), World.Root);
        }

        private void OnVFXStopped(GameObject vfx)
        {
            // The VFX is removed from every target's list, but the keys stay, so targets whose
            // lists are empty count as finished.
            foreach(List<GameObject> spawnedForAffectedObject in spawnedVFXs.Values)
            {
                if(spawnedForAffectedObject.Contains(vfx))
                {
                    spawnedForAffectedObject.Remove(vfx);
                }
            }

            // EffectInProgress clears only once every tracked list is empty; this holds trivially
            // when nothing is tracked.
            if(spawnedVFXs.Values.All(spawnedForAffectedObject => spawnedForAffectedObject.Count == 0))
            {
                EffectInProgress = false;
            }
        }

        protected virtual void PrePool()
        {
        }

        protected virtual void SelectUsedVFXs()
        {
        }

        protected virtual void SetupVFX(GameObject vfx)
        {
            // Keyed by the spawned effect itself, with an empty list of children.
            spawnedVFXs.Add(vfx, new List<GameObject>());
        }

        /// <summary>
        /// Ensures that vfx is only played once per frame
        /// If this vfx is played again during a single frame, Do Nothing
        /// First frame after the playOncePerFrame = false set, will still run the first time (as PlayOncePerFrame works on the behaviour of frames after the first)
        /// </summary>
        private void HandlePlayOncePerFrame()
        {
            if(_playOnceOnFrame)
            {
                if(playedThisFrame)
                    return;
                else
                {
                    playedThisFrame = true;
                    // Delay 0 schedules the reset for the next frame, so only the first call in a
                    // frame gets through.
                    World.Context.Post(state => playedThisFrame = false, null);
                }

            }
        }
    }
}
