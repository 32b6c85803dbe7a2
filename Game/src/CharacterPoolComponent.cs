using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Util;
using Ixtarex.Templates;

namespace Game
{
    public static class CharacterVisualUtil
    {
        static bool useLowEndCharactersInActionPhase = false;

        internal static bool UseLowEndCharactersInActionPhase { set { useLowEndCharactersInActionPhase = value; } }
    }

    [Component("Util/Character Pool")]
    internal class CharacterPoolComponent : Component
    {
        #region CLASS_DECLARATION
        class EncounterData
        {
            List<WaveData> waves;

            public List<WaveData> Waves { set { waves = value; } }
        }

        class WaveData
        {
            WaveComponent.WaveCompletionCondition completionCondition;
            List<CharacterPoolData> charactersSpawned;

            public WaveComponent.WaveCompletionCondition CompletionCondition { set { completionCondition = value; } }
            public List<CharacterPoolData> CharactersSpawned { set { charactersSpawned = value; } }
        }

        public class PrePoolInfo
        {
            string templateName;
            int prePoolCount;
            [Choice("HeroID_StringValues")]
            public string TemplateName { set { templateName = value; } }
            public int PrePoolCount { set { prePoolCount = value; } }

            public static Dictionary<string, string> HeroID_StringValues
            {
                get
                {
                    Dictionary<string, string> choices = new Dictionary<string, string>();
                    foreach (HeroData h in GameDatabase.Instance.Heroes)
                    {
                        choices.Add(h.Name, h.HeroID);
                    }
                    return choices;
                }
            }
        }
        #endregion

        int maxPoolInstance = 200;
        bool recycleEntireCharacters = true;

        Dictionary<string, List<GameObject>> recycledCharacters = new Dictionary<string, List<GameObject>>();
        GameObject charactersGO;
        List<PrePoolInfo> characterToRePool = new List<PrePoolInfo>();
        static int MaxNumberOfFreeInstancePerTemplateName = 2;

        public int MaximumNumberOfPooledVisualInstances { set { maxPoolInstance = value; } }
        public bool RecycleEntireCharacters { set { recycleEntireCharacters = value; } }
        public List<PrePoolInfo> CharactersToPrePool { set { characterToRePool = value; } }
        public static int MaxiumPoolInstance { set { MaxNumberOfFreeInstancePerTemplateName = value; } }

        /// <summary>
        /// Debug switch: the characters use their low-end visuals in the action phase once the
        /// pool has warmed up.
        /// </summary>
        [Debug("Characters")]
        public static bool EnableLowEndCharacters { get; set; }

        /// <summary>
        /// The running level's character pool, or null.
        /// </summary>
        public static CharacterPoolComponent CurrentCharacterPoolComponent { get; private set; }

        protected override void OnCreate()
        {
            CurrentCharacterPoolComponent = this;
        }

        protected override void OnDestroy()
        {
            if (CurrentCharacterPoolComponent == this)
                CurrentCharacterPoolComponent = null;
        }

        /// <summary>
        /// The live characters of the level within radius of the position.
        /// </summary>
        public List<CharacterComponent> FindCharactersInRadius(Vector3 position, float radius)
        {
            float radiusSq = radius * radius;
            return World.Root.GetComponentsInChildren<CharacterComponent>()
                .Where(c => !c.IsDead && Vector3.DistanceSq(c.Position, position) <= radiusSq).ToList();
        }

        /// <summary>
        /// The nearest live character within range that is not of the given faction, or null.
        /// </summary>
        public CharacterComponent FindFirstOtherFactionCharacterInRange(Vector3 position, float range, FactionComponent faction)
        {
            return FindCharactersInRadius(position, range).Where(c => c.Faction != faction)
                .OrderBy(c => Vector3.DistanceSq(c.Position, position)).FirstOrDefault();
        }

        public override void OnPostStart()
        {
            if (World.Root.GetComponent<GameplayComponent>(true) != null)
                World.Root.GetComponent<GameplayComponent>(true).OnLevelStarted += (sender, e) => StartPrePoolPlayersCharacters();
        }

        public override void OnPostUpdate()
        {
        }

        private void PrePoolCharacterVisualTemplates()
        {
            PrePoolCharacters();
        }

