/*
 * Shows the aiming markers for a character's skill and works out the point and the characters it
 * aims at. InitMarker spawns one marker object per MarkerType from the configured templates, plus
 * an extra lock-on marker, and keeps them in a list indexed by marker kind. StartSkillTargeting
 * sets the current skill and uses its range as the marker distance. UpdateCursorPosition then
 * turns an input axis into marker positions, rotations and targetPosition, snapping to the grid or
 * raycasting onto the nav mesh. OnUpdate marks characters in range, recolors the skill's marker
 * and tells the input component whether the aim is valid. A skill saved by StopSkillTargeting
 * resumes when the static OnSkillReady event reports it, and a locked target keeps a marker on it
 * until its timer runs out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Runtime.CompilerServices;

using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Templates;
using Ixtarex.Util;
using Math = System.Math;

namespace Game
{
    [Component("Skills/SkillTargeting", false)]
    public partial class SkillTargetingComponent : Component
    {
        /// <summary>
        /// Types of target area markers.
        /// </summary>
        private enum MarkerType
        {
            /// <summary>
            /// A range circle in which a targeted point can be preselected.
            /// </summary>
            RangeCirleMarker,

            /// <summary>
            /// A circle centered in a preselected target point.
            /// </summary>
            CirleAOEMarker,

            /// <summary>
            /// A line with a marker between the chest of the succat and a preselected point.
            /// </summary>
            LineMarker,

            /// <summary>
            /// A cone pointing towards a preselected point.
            /// </summary>
            ConeMarker,

            /// <summary>
            /// An arrow model pointing towards a preselected point.
            /// </summary>
            ArrowMarker,

            /// <summary>
            /// A line with a marker between two sides of the succat and a preselected point.
            /// </summary>
            PerpendicularLineMarker,

            /// <summary>
            /// Not a marker: its value equals the number of kinds above, six, and it bounds the
            /// spawn loop in InitMarker and the list capacity.
            /// </summary>
            MarkerTypeCount
        }

        /// <summary>
        /// Wraps one marker object together with its meshes, read once at construction, and its
        /// optional custom marker component.
        /// </summary>
        private class Marker
        {
            public readonly GameObject GameObject;
            private MeshComponent[] meshes;
            public readonly CustomSkillTargetingMarkerComponent CustomMarker;

            public Marker(GameObject go, CustomSkillTargetingMarkerComponent customMarker = null)
            {
                GameObject = go;
                // Meshes added to the object after this point are not tinted by MarkerColor.
                meshes = System.Linq.Enumerable.ToArray(go.GetComponents<MeshComponent>());
                CustomMarker = customMarker;
                // Runs the setter once so every mesh starts without depth testing, even if no
                // color is set again.
                MarkerColor = Color.White;
            }

            /// <summary>
            /// Write-only; each set also switches depth testing off, so the marker draws over the
            /// scene.
            /// </summary>
            public Color MarkerColor
            {
                set
                {
                    foreach (var mesh in meshes)
                    {
                        mesh.Color = value;
                        mesh.DepthTestEnable = false;
                    }
                }
            }
        }

        /// <summary>
        /// The point the aim last settled on (the area marker's position); the skill manager
        /// hands it to the skill as its target.
        /// </summary>
        internal Vector3 targetPosition;

        public SkillComponent CurrentSkill
        {
            get { return currentSkill; }
            private set { currentSkill = value; }
        }
		private SkillComponent currentSkill;
		private SkillManagerComponent skillManager;

        /// <summary>
        /// Stores the lock. For a non-null target it moves the lock-on marker to the target's torso
        /// bone (or its object) and restarts the countdown that UpdateLockedTargetMarker runs down.
        /// A null value only clears the field and hides nothing.
        /// </summary>
        public ITargetable CurrentLockedTarget
        {
            set
            {
                currentLockedTarget = value;

                if (null != currentLockedTarget)
                {
                    // The bone exists only after InitMarker has spawned the enemy lock marker.
                    // Before that the parenthesis marker is used, and only when the static flag
                    // asks for it.
                    if (null == currentLockedTargetMarkerBone)
                    {
                        if (UseParenthesisAsLockedVFX)
						{
                            currentLockedTargetMarkerParenthesis.GameObject.Enabled = true;
                            currentLockedTargetMarkerParenthesis.GameObject.LocalPosition = LockedVFXBone(value).WorldPosition;
                            if (currentLockedTargetMarkerParenthesis.CustomMarker != null)
                                currentLockedTargetMarkerParenthesis.CustomMarker.OnPositionChanged();
                        }
                    }
                    else
                    {
                        currentLockedTargetMarkerBone.LocalPosition = LockedVFXBone(value).WorldPosition;
                        // Also copies the torso bone's local scale onto the marker bone.
                        currentLockedTargetMarkerBone.LocalScale = LockedVFXBone(value).LocalScale;
                    }

                    currentLockedTargetTimer = lockedTargetDuration;
                }
            }
        }

        /// <summary>
        /// Countdown length, in the units of World.DeltaTime, that each new lock starts from.
        /// </summary>
        public float LockedTargetDuration
        {
            set { lockedTargetDuration = value; }
        }

        /// <summary>
        /// Read by UpdateCurrentMarkerColor; UpdateMarkerColor also reads the valid and invalid
        /// colors to show dead-zone aim.
        /// </summary>
        public Color MarkerValidColor { private get; set; }
        public Color MarkerInvalidColor { private get; set; }
        public Color MarkerLockingColor { private get; set; }

        public Color LockedMarkerColor { private get; set; }

        public Color AllyMarkerColor { private get; set; }

        public Color EnemyMarkerColor { private get; set; }

        private ITargetable currentTarget;
        private ITargetable currentLockedTarget;
        private GameObject currentLockedTargetMarkerBone;
        private float lockedTargetDuration;
        private float currentLockedTargetTimer;
        /// <summary>
        /// The setter moves the DeathEvent handler from the old target's HealthComponent to the new
        /// one's, so only the current target's death unmarks. Both objects need a HealthComponent.
        /// </summary>
        public ITargetable CurrentTarget
        {
            get { return currentTarget; }
            private set
            {
                if (CurrentTarget != null)
                    CurrentTarget.GameObject.GetComponent<HealthComponent>().DeathEvent -= OnCurrentLockedTargetDeath;
                currentTarget = value;
                if (currentTarget != null)
                    currentTarget.GameObject.GetComponent<HealthComponent>().DeathEvent += OnCurrentLockedTargetDeath;
            }
        }

        /// <summary>
        /// Optional; without it, UpdatePosition skips grid snapping and checks nearby characters
        /// instead.
        /// </summary>
        private GridComponent grid;
        /// <summary>
        /// How far ahead of the character the markers are placed: 1 from OnCreate, then the range
        /// of each skill started.
        /// </summary>
        private float markerOffsetDistance;

        private bool isActive;

        /// <summary>
        /// Set by SaveTargeting. OnSkillReady restarts targeting when this skill becomes ready,
        /// then clears both fields.
        /// </summary>
        private SkillComponent savedSkill;
        private ITargetable savedTarget;

        /// <summary>
        /// Set by UpdatePosition when the aimed cell is dead and no nav mesh hit replaced it. It
        /// picks the invalid color and stops marking in OnUpdate.
        /// </summary>
        private bool isInDeadZone;

		private CharacterInputComponent charInput;

		/// <summary>
		/// Adding an item runs TargetAddedToList, which calls MarkTarget; removing one runs
		/// TargetRemovedFromList, which clears every mark through UnmarkTarget.
		/// </summary>
		private ObservableList<ITargetable> currentTargets;
        /// <summary>
        /// Entries 0 to 5 follow MarkerType order unless a custom marker was inserted among them.
        /// The enemy lock marker and markers from AddCustomMarker are appended after them.
        /// </summary>
        private List<Marker> markers;

        /// <summary>
        /// Found by name in InitMarker; UpdateRotation spreads them to either side of the aim.
        /// </summary>
        private GameObject perpendicularLineMarkerLeftBone;
        private GameObject perpendicularLineMarkerRightBone;
        private EmbeddedAnimatorComponent coneAnimator;
        /// <summary>
        /// Shares its object with the area circle marker. MarkTarget and the lock code use it
        /// instead of the circle below when UseParenthesisAsLockedVFX is set.
        /// </summary>
        private Marker currentLockedTargetMarkerParenthesis;
        private Marker currentLockedTargetMarkerCircle;

        private float coneMarkerAnimTime;
        /// <summary>
        /// The arrow template's child named spin, which UpdateRotation turns toward the aim.
        /// </summary>
        private GameObject arrowMarkerBone;
        /// <summary>
        /// The area circle's object; SetTargetAreaPositionOffset and SetTargetAreaDirection write
        /// sequence variables on it.
        /// </summary>
        private GameObject targetPositionMarker;

        /// <summary>
        /// Static, so the choice of lock marker is shared by every instance.
        /// </summary>
        private static bool useParenthesisAsLockedVFX;

        [Debug("Gameplay")]
        public static bool UseParenthesisAsLockedVFX
        {
            get { return useParenthesisAsLockedVFX; }
            set { useParenthesisAsLockedVFX = value; }
        }

        private string currentTargetMarkerAllyTemplate;
        [FileName("*.tx", "*.*")][PrePool(1, 1, false, false)]
        public string CurrentTargetMarkerAllyTemplate
        {
            set { currentTargetMarkerAllyTemplate = value; }
        }

        /// <summary>
        /// Spawned in InitMarker as the circle-style lock marker.
        /// </summary>
        private string currentTargetMarkerEnemyTemplate;
        [FileName("*.tx", "*.*")][PrePool(1, 1, false, false)]
        public string CurrentTargetMarkerEnemyTemplate
        {
            set { currentTargetMarkerEnemyTemplate = value; }
        }

        /// <summary>
        /// True from StartSkillTargeting until HideTargeting.
        /// </summary>
        public bool IsTargeting { get; private set; }

        CharacterComponent character;
        TacticalModeComponent tacticalModeComponent;

        /// <summary>
        /// List handlers are wired before anything can be added. The marker list is only sized
        /// here; InitMarker fills it.
        /// </summary>
        protected override void OnCreate()
        {
            currentTargets = new ObservableList<ITargetable>();
            currentTargets.ItemAdded += TargetAddedToList;
            currentTargets.ItemRemoved += TargetRemovedFromList;

            markerOffsetDistance = 1.0f;
            grid = GameObject.GetComponent<GridComponent>();

            markers = new List<Marker>((int)MarkerType.MarkerTypeCount);

            character = GameObject.GetComponent<CharacterComponent>();
    }

        /// <summary>
        /// RemoveMarkers, called from OnStop and OnDestroy, destroys these objects again and
        /// empties the list.
        /// </summary>
        public override void OnActivate()
        {
            InitMarker();
        }

        public override void OnStart()
        {
            tacticalModeComponent = GameObject.GetComponentInChildren<TacticalModeComponent>(null);

            skillManager = GameObject.GetComponent<SkillManagerComponent>();
            charInput = GameObject.GetComponent<CharacterInputComponent>();
            // Both events are static, so they fire for skills of any character; OnSkillReady
            // filters on savedSkill.
            SkillManagerComponent.OnSkillReady += OnSkillReady;
            SkillEffectComponent.AnySkillFinished += OnAnySkillFinished;

            // Runs the setter again, so a lock assigned before start gets its marker placed now.
            if (currentLockedTarget != null)
                CurrentLockedTarget = currentLockedTarget;
        }

        /// <summary>
        /// Takes the current skill off the skill manager's updates and drops any saved targeting
        /// before destroying the markers.
        /// </summary>
        protected override void OnDestroy()
        {
            skillManager.UnsetUpdateSkill(CurrentSkill);
            savedSkill = null;
            savedTarget = null;
            RemoveMarkers();
        }

        /// <summary>
        /// Only the saved skill restarts targeting; any other ready skill is ignored.
        /// </summary>
        private void OnSkillReady(object sender, EventArgs e)
        {
            var skill = sender as SkillComponent;
            if (savedSkill == skill)
            {
                StartSkillTargeting(savedSkill);
                savedSkill = null;
                savedTarget = null;
            }
        }

        private void OnAnySkillFinished(object sender, SkillComponent finishedSkill)
        {
            //If saved skill has been finished, means that it has been cancelled on purpose
            //so it's not needed to keep it saved. It happens when a queued skill gets cancelled on purpose
            //and a new skill is immediately queued.
            if (sender == savedSkill)
            {
                savedSkill = null;
            }
        }

        /// <summary>
        /// Only sets state; the markers move on the next RefreshAoETarget reset or
        /// UpdateCursorPosition.
        /// </summary>
        public void StartSkillTargeting(SkillComponent skill)
        {
            // Markers and the initial aim sit this far ahead: a skill with range 8 starts its area
            // marker 8 units in front.
            markerOffsetDistance = skill.Range;

            IsTargeting = true;

            CurrentSkill = skill;
        }

        /// <summary>
        /// saveTargeting keeps the skill and target for OnSkillReady; otherwise any saved ones are
        /// dropped. locked keeps the markers and the current skill by skipping HideTargeting.
        /// </summary>
        public void StopSkillTargeting(bool saveTargeting, bool canceled, bool locked)
        {
            if (saveTargeting)
                SaveTargeting();
            else
                DeleteSavedTargeting();

            if (!locked)
            {
                HideTargeting();
            }
        }

        /// <summary>
        /// Destroys every entry, including the enemy lock marker and markers added by
        /// AddCustomMarker.
        /// </summary>
        private void RemoveMarkers()
        {
            foreach (var marker in markers)
            {
                marker.GameObject.Destroy();
            }
            markers.Clear();
        }

        /// <summary>
        /// Shows or hides the marker objects without changing the targeted skill.
        /// </summary>
        public void ShowTargeting(bool show)
        {
            // Walks the whole list, so the lock and custom markers are switched too.
            foreach (var marker in markers)
                marker.GameObject.Enabled = show;
        }

        /// <summary>
        /// Refreshes the area target when a skill is selected (its markers back at their initial
        /// offsets when asked) and drops it when the skill is deselected.
        /// </summary>
        public void RefreshAoETarget(bool select, bool resetPosition)
        {
            if (!select)
            {
                HideTargeting();
                return;
            }

            // Without resetPosition the markers keep their last positions.
            if (resetPosition)
                SetInitialMarkerPosition();
        }

        /// <summary>
        /// Places the area marker at the position the server applied the skill at.
        /// </summary>
        public void SetAoEPosition(Vector3 position)
        {
            // Before InitMarker the list is empty, and the call does nothing.
            if ((int)MarkerType.CirleAOEMarker < markers.Count)
                markers[(int)MarkerType.CirleAOEMarker].GameObject.LocalPosition = position;
        }

        /// <summary>
        /// Set when the server has confirmed the line of sight of a skill applied on a target.
        /// </summary>
        public bool CachedLoS { get; set; }

        /// <summary>
        /// SetClosestTargetFromLine runs before CurrentSkill is cleared because it needs the
        /// skill's range; with no skill it does nothing.
        /// </summary>
        public void HideTargeting()
        {
            IsTargeting = false;

            SetClosestTargetFromLine();
            CurrentSkill = null;
            currentTargets.Clear();
        }

        /// <summary>
        /// The template instantiated ("file:name": the file holds it), not yet under a parent; null
        /// when the template is not found.
        /// </summary>
        private GameObject SpawnTemplate(string template)
        {
            // Only the part before the first colon names the file: "a.tx:root" looks up "a.tx".
            string file = GameApplication.FindDataFile(template?.Split(':')[0]);
            if (file == null)
                return null;
            GameObject go;
            using (var stream = System.IO.File.OpenRead(file))
                go = World.Instantiate(World.ReadTemplate(stream, file), null);
            // Keyed by the full template string, so InitMarker can later tell marker kinds apart
            // by comparing with the configured paths.
            markerTemplates[go] = template;
            return go;
        }

        /// <summary>
        /// The template path a marker object was spawned from; null for an object not spawned here.
        /// </summary>
        private string TemplateOf(GameObject go)
        {
            string template;
            return markerTemplates.TryGetValue(go, out template) ? template : null;
        }

        /// <summary>
        /// Filled only by SpawnTemplate.
        /// </summary>
        private readonly Dictionary<GameObject, string> markerTemplates = new Dictionary<GameObject, string>();

        /// <summary>
        /// Puts the object back at its parent's origin, unrotated and unscaled.
        /// </summary>
        private static void ResetTransform(GameObject go)
        {
            go.LocalPosition = Vector3.Zero;
            go.LocalRotation = Quaternion.Identity;
            go.LocalScale = Vector3.One;
        }

        /// <summary>
        /// Spawns and sets up the markers. It runs on activation and must have run before any
        /// method that indexes markers by kind.
        /// </summary>
        public void InitMarker()
        {
            //Create all the marker gameobjects
            for (int i = 0; i < (int)MarkerType.MarkerTypeCount; ++i)
            {
                // One template path per MarkerType, taken from SkillTargetingConfiguration in enum
                // order.
                var go = SpawnTemplate(SkillTargetingConfiguration.SkillTargetingMarkerTemplatesPath[i]);

                if (GameObject.Parent != null)
                    go.Parent = GameObject;
                else
                    go.Parent = GameObject;

                var customMarker = go.GetComponent<CustomSkillTargetingMarkerComponent>();
                // Looks for an earlier marker whose custom marker has the same group; the new one
                // is inserted Group places after it, so a group-2 match at index 1 puts it at
                // index 3. An insert shifts every later entry off its MarkerType index.
                int customMarkerIndex = markers.FindIndex(x => customMarker != null && x.CustomMarker != null && x.CustomMarker.Group == customMarker.Group);

                if (customMarkerIndex != -1)
                    markers.Insert(customMarkerIndex + customMarker.Group, new Marker(go, customMarker));
                else
                    markers.Add(new Marker(go, customMarker));
            }

            //Setup each marker
            for (int i = 0; i < markers.Count; ++i)
            {
                Marker marker = markers[i];
                // Entries beyond the six kinds take the last path for their name: i = 7 uses index
                // 5.
                int index = Math.Min(i, (int)MarkerType.MarkerTypeCount - 1);

                // For example, a template "a.tx:root" gives the name "SkillTargetingComponent
                // a.tx".
                marker.GameObject.Name = GetType().Name + ' ' + SkillTargetingConfiguration.SkillTargetingMarkerTemplatesPath[index].Split(':')[0];
                // Every marker starts hidden; UpdateCursorPosition, UpdateMarkerColor and
                // MarkTarget show them.
                marker.GameObject.Enabled = false;

                // Custom markers are reset onto this object's origin and skip the template checks
                // below.
                if (marker.CustomMarker != null)
                {
                    ResetTransform(marker.GameObject);

                    switch (marker.CustomMarker.Method)
                    {
                        case CustomMarkerMethod.SetPositionToChest:
                            // The callback moves the marker onto the torso bone's world position
                            // each time the lock code or MarkTarget calls OnPositionChanged.
                            marker.CustomMarker.OnPositionChanged = () =>
                            {
                                if (character != null && character.TorsoBone != null)
                                    marker.GameObject.LocalPosition = character.TorsoBone.WorldPosition;
                            };
                            break;
                        case CustomMarkerMethod.SkillParameterChange:
                            break;
                    }
                    continue;
                }

                // Matched by template string, not by index, so the setup still finds the object
                // after an insert has shifted it.
                if (TemplateOf(marker.GameObject) == SkillTargetingConfiguration.SkillTargetingMarkerTemplatesPath[(int)MarkerType.LineMarker])
                {
                    ResetTransform(marker.GameObject);
                    // Under World.Root the marker no longer follows the character; UpdatePosition
                    // gives it world positions.
                    marker.GameObject.Parent = World.Root;
                    var meshCs = System.Linq.Enumerable.ToArray(marker.GameObject.GetComponents<MeshComponent>());
                    // The line template needs at least two meshes: the first is shown, the second
                    // hidden, and neither is depth tested.
                    meshCs[0].Enabled = true;
                    meshCs[1].Enabled = false;
                    meshCs[0].DepthTestEnable = false;
                    meshCs[1].DepthTestEnable = false;

                }
                else if (TemplateOf(marker.GameObject) == SkillTargetingConfiguration.SkillTargetingMarkerTemplatesPath[(int)MarkerType.ConeMarker])
                {
                    marker.GameObject.Parent = World.Root;
                    ResetTransform(marker.GameObject);

                    coneAnimator = marker.GameObject.GetComponentInChildren<EmbeddedAnimatorComponent>();
                }
                else if (TemplateOf(marker.GameObject) == SkillTargetingConfiguration.SkillTargetingMarkerTemplatesPath[(int)MarkerType.ArrowMarker])
                {
                    marker.GameObject.Parent = World.Root;
                    ResetTransform(marker.GameObject);
                    // First throws when no object is named spin, so the arrow template must
                    // contain one; the same holds for bone_Left and bone_Right below.
                    arrowMarkerBone = marker.GameObject.SelfAndChildren().First(o => o.Name == "spin");
                }
                else if (TemplateOf(marker.GameObject) == SkillTargetingConfiguration.SkillTargetingMarkerTemplatesPath[(int)MarkerType.PerpendicularLineMarker])
                {
                    ResetTransform(marker.GameObject);
                    marker.GameObject.Parent = World.Root;

                    perpendicularLineMarkerLeftBone = marker.GameObject.SelfAndChildren().First(o => o.Name == "bone_Left");
                    perpendicularLineMarkerRightBone = marker.GameObject.SelfAndChildren().First(o => o.Name == "bone_Right");
                }
                else if (i == (int)MarkerType.CirleAOEMarker)
                {
                    currentLockedTargetMarkerParenthesis = new Marker(markers[i].GameObject);
                    currentLockedTargetMarkerParenthesis.MarkerColor = Color.White;
                    currentLockedTargetMarkerParenthesis.GameObject.Enabled = false;
                    currentLockedTargetMarkerParenthesis.GameObject.Parent = World.Root;
                    ResetTransform(currentLockedTargetMarkerParenthesis.GameObject);

                    // Appending lengthens the list during this loop, so the new entry is visited
                    // too; it is renamed and hidden but matches none of the branches.
                    markers.Add(new Marker(SpawnTemplate(currentTargetMarkerEnemyTemplate)));
                    var plm = markers[markers.Count - 1];
                    plm.GameObject.Parent = World.Root;
                    ResetTransform(plm.GameObject);
                    // Orange tint for the circle-style lock marker.
                    plm.MarkerColor = new Color(1f, 0.5f, 0f);

                    // Once this is set, the CurrentLockedTarget setter moves this bone instead of
                    // the parenthesis marker.
                    currentLockedTargetMarkerBone = plm.GameObject.SelfAndChildren().First(o => o.Name == "spin");
                    currentLockedTargetMarkerCircle = plm;
                    currentLockedTargetMarkerCircle.GameObject.Enabled = false;
                    
                    targetPositionMarker = markers[i].GameObject;
                }
            }
        }

        /// <summary>
        /// Puts a marker markerOffsetDistance along the character's facing, relative to its parent;
        /// kinds beyond the list are skipped.
        /// </summary>
        private void OffsetMarker(MarkerType type)
        {
            if ((int)type >= markers.Count)
                return;

            markers[(int)type].GameObject.LocalPosition = (GameObject.WorldRotation * Vector3.Front) * markerOffsetDistance;
        }

        private void SetInitialMarkerPosition()
        {
            // The aim starts where the markers do, ahead of the character.
            targetPosition = GameObject.WorldPosition + (GameObject.WorldRotation * Vector3.Front) * markerOffsetDistance;
            // The cast runs over every entry, so appended and custom markers are offset too.
            for (int i = 0; i < markers.Count; ++i)
                OffsetMarker((MarkerType)(i));
        }

        /// <summary>
        /// Ignores targets already marked and those that are neither enemy nor ally. Otherwise it
        /// adds the target to the list and shows the lock marker chosen by
        /// UseParenthesisAsLockedVFX on the target's torso bone.
        /// </summary>
        public void MarkTarget(ITargetable target)
        {
            if (currentTargets.Contains(target))
                return;

            if (!(SideOf(target) == FactionType.Enemy || SideOf(target) == FactionType.Ally))
                return;

            var lockedMarker = UseParenthesisAsLockedVFX ? currentLockedTargetMarkerParenthesis : currentLockedTargetMarkerCircle;

            //Add to markered targets' list
            currentTargets.Add(target);
            //Move and show the locked marker
            if (lockedMarker == null)
                return;
            lockedMarker.GameObject.LocalPosition = LockedVFXBone(target).WorldPosition;
            // A custom marker's callback runs after the position is set and may move the marker
            // again.
            if (lockedMarker.CustomMarker != null)
                lockedMarker.CustomMarker.OnPositionChanged();
            lockedMarker.GameObject.Enabled = true;
        }

        /// <summary>
        /// Does nothing while CurrentTarget is null; otherwise clears every mark and hides both
        /// lock markers.
        /// </summary>
        public void UnmarkTarget()
        {
            if (CurrentTarget != null)
            {
                currentTargets.Clear();
                if (currentLockedTargetMarkerParenthesis != null)
                    currentLockedTargetMarkerParenthesis.GameObject.Enabled = false;
                if (currentLockedTargetMarkerCircle != null)
                    currentLockedTargetMarkerCircle.GameObject.Enabled = false;
            }
        }
        
        /// <summary>
        /// pos is a 2D input axis. Only the range circle's custom marker, when present, decides
        /// whether aiming updates or the marker hides.
        /// </summary>
        public void UpdateCursorPosition(Vector2 pos)
        {
            int cursorMarkerIndex = (int)MarkerType.RangeCirleMarker;
            if (cursorMarkerIndex >= markers.Count || cursorMarkerIndex < 0)
                return;

            if (markers[cursorMarkerIndex].CustomMarker == null || markers[cursorMarkerIndex].CustomMarker.IsActive)
            {
                GameObject markerGameObject = markers[cursorMarkerIndex].GameObject;
                markerGameObject.Enabled = true;

                UpdatePosition(pos);
                UpdateRotation(pos);
            }
            else
                markers[cursorMarkerIndex].GameObject.Enabled = false;
        }

        /// <summary>
        /// Computes targetPosition from the axis and moves each marker. The line, arrow and cone go
        /// to the aim origin, the range circle and perpendicular line to the character, and the
        /// area circle to the computed point.
        /// </summary>
        private void UpdatePosition(Vector2 pos)
        {
            // Assumes the first three markers exist. The arrow, at index ConeMarker + 1 = 4, is
            // shown only when the list holds more than four entries.
            markers[(int)MarkerType.RangeCirleMarker].GameObject.Enabled = true;
            markers[(int)MarkerType.CirleAOEMarker].GameObject.Enabled = true;
            markers[(int)MarkerType.LineMarker].GameObject.Enabled = true;
            if (markers.Count > (int)MarkerType.ConeMarker + 1)
                markers[(int)MarkerType.ConeMarker + 1].GameObject.Enabled = true;
            
            //Calculate position
            Vector3 direction = new Vector3(pos.X, 0.0f, -pos.Y);
            // The axis maps onto the ground with Y flipped to -Z: pos (0.6, 0.8) and a distance of
            // 5 give an offset of (3, 0, -4).
            Vector3 offset = direction.Normalized * markerOffsetDistance;
            Vector3 cursorPosition;


            int cursorMarkerIndex = (int)MarkerType.RangeCirleMarker;
            if (cursorMarkerIndex < markers.Count)
            {
                // An inactive range marker stops here, leaving targetPosition and every marker
                // where they were.
                if (!markers[cursorMarkerIndex].GameObject.Active)
                    return;

                // Read before the write below moves this marker to GameObject.WorldPosition, so it holds
                // the character position from the previous call.
                cursorPosition = markers[cursorMarkerIndex].GameObject.LocalPosition;
            }
            else
                cursorPosition = GameObject.WorldPosition;

            //By default use offset position
            Vector3 position = cursorPosition + offset;

            if (grid != null)
            {
                // WorldToCell returns fractional cell coordinates; x and z are those values
                // rounded to whole cells.
                Vector2 cell = grid.WorldToCell(position);
                isInDeadZone = grid.IsDead(new Cell(cell));

                //Calculate grid coordinates
                int x = (int)Math.Round(cell.X);
                int z = (int)Math.Round(cell.Y);

                //In case of dead cell
                if (isInDeadZone)
                {
                    // A dead cell falls back to a screen raycast (the main camera's ray through pos,
                    // near to far, onto the level's nav mesh). On a hit the aim is valid again;
                    // otherwise it stays invalid at the offset point.
                    CameraComponent camera = World.MainCamera;
                    NavMeshComponent navMesh = World.Root.GetComponent<NavMeshComponent>(true);
                    Vector3 hit;
                    if (camera != null && navMesh != null && NavMeshComponent.Raycast(camera.ScreenToWorldPoint(pos, camera.Near), camera.ScreenToWorldPoint(pos, camera.Far), out hit, navMesh))
                    {
                        position = hit;
                        isInDeadZone = false;
                    }
                }
                else
                {
                    //Update position with the grid position, effectively aligning the marker
                    position.X = position.X - x + cell.X;
                    position.Z = position.Z - z + cell.Y;
                }

                //Insert Y-value for the point as provided by the grid
                position.Y = grid.GetValue(new CellFace(cell, CellEdge.Center));
            }
            else
            {
                // Without a grid, only the first character yielded within 5 units is checked. It
                // is removed from the marked list when its direction from the character lies
                // within about 18 degrees (dot above 0.95) of the direction toward a point one
                // unit along the pointer's camera ray, and added otherwise.
                CameraComponent camera = World.Root.GetComponent<CameraComponent>(true);
                foreach (ITargetable currentTarget in CharacterPoolComponent.CurrentCharacterPoolComponent.FindCharactersInRadius(GameObject.WorldPosition, 5.0f))
                {
                    if (Vector3.Dot((currentTarget.GameObject.WorldPosition - GameObject.WorldPosition).Normalized,
                                    ((camera.GameObject.LocalRotation * new Vector3(pos.X, -pos.Y, 1.0f)).Normalized + camera.GameObject.LocalPosition - GameObject.WorldPosition).Normalized) > .95f)
									currentTargets.Remove(currentTarget);
					else
						currentTargets.Add(currentTarget);

                    break;
                }

                // With a lock, single-target and directional skills pull the point toward the
                // locked target, but at most one unit from the aim origin: a target 4 units away
                // gives 1, one 0.5 away gives 0.5.
                if (currentLockedTarget != null)
                {
                    if (CurrentSkill.TargetType == SkillComponent.SkillTargetType.SingleTarget)
                        position = cursorPosition + (position = currentLockedTarget.GameObject.WorldPosition - cursorPosition).Normalized * Math.Min(position.Length, position.Normalized.Length);
                    else if (CurrentSkill.TargetType == SkillComponent.SkillTargetType.Directional)
                        position = cursorPosition + (position = currentLockedTarget.GameObject.WorldPosition - cursorPosition).Normalized * Math.Min(position.Length, position.Normalized.Length);
                }
            }

            markers[(int)MarkerType.LineMarker].GameObject.LocalPosition = cursorPosition;
            markers[(int)MarkerType.ArrowMarker].GameObject.LocalPosition = cursorPosition;
            markers[(int)MarkerType.ConeMarker].GameObject.LocalPosition = cursorPosition;
            markers[(int)MarkerType.RangeCirleMarker].GameObject.LocalPosition = GameObject.WorldPosition;
            markers[(int)MarkerType.CirleAOEMarker].GameObject.LocalPosition = position;

            markers[(int)MarkerType.PerpendicularLineMarker].GameObject.LocalPosition = GameObject.WorldPosition;

            if (currentLockedTargetMarkerParenthesis != null)
                currentLockedTargetMarkerParenthesis.GameObject.LocalPosition = cursorPosition;

            if (targetPositionMarker != null)
                targetPositionMarker.LocalPosition = cursorPosition;

            // Only the computed point is kept in targetPosition; the markers above use the other
            // positions.
            targetPosition = position;
        }

        /// <summary>
        /// Turns the markers, the character's look morpheme and the cone orientation toward the
        /// aim. position is the range marker's unless a target is locked.
        /// </summary>
        private void UpdateRotation(Vector2 pos)
        {
            float angle;
            float dirAngle;
            Vector3 direction;

            //Center marker at targeting position
            Vector3 position;
            int cursorMarkerIndex = (int)MarkerType.RangeCirleMarker;
            if (cursorMarkerIndex < markers.Count && currentLockedTarget == null)
            {
                if (!markers[cursorMarkerIndex].GameObject.Active)
                    return;

                position = markers[cursorMarkerIndex].GameObject.LocalPosition;
            }
            else
                position = GameObject.WorldPosition;

            if (CurrentSkill != null && CurrentSkill.TargetType == SkillComponent.SkillTargetType.Directional && currentLockedTarget != null)
            {
                // The small subtraction keeps the vector from being zero when the target stands
                // exactly on the character.
                direction = ((currentLockedTarget.GameObject.WorldPosition
                         - GameObject.WorldPosition
                         - new Vector3(.0001f, 0, .0001f)).Normalized);
            }
            else
            {
                // With any input device connected, the passed axis is used; otherwise the input
                // component's last axis.
                if (InputManager.ConnectedDevices.Any())
                    direction = new Vector3(pos.X, 0.0f, -pos.Y);
                else
                {
                    CharacterInputComponent cic = GameObject.GetComponent<CharacterInputComponent>();
                    direction = cic.ActiveDeviceLastAxis;
                }

                // A zero direction falls back to the negated facing vector.
                if (direction.LengthSq == 0)
                    direction = -(GameObject.WorldRotation * Vector3.Front);
            }

            //Calculate angle
            angle = (float)Math.Atan2(direction.X, direction.Z) * Angle.Rad2Deg;
            // Atan2(X, Z) measures from +Z toward +X, and the wrap maps the result into 0..360:
            // direction (-1, 0, 0) gives -90, then (-90 + 360) % 360 = 270.
            dirAngle = (angle % 360f + 360f) % 360f;
            Quaternion r = Quaternion.FromAngleAxis(Angle.FromDegrees(dirAngle), Vector3.Up);

            //Use calculated one for the directional kind of morphemes
            var directionCleanMorpheme = GameObject.GetComponentInChildren<DirectionCleanMorphemeComponent>();
            // A clean-direction morpheme takes the raw vector. Failing that, a look-at morpheme
            // gets the unwrapped angle, which can be negative.
            if (directionCleanMorpheme != null)
            {
                directionCleanMorpheme.Direction = direction;
            }
            else
            {
                //Update rotation of the bone
                var directionalLookatMorpheme = GameObject.GetComponentInChildren<DirectionalLookatMorphemeComponent>();
                if (directionalLookatMorpheme != null)
                    directionalLookatMorpheme.StartLookat(angle, true, false);
            }

            //Update marker rotation
            markers[(int)MarkerType.LineMarker].GameObject.LocalRotation = Quaternion.FromAngleAxis(Angle.FromDegrees(90), Vector3.Right) * r;
            markers[(int)MarkerType.RangeCirleMarker].GameObject.LocalRotation = r;
            markers[(int)MarkerType.CirleAOEMarker].GameObject.LocalRotation = r;
            markers[(int)MarkerType.ArrowMarker].GameObject.LocalRotation = r;
            markers[(int)MarkerType.ConeMarker].GameObject.LocalRotation = r;

            markers[(int)MarkerType.PerpendicularLineMarker].GameObject.LocalRotation = r;

            if (currentLockedTargetMarkerParenthesis != null)
                currentLockedTargetMarkerParenthesis.GameObject.LocalRotation = r;

            //Rotate cone with the user's input
            Vector2 posToInputAxisDifference = new Vector2(pos.X, pos.Y) - charInput.ActiveDeviceLastAxis.Sizzle.XZ.Normalized;
            if (character!= null)
                character.ConesFloatingConeOrientationFloat = posToInputAxisDifference.Y * Angle.Rad2Deg / 360.0f * Angle.Pi2;
            if(null != tacticalModeComponent)
                tacticalModeComponent.ConesFloatingConeOrientationFloat = posToInputAxisDifference.Y * Angle.Rad2Deg / 360.0f * Angle.Pi2;
            
            //Center and rotate the model corresponding to the arrow marker
            if (arrowMarkerBone != null)
            {
                Vector3 arrowDirection = (position - GameObject.WorldPosition).Normalized;
                arrowDirection.Y = 0.0f;

                // Skipped for a zero direction. This always happens with a lock, because position
                // then equals GameObject.WorldPosition.
                if (arrowDirection.LengthSq > 0.0f)
                    arrowMarkerBone.LocalRotation = Quaternion.LookAt(-arrowDirection);
            }

            //Center and rotate the models corresponding to the perpendicular line marker
            if (perpendicularLineMarkerLeftBone != null)
            {
                // Crossing the last axis with Up gives the horizontal sideways direction; the
                // bones sit 0.4 units to each side, 0.8 apart.
                Vector3 markerOffset = Vector3.Cross(charInput.ActiveDeviceLastAxis.Normalized, Vector3.Up) * .4f;

                perpendicularLineMarkerLeftBone.LocalPosition = -markerOffset;
                perpendicularLineMarkerRightBone.LocalPosition = markerOffset;
            }
        }

        /// <summary>
        /// The skill's TargetMarker value minus one is its marker index, so value 0 selects none
        /// and value 3 selects the line marker at index 2. That marker gets the valid or invalid
        /// color and the other active markers white. The range circle keeps its colors when it is
        /// the skill's own marker.
        /// </summary>
        private void UpdateMarkerColor()
        {
            int currentMarkerIndex = CurrentSkill != null ? (int)CurrentSkill.SkillData.TargetMarker - 1 : -1;
            Color color = isInDeadZone ? MarkerInvalidColor : MarkerValidColor;

            for (int index = 0; index < markers.Count; ++index)
            {
                if (markers[index].CustomMarker == null || markers[index].CustomMarker.IsActive)
                {
                    if (currentMarkerIndex != (int)MarkerType.RangeCirleMarker || index != (int)MarkerType.RangeCirleMarker)
                    {
                        foreach (var mesh in markers[index].GameObject.GetComponents<MeshComponent>())
                        {
                            mesh.Color = index == currentMarkerIndex ? color : Color.White;
                        }
                    }
                }
            }

            // Only the skill's own marker is switched on here; the others keep their state.
            if (currentMarkerIndex >= 0 && currentMarkerIndex < markers.Count)
                markers[currentMarkerIndex].GameObject.Enabled = true;
        }

        /// <summary>
        /// Single-target skills never show the invalid color. This needs a current skill whose
        /// TargetMarker is at least 1.
        /// </summary>
        public void UpdateCurrentMarkerColor(bool isValid, bool isLocking)
        {
            if(isValid || CurrentSkill.TargetType == SkillComponent.SkillTargetType.SingleTarget)
                markers[(int)CurrentSkill.SkillData.TargetMarker - 1].MarkerColor = isLocking ? MarkerLockingColor : MarkerValidColor;
            else
                markers[(int)CurrentSkill.SkillData.TargetMarker - 1].MarkerColor = MarkerInvalidColor;
        }

        /// <summary>
        /// Each custom marker under this object forwards the tick to the first SkillEffectComponent
        /// among its parents; First throws when there is none.
        /// </summary>
        public override void OnConstantUpdate()
        {
            foreach(var customMarker in GameObject.GetComponentsInChildren<CustomSkillTargetingMarkerComponent>())
                customMarker.GameObject.Parents.SelectMany(o => o.Components.OfType<SkillEffectComponent>()).First().OnTargetingUpdate();
        }

        /// <summary>
        /// While targeting outside a dead zone it marks and recolors; inside one it unmarks and
        /// reports invalid. It hides targeting whenever no skill is set and runs the lock countdown
        /// every frame.
        /// </summary>
        public override void OnUpdate()
        {
            if (IsTargeting)
            {
                if (!isInDeadZone)
                {
                    int cursorMarkerIndex = (int)MarkerType.RangeCirleMarker;

                    if (cursorMarkerIndex >= 0 && cursorMarkerIndex < markers.Count)
                    {
                        bool isValid = true;
                        // Marking runs only for single-target skills whose range marker is built
                        // in or whose custom marker is active.
                        if (CurrentSkill.TargetType == SkillComponent.SkillTargetType.SingleTarget && (cursorMarkerIndex >= markers.Count || markers[cursorMarkerIndex].CustomMarker == null ||
                            markers[cursorMarkerIndex].CustomMarker.IsActive || cursorMarkerIndex == -1))
                        {
                            // Marks only the first character yielded within TargetRange.
                            foreach (ITargetable currentTarget in CharacterPoolComponent.CurrentCharacterPoolComponent.FindCharactersInRadius(GameObject.WorldPosition, CurrentSkill.Range))
                            {
                                MarkTarget(currentTarget);
                                break;
                            }
                        }

                        UpdateMarkerColor();
                        // In this branch, self-targeted skills always report an invalid target.
                        charInput.CurrentTargetIsValid = isValid && CurrentSkill.TargetType != SkillComponent.SkillTargetType.Self;
                    }
                    else SetClosestTargetFromLine();
                }
                else
                {
					UnmarkTarget();
                    charInput.CurrentTargetIsValid = false;
                }
            }

            // Without a skill, HideTargeting only resets the flag and clears the marked list.
            if (CurrentSkill == null)
            {
                HideTargeting();
            }

            UpdateLockedTargetMarker();
        }

        /// <summary>
        /// The lock marker follows the target every frame while the timer counts down by DeltaTime;
        /// at zero or below, the marker hides and the lock drops. A duration of 2 at DeltaTime 0.5
        /// counts 1.5, 1, 0.5, 0, and the fifth frame hides it.
        /// </summary>
        private void UpdateLockedTargetMarker()
        {
            if (currentLockedTarget != null)
            {
                if (UseParenthesisAsLockedVFX)
                {
                    if (currentLockedTargetMarkerParenthesis != null)
                    {
                        if (currentLockedTargetMarkerParenthesis.CustomMarker != null)
                            currentLockedTargetMarkerParenthesis.CustomMarker.OnPositionChanged();
                        else
                            currentLockedTargetMarkerParenthesis.GameObject.WorldPosition = LockedVFXBone(currentLockedTarget).WorldPosition;
                    }

                    if (currentLockedTargetTimer <= 0.0f)
                    {
                        currentLockedTargetMarkerParenthesis.GameObject.Enabled = false;
                        currentLockedTarget = null;
                    }
                    else currentLockedTargetTimer -= World.DeltaTime;
                }
                else
                {
                    if(currentLockedTargetMarkerCircle != null)
                    {
                        if (currentLockedTargetMarkerCircle.CustomMarker != null)
                            currentLockedTargetMarkerCircle.CustomMarker.OnPositionChanged();
                        else
                            currentLockedTargetMarkerCircle.GameObject.WorldPosition = LockedVFXBone(currentLockedTarget).WorldPosition;
                    }

                    if (currentLockedTargetTimer <= 0.0f)
                    {
                        currentLockedTargetMarkerCircle.GameObject.Enabled = false;
                        currentLockedTarget = null;
                    }
                    else currentLockedTargetTimer -= World.DeltaTime;
                }
            }
        }

        /// <summary>
        /// Markers are destroyed first; the locked target is then put into the marked list and the
        /// lock dropped.
        /// </summary>
        public override void OnStop()
        {
			RemoveMarkers();

            if (null != currentLockedTarget)
            {
                MarkTarget(currentLockedTarget);
                currentLockedTarget = null;
            }
        }

        /// <summary>
        /// Called from HideTargeting before the skill is cleared, and from OnUpdate when the range
        /// marker is not built.
        /// </summary>
        private void SetClosestTargetFromLine()
        {
            if (CurrentSkill == null)
                return;

            // Marks the first character yielded within range.
            foreach (ITargetable currentTarget in CharacterPoolComponent.CurrentCharacterPoolComponent.FindCharactersInRadius(GameObject.WorldPosition, CurrentSkill.Range))
            {
                MarkTarget(currentTarget);
                break;
            }
        }

        /// <summary>
        /// Takes the angle of the first parent CharacterInputComponent's last axis, in degrees, as
        /// a yaw on top of this object's rotation and applies it to the skill's marker. First
        /// throws when no parent has that component.
        /// </summary>
        public void SetMarkerRotation()
        {
            ApplyRotation(CurrentSkill, GameObject.LocalRotation * Quaternion.FromAngleAxis(Angle.FromDegrees(
                GameObject.Parents.SelectMany(o => o.Components.OfType<CharacterInputComponent>()).First().ActiveDeviceLastAxis.Sizzle.XZ.Normalized.Angle * Angle.Rad2Deg), Vector3.Up));
        }

        /// <summary>
        /// Turns the skill's own target marker to the rotation.
        /// </summary>
        private void ApplyRotation(SkillComponent skill, Quaternion rotation)
        {
            if (skill == null)
                return;
            // Uses the same TargetMarker-minus-one index as UpdateMarkerColor, so TargetMarker
            // must be at least 1.
            markers[(int)skill.SkillData.TargetMarker - 1].GameObject.LocalRotation = rotation;
        }

        /// <summary>
        /// The bone a lock-on marker sits on: the character's torso bone, else the target's object.
        /// </summary>
        private static GameObject LockedVFXBone(ITargetable target)
        {
            return (target as CharacterComponent)?.TorsoBone ?? target.GameObject;
        }

        /// <summary>
        /// The side of the target's faction: enemy or ally of the player, else none.
        /// </summary>
        private static FactionType SideOf(ITargetable target)
        {
            // Any other targetable type counts as none, so MarkTarget ignores it.
            FactionComponent faction = target is CharacterComponent character ? character.Faction : (target as DestructibleComponent)?.Faction;
            return faction != null ? faction.Type : FactionType.None;
        }

        /// <summary>
        /// Kept until OnSkillReady reports the same skill, DeleteSavedTargeting runs, or
        /// OnAnySkillFinished reports it as the sender.
        /// </summary>
        public void SaveTargeting()
        {
            savedSkill = CurrentSkill;
            savedTarget = CurrentTarget;
        }

        public void DeleteSavedTargeting()
        {
            savedSkill = null;
            savedTarget = null;
        }

        public void SetTargetAreaPositionOffset(Vector3 offset)
        {
            // Needs InitMarker to have run and a SequenceComponent whose sequence reads a Vector3 variable
            // named "Offset".
            targetPositionMarker.GetComponentInChildren<SequenceComponent>().SetVariable("Offset", offset);
        }

        /// <summary>
        /// Same requirements as SetTargetAreaPositionOffset, with a variable named Direction.
        /// </summary>
        public void SetTargetAreaDirection(Vector3 direction)
        {
            targetPositionMarker.GetComponentInChildren<SequenceComponent>().SetVariable("Direction", direction);
        }

        /// <summary>
        /// Subscribed through the CurrentTarget setter; a death clears every mark, not only this
        /// target's.
        /// </summary>
        void OnCurrentLockedTargetDeath(object sender, DamageReceivedEventArgs e)
        {
            UnmarkTarget();
        }

        private void UpdateMarker()
        {
            UpdateMarkerColor();
        }

        /// <summary>
        /// Creates the list when it does not exist yet. The marker is appended rather than grouped,
        /// and parented under this object so OnConstantUpdate finds it.
        /// </summary>
        internal void AddCustomMarker(CustomSkillTargetingMarkerComponent customMarker)
        {
            if (markers == null)
                markers = new List<Marker>((int)MarkerType.MarkerTypeCount);

            markers.Add(new Marker(customMarker.GameObject, customMarker));
            markers[markers.Count - 1].GameObject.Parent = GameObject;
        }



        private void TargetAddedToList(IndexedListItemArgs<ITargetable> e)
        {
            MarkTarget(e.Item);
        }

        private void TargetRemovedFromList(IndexedListItemArgs<ITargetable> e)
        {
            UnmarkTarget();
        }
    }
}
