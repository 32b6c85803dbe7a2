/*
 * Tracks how far the followed character has moved along a path of NeutralPathNodeComponent nodes,
 * and lets subscribers follow that progress through CharacterPathProgressionUpdateEvent. OnStart
 * finds the HUD and the followed character, builds the path when it is empty and sizes nodeRatios
 * from it. When no obstacles were supplied, it also posts two deferred tasks to World.Context.
 * OnPostStart drops each supplied obstacle that lies near an entry of tju and hooks the fight-over
 * and pawn-spawned events, and OnStop unhooks the pawn-spawned handlers. Each OnPostUpdate
 * computes a progress value, then sets oav by encounter state and calls tkd when handlers are
 * attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Logs;

namespace Game
{
    [KeepInHeadlessMode(false)]
    [Component("Util/CharacterPathProgression", false)]
    internal partial class CharacterPathProgressionComponent : Component, ICharacterPathProgression, IFastAccess
    {
        // observer variables
        private List<GameObject> obstaclesToValidate;

        /// <summary>
        /// Assigned only through IFastAccess token 1 in this class.
        /// </summary>
        private float[] obstacleRatios;

        /// <summary>
        /// Set from Encounter, then overwritten in OnStart with the main character manager's
        /// followed character. It is read only in the BeforeEncounter case of OnPostUpdate.
        /// </summary>
        private GameObject goToFollow;

        private List<NeutralPathNodeComponent> path;
        /// <summary>
        /// Sized in OnStart to one more slot than path has, so a 10-node path gives 11 entries.
        /// OnPostUpdate indexes it by the current node's position in path.
        /// </summary>
        private float[] nodeRatios;

        private HudComponent hud;
        private MainCharacterManagerComponent mainCharacterManager;

        // update event
        private EventHandler<CharacterPathProgressionEventArgs> characterPathUpdateEvent;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Handlers are combined into characterPathUpdateEvent. OnPostUpdate calls tkd only while
        /// at least one handler is attached.
        /// </summary>
        public event EventHandler<CharacterPathProgressionEventArgs> CharacterPathProgressionUpdateEvent
        {
            add
            {
                characterPathUpdateEvent = (EventHandler<CharacterPathProgressionEventArgs>) Delegate.Combine(characterPathUpdateEvent, value);
            }
            remove
            {
                characterPathUpdateEvent = (EventHandler<CharacterPathProgressionEventArgs>) Delegate.Remove(characterPathUpdateEvent, value);
            }
        }

        public EncounterComponent Encounter
        {
            set
            {
                // A null encounter clears goToFollow; otherwise the encounter's Character object
                // is followed.
                goToFollow = (value != null? value.Character: null);
            }
        }

        public List<GameObject> Obstacles
        {
            set
            {
                obstaclesToValidate = value;
                // An empty list is stored as null, so later null-or-empty checks treat both the
                // same.
                if (!obstaclesToValidate.Any())
                {
                    obstaclesToValidate = null;
                }
            }
        }

        /// <summary>
        /// The right thumbstick's transparency while the character is in an encounter
        /// (template-set).
        /// </summary>
        public float RightStickTransparency { get; set; }

        /// <summary>
        /// Called at the beginning of the Room.
        /// </summary>
        public override void OnStart()
        {
            // The HUD lookup runs only while none is cached. If none is found the rest of OnStart
            // is skipped, which leaves path and nodeRatios unset.
            if (hud == null)
                hud = World.Root.GetComponent<HudComponent>(true);

            if (hud == null)
            {
                Log.Debug("HUD OMG NOT FOUND!!!!!");
                return;
            }

            goToFollow = (World.Root.GetComponent<MainCharacterManagerComponent>(true).CharacterFollowed as CharacterComponent).GameObject;

            if (path == null)
            {
                path = new List<NeutralPathNodeComponent>(10);
            }

            // The path is built only when empty, so a list supplied through IFastAccess token 3 is
            // kept as it is.
            if (path.Count == 0)
            {
                Log.Debug("populating path...");
                // Every sibling of the first NeutralPathNodeComponent's object is a candidate.
                // Each one contributes its "Spline" node only when that node exists and has a
                // parent.
                List<GameObject> parents = World.Root.GetComponent<NeutralPathNodeComponent>(true).GameObject.Parent.Children.ToList();
                if (parents != null && parents.Any())
                {
                    List<NeutralPathNodeComponent> newPath = new List<NeutralPathNodeComponent>(parents.Count);
                    foreach (GameObject child in parents)
                    {
                        NeutralPathNodeComponent component = child.GetComponentInChildren<NeutralPathNodeComponent>("Spline");
                        if (component != null && component.GameObject.Parent != null)
                        {
                            newPath.Add(component);
                        }
                    }
                    // When no candidate qualifies, the existing empty list is kept.
                    if (newPath.Count > 0)
                        path = newPath;
                }
                Log.Debug("# Total segments: " + path.Count);
            }

            nodeRatios = new float[path.Count + 1];

            // These run later on World.Context, not inside OnStart. The first stores in tjt the
            // objects of every PathProgressionObstacleComponent under the root.
            if (obstaclesToValidate == null || obstaclesToValidate.Count == 0)
            {
                World.Context.Post(delegate
            {
                tjt = World.Root.GetComponentsInChildren<PathProgressionObstacleComponent>(true)?.Select((x) =>
x.GameObject
).ToList();
            }, null);

                World.Context.Post(delegate
            {
                van((x) =>
x.gameObjects.Map((y) =>
y
)
            , true);
            }, null);
            }

            // Taken from the "OfflineMode" child, separately from the manager used to find the
            // followed character.
            mainCharacterManager = (MainCharacterManagerComponent) World.Root.GetComponentInChildren<MainCharacterManagerComponent>("OfflineMode");
            EventManager.SendMessage(this, "OnEnterLevel");
        }

        /// <summary>
        /// Called after all components have started.
        /// </summary>
        public override void OnPostStart()
        {
            // Each supplied obstacle is checked against every node in tju, and the first node
            // within 0.5 units removes it. The i-- cancels the following i++, so the element that
            // slid into slot i is checked next. Obstacles left over are logged in the next
            // OnPostUpdate.
            if (obstaclesToValidate != null && obstaclesToValidate.Count > 0)
            {
                int i = 0;
                while (i < obstaclesToValidate.Count)
                {
                    GameObject gameObject = obstaclesToValidate[i];
                    int j = 0;
                    while (j < tju.Count)
                    {
                        NeutralPathNodeComponent neutralPathNodeComponent = tju[j];
                        if (Vector3.Distance(gameObject.WorldPosition, neutralPathNodeComponent.GameObject.WorldPosition) <= 0.5f)
                        {
                             Log.Debug("Found a match");
                            obstaclesToValidate.RemoveAt(i);
                            i--;
                            break;
                        }

                        j++;
                    }

                    i++;
                }
            }

            // Every fight-over event calls tkd, whether or not handlers are attached to the
            // progress event.
            FightManagerComponent.Instance.FightOverEvent += (delegate(object sender, FightOverEventArgs e)
        {
            tkd();
        });

            // OnStop removes these handlers with a new delegate for the same method. Delegate
            // removal matches by target and method, so the removal still works.
            World.Root.GetComponentsInChildren<EncounterComponent>(true
        ).ToList().ForEach(delegate(EncounterComponent x)
        {
            x.PawnSpawnedEvent += new EventHandler<PawnEventArgs>(PathProgressionCharacterSpawned);
        });
        }

        /// <summary>
        /// Called every frame after the update.
        /// </summary>
        public override void OnPostUpdate()
        {
            // The followed character is read from the manager each frame, not from goToFollow.
            var character = (World.Root.GetComponent<MainCharacterManagerComponent>(true).CharacterFollowed as CharacterComponent);
            // Combines the ratio stored for the current node's index with the lambda the node's
            // segment gives for the character's offset and facing. This is scaled by move speed
            // and the radius clamped to 0.1..0.5 (a radius of 0.8 counts as 0.5), then divided by
            // totalDistance.
            float num = nodeRatios[path.IndexOf(character.CurrentNode)] +
            path[character.CurrentNode.GetSegment()] .GetLambdaOnPath((character.GameObject.WorldPosition - character.CurrentNode.GameObject.WorldPosition), character.GameObject.WorldRotation * Vector3.Front) *
            character.MoveSpeed / 60 * 60 * 120 * Ixtarex.Engine.Math.Clamp(character.GetRadius(), 0.1f, 0.5f) / totalDistance;
            oauth(0, num, out oau, out oav);
            // The right stick alpha is reset to the template value every frame, before the state
            // switch.
            TouchController.Instance.GetRightTJ().Alpha = RightStickTransparency;
            // Only DuringEncounter sets oav to RightStickTransparency, while NotInEncounter and
            // AfterEncounter zero it. BeforeEncounter recomputes num from goToFollow's node and
            // offset without the speed scaling, and passes it to oauth with 0.98.
            switch (character.EncounterState)
            {
                case CharacterComponent.EncounterStates.NotInEncounter:
                    oav = 0f;
                    break;

                case CharacterComponent.EncounterStates.BeforeEncounter:
                    num = nodeRatios[path.IndexOf(goToFollow.GetComponent<CharacterComponent>().CurrentNode)] + path[goToFollow.GetComponent<CharacterComponent>().CurrentNode.GetSegment()].GetLambdaOnPath(goToFollow.WorldPosition - goToFollow.GetComponent<CharacterComponent>().CurrentNode.GameObject.WorldPosition);
                    oauth(num, 0.98f, out oau, out oav);
                    break;

                case CharacterComponent.EncounterStates.DuringEncounter:
                    oav = RightStickTransparency;
                    break;

                case CharacterComponent.EncounterStates.AfterEncounter:
                    oav = 0f;
                    break;
            }

            if (characterPathUpdateEvent != null)
            {
                tkd();
            }

            // Obstacles still unmatched after OnPostStart are logged once; setting the list to
            // null stops the logging on later frames.
            if (obstaclesToValidate != null && obstaclesToValidate.Count > 0)
            {
                Log.Debug("Could not validate the following obstacles");
                foreach (var go in obstaclesToValidate)
                {
                    Log.Debug(go.ToString());
                }
                obstaclesToValidate = null;
            }
        }

        /// <summary>
        /// Called at the end of the Room.
        /// </summary>
        public override void OnStop()
        {
            foreach (EncounterComponent x in World.Root.GetComponentsInChildren<EncounterComponent>(true))
            {
                x.PawnSpawnedEvent -= new EventHandler<PawnEventArgs>(PathProgressionCharacterSpawned);
            }

            // Marks the pawn encounter manager inactive when the room ends.
            PawnEncounterManager.GetInstance().SetActiveState(false);
        }

        /// <summary>
        /// Appends the spawned pawn's "EnemyCharacter_Spline" node to path unless it is already
        /// there. Any exception from the lookups is logged instead of reaching the code that raised
        /// the event.
        /// </summary>
        private void PathProgressionCharacterSpawned(object sender, PawnEventArgs e)
        {
            Log.Debug("PathProgressionCharacterSpawned.");
            try
            {
                CharacterComponent enemyComponent = e.Pawn.GetComponent<CharacterComponent>();
                var enemyGO = enemyComponent.GameObject;
                var enemyNode = enemyGO.GetComponentInChildren<NeutralPathNodeComponent>("EnemyCharacter_Spline");
                // if a new Enemy is instantiated add its node to the path
                if (path.Contains(enemyNode))
                {
                    Log.Warning("Enemy Node is already a obstacle");
                }
                else
                {
                    path.Add(enemyNode);
                }
            }
            catch (Exception E)
            {
                Log.Error(E.ToString());
            }
        }

        /// <summary>
        /// Token numbers follow the field declaration order, and unknown tokens are ignored. A
        /// value of the wrong type throws InvalidCastException.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                case 0:
                    obstaclesToValidate = (List<GameObject>) value;
                    break;

                case 1:
                    obstacleRatios = (float[]) value;
                    break;

                case 2:
                    goToFollow = (GameObject) value;
                    break;

                case 3:
                    path = (List<NeutralPathNodeComponent>) value;
                    break;

                case 4:
                    nodeRatios = (float[]) value;
                    break;

                case 5:
                    hud = (HudComponent) value;
                    break;

                case 6:
                    mainCharacterManager = (MainCharacterManagerComponent) value;
                    break;

                case 7:
                    characterPathUpdateEvent = (EventHandler<CharacterPathProgressionEventArgs>) value;
                    break;
            }
        }
    }
}