        private void PrePoolCharacters()
        {
            if (charactersGO == null && World.Root.Find("Characters") != null)
                charactersGO = World.Root.Find("Characters");

            if (EnableLowEndCharacters)
            {
                CharacterVisualUtil.UseLowEndCharactersInActionPhase = true;
            }

            if (charactersGO == null)
                return;

            int count = 0;
            foreach (GameObject go in charactersGO.Children)
            {
                if (go.Template != null && go.GetComponent<IRecyclableCharacterComponent>(true) != null)
                {
                    go.Enabled = false;

                    if (recycledCharacters.ContainsKey(go.Template.Name.Name))
                        recycledCharacters[go.Template.Name.Name].Add(go);
                    else
                    {
                        recycledCharacters.Add(go.Template.Name.Name, new List<GameObject>(new GameObject[]{ go }));
                    }

                    count++;
                }
            }
#if UNITY_EDITOR || TEST_AUTO

            Ixtarex.Log.Info("CharacterPoolComponent.PrePoolCharacters: " + count + " recyclable characters warmed up for instance reuse");

#endif

            if (EnableLowEndCharacters)
            {
                CharacterVisualUtil.UseLowEndCharactersInActionPhase = true;
            }
        }

        public void StartPrePoolPlayersCharacters()
        {
            World.Context.Post(_ => PrePoolPlayersCharacters(), null);
        }

        private void PrePoolPlayersCharacters()
        {
            Ixtarex.Log.Info("CharacterPoolComponent.PrePoolPlayersCharacters-" + new Util.ApplicationRole(World).IsMultiplayerServer + " " + (MultiplayerComponent.Get()?.MyPlayer != null && MultiplayerComponent.Get().MyPlayer.Profile.CurrentTeam.Champions.Any(x => x != null) ? MultiplayerComponent.Get().MyPlayer.Profile.CurrentTeam.Champions.Where(x => x != null).Select(x => x.Hero.HeroID).Aggregate((x, y) => x + "," + y) : ""));
            if (MultiplayerComponent.Get()?.MyPlayer != null)
            {
                foreach (HeroHolder hero in MultiplayerComponent.Get().MyPlayer.Profile.CurrentTeam.Champions.Where(x => x != null))
                {
                    Ixtarex.Log.Info("CharacterPoolComponent.PrePoolPlayersCharacters-" + new Util.ApplicationRole(World).IsMultiplayerServer + " " + hero.Hero.UniqueID + ", " + hero.Hero.HeroID);

                    string heroTemplateName = hero.Hero.HeroID;

                    if (recycledCharacters.ContainsKey(heroTemplateName))
                        for (int i = 0; i < 2; i++)
                            Instantiate(heroTemplateName, heroTemplateName + "Instance" + i);

                    PlayerComponent mythFaction = null;

                    if (hero is MythHeroHolder)
                    {
                        HeroData mythHero = GameDatabase.Instance.Heroes.FirstOrDefault(h => h.HeroID == hero.Hero.HeroID);
                        mythFaction = MultiplayerComponent.Get()?.MyPlayer;

                        var go = Instantiate(heroTemplateName, heroTemplateName + "Instance-MythTest-" + mythHero.HeroID);
                        if (mythFaction != null)
                            go.GetComponent<CharacterComponent>().SetFaction(mythFaction, mythFaction.Faction);

                        go.GetComponent<MultiSkillProviderComponent>().ChangeSkillTreeForSkillProvider(0, mythHero);

                        if (mythFaction != null)
                            World.Root.GetComponent<SynchronizationComponent>(true)?.AllowSynchronization(go, true);
                    }
                    else
                    {
                        List<PlayerComponent> playerList = MultiplayerComponent.Get().Players.ToList();
                        for (int i = 0; i < playerList.Count(); i++)
                        {
                            mythFaction = playerList[i];

                            var go = Instantiate(heroTemplateName, heroTemplateName + "Instance-MythTest-" + mythFaction.UniqueID);
                            go.GetComponent<CharacterComponent>().SetFaction(mythFaction, mythFaction.Faction);
                            World.Root.GetComponent<SynchronizationComponent>(true)?.AllowSynchronization(go, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The template of that name instantiated under the pool, named as given and left
        /// inactive until it is reused; null when the template is not found.
        /// </summary>
        private GameObject Instantiate(string templateName, string name)
        {
            string file = GameApplication.FindDataFile(templateName);
            if (file == null)
                return null;
            GameObject instance;
            using (var stream = System.IO.File.OpenRead(file))
                instance = World.Instantiate(World.ReadTemplate(stream, file), GameObject);
            instance.Name = name;
            instance.Enabled = false;
            return instance;
        }
    }
}
