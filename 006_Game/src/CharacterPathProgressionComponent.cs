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

        private float[] obstacleRatios;

        private GameObject goToFollow;

        private List<NeutralPathNodeComponent> path;
        private float[] nodeRatios;

        private HudComponent hud;
        private MainCharacterManagerComponent mainCharacterManager;

        // update event
        private EventHandler<CharacterPathProgressionEventArgs> characterPathUpdateEvent;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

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
                // A null encounter clears the followed object.
                goToFollow = (value != null? value.Character: null);
            }
        }

        public List<GameObject> Obstacles
        {
            set
            {
                // An empty list is stored as null. The value must not be null, or Any() throws.
                obstaclesToValidate = value;
                if (!obstaclesToValidate.Any())
                {
                    obstaclesToValidate = null;
                }
            }
        }

        /// <summary>
        /// Called at the beginning of the Room.
        /// </summary>
        public override void OnStart()
        {
            if (hud == null)
                hud = Engine.FindFirstObjectByType<HudComponent>();

            // Without a HUD, the rest of start-up is skipped.
            if (hud == null)
            {
                LogGUI.Log("HUD OMG NOT FOUND!!!!!");
                return;
            }

            // The acting character must be a CharacterComponent.
            goToFollow = (hud.GetActingCharacter() as CharacterComponent).GameObject;

            if (path == null)
            {
                path = new List<NeutralPathNodeComponent>(10);
            }

            // The path is built only when empty, from the "Spline" node of each child of
            // PathNodesParent that has a parent. If none qualify, it stays empty.
            if (path.Count == 0)
            {
                LogGUI.Log("populating path...");
                List<GameObject> parents = hud.GetComponentPolicy<NeutralPathNodeComponent>().PathNodesParent.GetChildren();
                if (parents != null && parents.Any())
                {
                    List<NeutralPathNodeComponent> newPath = new List<NeutralPathNodeComponent>(parents.Count);
                    foreach (GameObject child in parents)
                    {
                        NeutralPathNodeComponent component = child.GetEntityComponentByIdentifierInChild<NeutralPathNodeComponent>("Spline", true, false);
                        if (component != null && component.Parent != null)
                        {
                            newPath.Add(component);
                        }
                    }
                    if (newPath.Count > 0)
                        path = newPath;
                }
                LogGUI.Log("# Total segments: " + path.Count);
            }

            // One ratio more than nodes; for example, 10 nodes give 11 slots, all starting at 0.
            nodeRatios = new float[path.Count + 1];

            if (obstaclesToValidate == null || obstaclesToValidate.Count == 0)
            {
                // Runs only when no obstacles were supplied, with delays of 2 and 5 frames.
                ExecuteAfterFrames(2, false, delegate
            {
                tjt = Engine.FindAllObjectsByType<PathProgressionObstacleComponent>()?.ConvertT((x) =>
x.GameObject
);
            });

                ExecuteAfterFrames(5, false, delegate
            {
                van((x) =>
x.gameObjects.Map((y) =>
y
)
            , true);
            });
            }

            mainCharacterManager = (MainCharacterManagerComponent) Engine.FindFirstComponentByIdentifier("OfflineMode");
            OnFlowEvent(new OnFlowEventArgs("OnEnterLevel"));
        }

        /// <summary>
        /// Called after all components have started.
        /// </summary>
        public override void OnPostStart()
        {
            // An obstacle within 0.5 units of a node in tju counts as validated and is removed.
            // After RemoveAt, i-- cancels the i++ so the element that moved into slot i is checked
            // next.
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
                        if (gameObject.DistanceTo(neutralPathNodeComponent.GameObject) <= 0.5f)
                        {
                             LogGUI.Log("Found a match");
                            obstaclesToValidate.RemoveAt(i);
                            i--;
                            break;
                        }

                        j++;
                    }

                    i++;
                }
            }

            (hud.GetActingCharacter() as CharacterComponent).HasReachedEndOfLevelEvent.AddEventListener(delegate(object sender, EventArgs e)
        {
            tkd();
        });

            // Only PawnEvents that exist now get the spawn listener.
            Engine.FindAllObjectsByType<PawnEvents>(
        ).ForEach(delegate(PawnEvents x)
        {
            x.NPCCreatedEvent.AddEventListener(new EventHandler<PawnEventArgs>(PathProgressionCharacterSpawned));
        });
        }

        /// <summary>
        /// Called every frame after the update.
        /// </summary>
        public override void OnPostUpdate()
        {
            mainCharacterManager.ActiveRenderQualityController.Update(path.Count);

            var character = (hud.GetActingCharacter() as CharacterComponent);
            // Node ratio plus the local offset. Speed / 60 * 60 gives Speed back. Example: lambda
            // 0.5, speed 2, radius 0.8 capped to 0.5, totalDistance 600 add 0.5*2*120*0.5/600 =
            // 0.1. The current node must be in path, or IndexOf gives -1.
            float num = nodeRatios[path.IndexOf(character.CurrentNode)] +
            path[character.CurrentNode.GetSegment()] .GetLambdaOnPath((character.GameObject.GetPosition() - character.CurrentNode.WorldPosition), character.GameObject.Look) *
            character.MoveSpeed / 60 * 60 * 120 * MathUtils.Cap(character.UnitToleranceRadius, 0.1f, 0.5f) / totalDistance;
            oauth(0, num, out oau, out oav);
            TouchController.Instance.GetRightTJ().Alpha = MenusUtils.getFloat("TouchController_RightStick_Transparency");
            // oav is 0 outside and after encounters, and the stick-transparency setting during
            // one. Before one, it comes from the followed enemy's progress toward 0.98.
            switch (character.EncounterState)
            {
                case CharacterComponent.EncounterStates.NotInEncounter:
                    oav = 0f;
                    break;

                case CharacterComponent.EncounterStates.BeforeEncounter:
                    num = nodeRatios[path.IndexOf(goToFollow.GetEntityComponentByIdentifierInParent<PawnEvents>().CurrentNode)] + path[goToFollow.GetEntityComponentByIdentifierInParent<PawnEvents>().CurrentNode.GetSegment()].GetLambdaOnPath(goToFollow.GetPosition() - goToFollow.GetEntityComponentByIdentifierInParent<PawnEvents>().CurrentNode.WorldPosition);
                    oauth(num, 0.98f, out oau, out oav);
                    break;

                case CharacterComponent.EncounterStates.DuringEncounter:
                    oav = MenusUtils.getFloat("TouchController_RightStick_Transparency");
                    break;

                case CharacterComponent.EncounterStates.AfterEncounter:
                    oav = 0f;
                    break;
            }

            if (characterPathUpdateEvent != null)
            {
                tkd();
            }

            // Obstacles not matched in OnPostStart are logged on the first update and then
            // dropped.
            if (obstaclesToValidate != null && obstaclesToValidate.Count > 0)
            {
                LogGUI.Log("Could not validate the following obstacles");
                foreach (var go in obstaclesToValidate)
                {
                    LogGUI.Log(go.Entity.ToString());
                }
                obstaclesToValidate = null;
            }
        }

        /// <summary>
        /// Called at the end of the Room.
        /// </summary>
        public override void OnStop()
        {
            foreach (PawnEvents x in Engine.FindAllObjectsByType<PawnEvents>())
            {
                x.NPCCreatedEvent.RemoveEventListener(new EventHandler<PawnEventArgs>(PathProgressionCharacterSpawned));
            }

            PawnEncounterManager.GetInstance().SetActiveState(false);
        }

        /// <summary>
        /// Adds the new enemy's "EnemyCharacter_Spline" node to the path once; repeats only log a
        /// warning. Exceptions are logged.
        /// </summary>
        private void PathProgressionCharacterSpawned(object sender, PawnEventArgs e)
        {
            LogGUI.Log("PathProgressionCharacterSpawned.");
            try
            {
                NpcComponent enemyComponent = e.Pawn.GetComponent<NpcComponent>();
                var enemyGO = enemyComponent.GetEntityComponentByIdentifierInParent<PawnEvents>().GameObject;
                var enemyNode = enemyGO.GetEntityComponentByIdentifierInChild<NeutralPathNodeComponent>("EnemyCharacter_Spline", true);
                // if a new Enemy is instantiated add its node to the path
                if (path.Contains(enemyNode))
                {
                    Logs.LogWarning("Enemy Node is already a obstacle");
                }
                else
                {
                    path.Add(enemyNode);
                }
            }
            catch (Exception E)
            {
                Logs.LogException(E);
            }
        }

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
