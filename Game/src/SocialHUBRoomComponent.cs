/*
 * Room component for the social hub menu that spawns social characters, swaps in event leaderboard
 * characters and feeds leaderboard and cinematic data to them. OnStart passes an existing player
 * profile to tif, or registers tic with tik when there is none, then raises EnteredSocialHubEvent.
 * OnActivate and OnDeactivate attach and detach the profile handlers, and OnDeactivate also leaves
 * the leaderboard section. EnterMOBALeaderboardSection and ExitMOBALeaderboardSection share
 * charactersToEnable and inLeaderboardSection to hide and later restore the children of cud. The
 * async methods take their cancellation token from rba.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections;

using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Util;
using Ixtarex.Sequences;

using Newtonsoft.Json.Linq;

namespace Game
{
    [Scriptable]
    public partial class SocialHUBRoomComponent : MainMenuRoomComponent, IFastAccess
    {
        /// <summary>
        /// Static, so one value is shared by every instance; the static constructor sets it to
        /// false. When true, LeaderboardDataReceived records the localized rank title as
        /// eventLeaderboardId.
        /// </summary>
        private static bool alwaysOnEventLeaderboard;
        public static bool AlwaysOnEventLeaderboard
        {
            set
            {
                alwaysOnEventLeaderboard = value;
            }
        }

        /// <summary>
        /// Passed to Game.rbd for each leaderboard character's materials and written into the
        /// ColorMultiplier parameter by ApplyGradientMultiplier.
        /// </summary>
        private float leaderboardCharactersGradientMultiplier;
        public float LeaderboardCharactersGradientMultiplier
        {
            set
            {
                leaderboardCharactersGradientMultiplier = value;
            }
        }

        /// <summary>
        /// Set only through this property or IFastAccess token 2. LeaderboardDataReceived fills the
        /// lists returned by rcn instead.
        /// </summary>
        private List<List<NeutralPathNodeComponent>> nodeLists;
        public List<List<NeutralPathNodeComponent>> NodeLists
        {
            set
            {
                nodeLists = value;
            }
        }

        /// <summary>
        /// Copied into every SocialHUBLeaderboardNameComponent this class adds.
        /// </summary>
        private string nameDisplayTemplate;
        [FileNameAttribute("All", "*.tx")]
        public string NameDisplayTemplate
        {
            set
            {
                nameDisplayTemplate = value;
            }
        }

        /// <summary>
        /// Its string form marks event leaderboard objects. Searches use the pattern
        /// leaderboardEventType + "_*", and EnterMOBALeaderboardSection keeps the children whose
        /// names contain it.
        /// </summary>
        private PlayerProfileComponent.EventType leaderboardEventType;
        public PlayerProfileComponent.EventType LeaderboardEventType
        {
            set
            {
                leaderboardEventType = value;
            }
        }

        // scriptable properties
        public List<MatcherComponent.MatcherSocialItem> socialItems;

        // local variables
        private MainCharacterManagerComponent mainCharacterManager;

        /// <summary>
        /// When set, SetMainCamera uses it in place of the base camera choice.
        /// </summary>
        private CameraComponent mainCameraOverride;

        private PlayerPartySpawnerComponent partySpawner;
        /// <summary>
        /// PlayerProfilePropertyChanged forwards "Name" changes to this object's SetNameComponent.
        /// </summary>
        private GameObject playerCharacter; // player character / leaderboard character

        /// <summary>
        /// Replaced by ProfileLoaded. OnActivate and OnDeactivate subscribe and unsubscribe on the
        /// instance it holds at the time of the call.
        /// </summary>
        private PlayerProfileComponent playerProfile;

        /// <summary>
        /// Null while no event leaderboard is loaded, and UnloadEventLeaderboardCharacters clears
        /// it. AddSocialCharacter adds no name component for the player whose name equals it.
        /// </summary>
        private string eventLeaderboardId;
        private List<SocialHUBLeaderboardNameComponent> eventLeaderboardNames;

        // if a character was spawned this frame, we need to wait for it to initialize properly
        // wait for OnPostUpdate for it to become active and run SetName()
        private bool socialCharacterSpawnedThisFrame;

        /// <summary>
        /// True between EnterMOBALeaderboardSection and ExitMOBALeaderboardSection. The async load
        /// checks it after its await.
        /// </summary>
        private bool inLeaderboardSection;

        /// <summary>
        /// Children of cud disabled on entering the leaderboard section. A non-empty list means the
        /// section is already set up, and exiting re-enables these objects and sets the list to
        /// null.
        /// </summary>
        private List<GameObject> charactersToEnable;

        /// <summary>
        /// All three event fields are cleared in OnDeactivate, which drops every outside
        /// subscriber.
        /// </summary>
        private EventHandler<string> enteredLeaderboardSectionEvent;
        private EventHandler exitedLeaderboardSectionEvent;
        private EventHandler enteredSocialHubEvent;

        // SocialHUB room events
        public event EventHandler<string> EnteredLeaderboardSectionEvent
        {
            add
            {
                enteredLeaderboardSectionEvent = (EventHandler<string>) Delegate.Combine(enteredLeaderboardSectionEvent, value);
            }
            remove
            {
                enteredLeaderboardSectionEvent = (EventHandler<string>) Delegate.Remove(enteredLeaderboardSectionEvent, value);
            }
        }

        public event EventHandler ExitedLeaderboardSectionEvent
        {
            add
            {
                exitedLeaderboardSectionEvent = (EventHandler) Delegate.Combine(exitedLeaderboardSectionEvent, value);
            }
            remove
            {
                exitedLeaderboardSectionEvent = (EventHandler) Delegate.Remove(exitedLeaderboardSectionEvent, value);
            }
        }

        public event EventHandler EnteredSocialHubEvent
        {
            add
            {
                enteredSocialHubEvent = (EventHandler) Delegate.Combine(enteredSocialHubEvent, value);
            }
            remove
            {
                enteredSocialHubEvent = (EventHandler) Delegate.Remove(enteredSocialHubEvent, value);
            }
        }

        private System.Random rand;

        /// <summary>
        /// Mandatory for Scriptable Component.
        /// </summary>
        public SocialHUBRoomComponent()
        {
        }

        /// <summary>
        /// Called at the beginning of the Room.
        /// </summary>
        public override void OnStart()
        {
            // The profile steps run only when tia() is false. Either way the hub event is raised
            // afterwards.
            if (!tia())
            {
                PlayerProfileComponent playerProfileComponent = PlayerProfileComponent.Instance;
                if (playerProfileComponent == null)
                {
                    tik.AddEventListener(new EventHandler(tic));
                }
                else
                {
                    tif(playerProfileComponent);
                }
            }
            enteredSocialHubEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Awaits Game.tir, then pairs the node lists of children "CurrentNode_0" and
        /// "CurrentNode_1" through Navigator.AddReversedPairNodeLists; a missing child gives an
        /// empty list. It then steps the rbb enumerator, awaiting Game.tis after every step.
        /// </summary>
        private async void InitAll(PlayerProfileComponent profile)
        {
            CancellationToken ct = rba.GetToken();
            Func<int, List<NeutralPathNodeComponent>> recurring = delegate(int i) {
NeutralPathNodeComponent currentNode = GameObject.GetComponentInChildren<NeutralPathNodeComponent>("CurrentNode_" + i);
return currentNode == null? new List<NeutralPathNodeComponent>(0): currentNode.NodeList;
};
            await Game.tir(ct);
            Navigator.AddReversedPairNodeLists(recurring(0), recurring(1));
            IEnumerator<object> unfurled = rbb(profile, ct);
            while (unfurled.MoveNext()) await Game.tis(ct);
        }

        /// <summary>
        /// Called at the end of the Room.
        /// </summary>
        public override void OnStop()
        {
            // Uses PlayerProfileComponent.Instance at stop time, not the playerProfile field, to
            // detach the profile handlers.
            if (partySpawner != null)
            {
                partySpawner.Stop();
            }

            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            if (profile != null)
            {
                profile.PropertyChanged -= PlayerProfilePropertyChanged;
                profile.RemoveHandler(ProfileComponent.ProfileLoaded, ProfileLoaded);
            }
        }

        /// <summary>
        /// Finds the social item whose RepId matches the profile's rep hero and stops if that
        /// item's RepId is null. Otherwise it destroys the prefab through the "Character"
        /// component's policy and spawns it at the first idle point with that point's rotation.
        /// When the spawn has a graph instance, it applies the rep team outfit and level and
        /// enables rendering of all parts.
        /// </summary>
        private void SpawnRepHero()
        {
            MatcherComponent.MatcherSocialItem item =
            socialItems.Find(x => x.RepId == PlayerProfileComponent.Instance.RepHeroId);
            if (item.RepId == null)
                return;

            int outfitLevel = GameScriptingUtils.GetFaceOffLevel(GameScriptingUtils.GetHeroLevel());

            Log.Info("default rep hero outfit level = " + outfitLevel);

            string outfitId = GameScriptingUtils.GetRepteamOutfitId(GameScriptingUtils.GetRepTeamIndex());

            Component character = Engine.FindFirstComponentByIdentifier("Character");
            character.GetComponentPolicy<CharacterComponent>().DestroyComponentImmediately(item.CharacterPrefab);
            GameObject spawnedRepGO = Engine.SpawnPrefab(item.CharacterPrefab, item.IdlePoints[0]);
            GraphInstanceComponent gic = spawnedRepGO.GetComponent<GraphInstanceComponent>();
            spawnedRepGO.LocalRotation = item.IdlePoints[0].LocalRotation;
            if (gic != null)
            {
                CharacterComponent spawnerCharComponent = spawnedRepGO.GetComponent<CharacterComponent>();
                spawnedRepGO.SetName(item.RepId);
                spawnerCharComponent.ChangeActiveOutfit(outfitId, outfitLevel);
                spawnerCharComponent.EnableRenderOfAllParts(true);
                // This later call wins, so the object ends up named after the player profile
                // rather than the RepId.
                spawnedRepGO.SetName(playerProfile.Name);
            }
        }

        /// <summary>
        /// Called when a room is activated.
        /// A room is activated if it was already loaded, the world is subscribed to receive events from it,
        /// and at least one door of the current activated room is opened leading to the new room.
        /// </summary>
        public override void OnActivate()
        {
            // Subscribes only on the main thread; OnDeactivate unsubscribes without that check.
            if (Engine.IsMainThread())
            {
                playerProfile.PropertyChanged += PlayerProfilePropertyChanged;
                playerProfile.RepHeroChangedEvent += RepHeroChanged;
            }
        }

        /// <summary>
        /// Called when a room is deactivated.
        /// A room is deactivated if another room is activated and the city is unsubscribed to
        /// receive events from the current activated room.
        /// </summary>
        public override void OnDeactivate()
        {
            SoundManagerComponent.PlaySoundTransition(SoundManagerComponent.SoundTransition.SOUND_INTRO_SOCIALHUB);

            playerProfile.PropertyChanged -= PlayerProfilePropertyChanged;
            playerProfile.RepHeroChangedEvent -= RepHeroChanged;

            // ExitMOBALeaderboardSection needs inLeaderboardSection still true to restore the
            // hidden characters, so the flag is reset only after that call.
            socialCharacterSpawnedThisFrame = false;
            ExitMOBALeaderboardSection();
            inLeaderboardSection = false;
            enteredLeaderboardSectionEvent = null;
            enteredSocialHubEvent = null;
            exitedLeaderboardSectionEvent = null;
        }

        private void RepHeroChanged(object sender, EventArgs e)
        {
            // Posted to World.Context so the spawn runs later on that context instead of inside
            // the event raiser's call.
            World.Context.Post(delegate
            {
                SpawnRepHero();
            }, null);
        }

        private void ProfileLoaded(object sender, EventArgs e)
        {
            playerProfile = PlayerProfileComponent.Instance;
        }

        /// <summary>
        /// This function is triggered from a sequence by a 'RunComponentMethodAction'.
        /// </summary>
        [Scriptable]
        public void AddMainCameraOverride(CameraComponent camera)
        {
            mainCameraOverride = camera;
            SetMainCamera();
        }

        /// <summary>
        /// The override camera, when present, takes precedence over the base choice;
        /// ResetMainCameraOverride clears it and reapplies the base choice.
        /// </summary>
        protected override void SetMainCamera()
        {
            if (mainCameraOverride != null)
            {
                World.MainCamera = mainCameraOverride;
            }
            else
            {
                base.SetMainCamera(); //gets camera from current city
            }
        }

        [Scriptable]
        public void ResetMainCameraOverride()
        {
            mainCameraOverride = null;
            SetMainCamera();
        }

        /// <summary>
        /// For each social item, the override is started for the rep team's leader hero.
        /// MatcherComponent.CreateSocialItemGOs then builds the item's objects with its index and
        /// marks each one as not static.
        /// </summary>
        public void InitializeSocialItems(PlayerProfileComponent profile)
        {
            for (int i = 0; i < socialItems.Count; i++)
            {
                var matcherItem = socialItems[i];
                //if rep Team set Hero and Pet levels
                if (matcherItem.RepId == GameScriptingUtils.GetRepTeamHeroLeaderID(GameScriptingUtils.GetRepTeamIndex()))
                {
                    DoOverrideRepHero(ref matcherItem);
                }

                //Create the GameObjects using the Prefabs
                MatcherComponent.CreateSocialItemGOs(matcherItem, i, (x) =>
                {
                    x.transform.IsStatic = false;
                });
            }
        }

        private void stockSocialResult(MatcherComponent.MatcherResult matcherResult)
        {
            Game.saSocialResults.Add(matcherResult);
        }

        /// <summary>
        /// Starts an async task and returns without awaiting it. The task loads the pet XML for the
        /// RepId, sets the rep team pet level, fetches the pawn stats and sets the animation graph
        /// and prefab. It then builds a MatcherResult with pet and animation objects, keeps the pet
        /// and the first two animation objects across loads, and adds the result to
        /// Game.saSocialResults.
        /// </summary>
        private void DoOverrideRepHero(ref MatcherComponent.MatcherSocialItem matcherItem)
        {
            string outfitId = GameScriptingUtils.GetRepteamOutfitId(GameScriptingUtils.GetRepTeamIndex());
            int outfitLv = GameScriptingUtils.GetFaceOffLevel(GameScriptingUtils.GetHeroLevel());
            MatcherComponent.MatcherSocialItem item = matcherItem;

            Func<Task> overrideRepHero = async delegate
            {
                //Target locator
                XmlPawn repPawn = await AssetHelper.LoadXml<XmlPawn>("CDC_Game:Data/Generated/Pet/" + item.RepId + ".xml");
                XmlPawn.PetAttributes petAttributes = new XmlPawn.PetAttributes(repPawn.petProps);
                petAttributes.initialLevel = GameScriptingUtils.GetRepteamHeroPetLevel();
                repPawn.petProps = petAttributes;
                item.PawnStats = await repPawn.Fetch() as PawnComponent;
                await Task.Yield();
                item.PawnStats.CancelLoading();

                //AnimationGraph
                item.AnimationGraph = GameScriptingUtils.GetHeroDefaultAnimationGraph(item.RepId, outfitId);

                //SocialPhotoPrefab
                item.CharacterPrefab = (CDC_Game.GetOutfitData(item.RepId, outfitId) as SocialHUBCharacterManagerComponent.CharacterInfo).Prefabs[0];

                MatcherComponent.MatcherResult result = new MatcherComponent.MatcherResult(item.RepId)
                {
                    pawnData = item.PawnStats,
                    petGO = await CDC_Game.CreatePetGO(item.RepId, outfitId),
                    animationGOs = await CDC_Game.CreateAnimationGOs(item.RepId, outfitId, outfitLv)
                };
                GameObject.DontDestroyOnLoad(result.petGO);
                GameObject.DontDestroyOnLoad(result.animationGOs[0]);
                GameObject.DontDestroyOnLoad(result.animationGOs[1]);

                stockSocialResult(result);
            };
            overrideRepHero();
        }

        // event leaderboard:  hide non-leaderboard chars & increase leaderboard chars gradient

        private async void LoadEventLeaderboardCharacters()
        {
            // Destroys "Characters_Cinematic" if present and awaits Game.rbc. Each object named
            // with the event type prefix is then moved under cud and enabled. It gets a name
            // component loaded for the player's username and the event id, sorting group 4, and
            // the gradient multiplier on each named material that has a layout.
            CancellationToken ct = rba.GetToken();
            GameObject.Find("Characters_Cinematic")?.DestroyObject();
            await Game.rbc(ct);
            // Checked after the await because ExitMOBALeaderboardSection may have run while this
            // method was waiting.
            if (!inLeaderboardSection) return;

            List<SocialHUBLeaderboardNameComponent> nameComponents = new List<SocialHUBLeaderboardNameComponent>();
            foreach (var charGo in GameObject.FindGameObjectsWithName(leaderboardEventType + "_*"))
            {
                charGo.Parent = cud;
                charGo.Enabled = true;
                // add leaderboard name component
                SocialHUBLeaderboardNameComponent nameComponent = charGo.AddComponent<SocialHUBLeaderboardNameComponent>();
                nameComponent.NameDisplayTemplate = nameDisplayTemplate;

                nameComponent.LoadName(PlayerProfileComponent.Instance.FedId.Username, eventLeaderboardId);
                nameComponents.Add(nameComponent);

                charGo.SortingGroup = 4;
                charGo.GetComponentPolicy<CharacterComponent>().MaterialNames.ForEach(delegate(string x) {
MaterialComponent materialComponent = charGo.GetEntityComponentByIdentifierInChildElements<MaterialComponent>(x, true, false);
if (materialComponent != null && materialComponent.MaterialLayout != null)
    Game.rbd(materialComponent.MaterialLayout, leaderboardCharactersGradientMultiplier);
});
            }
            // The list is replaced only here, at the end, so an unload running earlier still sees
            // the previous list.
            eventLeaderboardNames = nameComponents;
        }

        /// <summary>
        /// Clears the event id, detaches every prefixed object from its parent and unloads every
        /// stored name component. On a second call the name list is already null, so only the
        /// detaching is repeated.
        /// </summary>
        private void UnloadEventLeaderboardCharacters()
        {
            eventLeaderboardId = null;

            foreach (var charGo in GameObject.FindGameObjectsWithName(leaderboardEventType + "_*"))
            {
                charGo.DetachFromParent();
            }

            if (eventLeaderboardNames != null)
            {
                eventLeaderboardNames.ForEach(delegate(SocialHUBLeaderboardNameComponent x) {
x.UnloadName();
});
                eventLeaderboardNames = null;
            }
        }

        [Scriptable]
        public void EnterMOBALeaderboardSection()
        {
            // already viewing leaderboards, dont reset
            if (charactersToEnable != null && charactersToEnable.Any()) return;

            //First hide all characters and unhide the ones we need
            charactersToEnable = cud.Children.ToList();

            // we have to persist the event leaderboard characters unless uploading a new time
            for (int i = charactersToEnable.Count - 1; i >= 0; --i)
            {
                // The loop walks from the end so RemoveAt leaves unvisited indices valid. With
                // three children and index 2 removed first, indices 0 and 1 still point at the
                // same objects.
                var characterGO = charactersToEnable[i];
                var nameCstring = characterGO.Name;

                //check if the gameobject is an Event leaderboard gameobject: name contains event_ 
                if (nameCstring.Contains(leaderboardEventType.ToString()))
                {
                    charactersToEnable.RemoveAt(i);
                }
            }

            //Hide Characters
            foreach (var characterGO in charactersToEnable)
            {
                characterGO.Enabled = false;
            }

            // Unloads before setting the flag and loading, so a previous event id and name list
            // are cleared first.
            UnloadEventLeaderboardCharacters();
            inLeaderboardSection = true;
            LoadEventLeaderboardCharacters();
        }

        [Scriptable]
        public void ExitMOBALeaderboardSection()
        {
            // Only inside the section: disables every child of cud, unloads the event characters,
            // then re-parents and enables the children saved on entry. The list and the flag are
            // reset in every case.
            if (inLeaderboardSection)
            {
                //First hide all characters and unhide the ones we need
                List<GameObject> allCharacters = cud.Children.ToList();
                if (allCharacters.Any())
                {
                    foreach (var characterGo in allCharacters)
                    {
                        characterGo.Enabled = false;
                    }
                }

                UnloadEventLeaderboardCharacters();

                foreach (GameObject characterGO in charactersToEnable)
                {
                    characterGO.Parent = cud;
                    characterGO.Enabled = true;
                }
            }

            charactersToEnable = null;
            inLeaderboardSection = false;
        }

        /// <summary>
        /// Handles at most the first 36 social items and awaits ibh for each spawned object before
        /// the next, so spawning is sequential. The rep team leader's level is replaced by its
        /// face-off level. The ibi tasks and character configure tasks are collected and awaited
        /// together at the end.
        /// </summary>
        private async void SpawnSocialHUBCharacters()
        {
            CancellationToken ct = rba.GetToken();
            // initialize core social characters from player profile
            List<Task> list = new List<Task>(0);
            int i;
            //Players
            string outfitId;
            for (i = 0; i < socialItems.Count; i++)
            {
                if (i >= 36)
                {
                    break;
                }

                string heroID = socialItems[i].RepId;
                outfitId = socialItems[i].OutfitId;
                int outfitLevel = socialItems[i].Level;
                var characterName = playerProfile.Name;
                if (heroID == GameScriptingUtils.GetRepTeamHeroLeaderID(GameScriptingUtils.GetRepTeamIndex()))
                {
                    outfitLevel = GameScriptingUtils.GetFaceOffLevel(GameScriptingUtils.GetHeroLevel());
                }

                //Spawner
                Task<GameObject> cloned = ibh(i, heroID, outfitId, outfitLevel, characterName, ct);
                await cloned;
                GameObject target = cloned.Result;
                Func<Task> action = async delegate
{
await ibi(heroID, outfitId, 0);
};
                Task task = action();
                list.Add(task);
                Task task2 = CDC_Game.InvokeCharacterConfigure(target.GetDefaultView() as CharacterComponent, heroID, outfitId);

                list.Add(task2);
            }

            await Task.WhenAll(list);
        }

        /// <summary>
        /// Parents the object under cud in sorting group 4 and names it playerName, or playerName +
        /// "_" + fedId, so "A" and "B" give "A_B". A SetNameComponent is added unless playerName
        /// equals eventLeaderboardId or matches a stored name component's UID. With a fedId it
        /// shows the localized fedId and sets UID; otherwise it shows playerName.
        /// </summary>
        private void AddSocialCharacter(GameObject characterGO, string playerName, string fedId = null)
        {
            //Parent
            characterGO.Parent = cud;
            characterGO.SortingGroup = 4;
            if (fedId != null)
            {
                characterGO.Name = playerName + "_" + fedId;
            }
            else characterGO.Name = playerName;

            if (eventLeaderboardId != playerName)
            {
                bool hasLeaderboardNameComp = false;
                if (eventLeaderboardNames != null)
                {
                    eventLeaderboardNames.ForEach(delegate(SocialHUBLeaderboardNameComponent x) {
hasLeaderboardNameComp = hasLeaderboardNameComp || x.GetUID() == playerName;
});
                }

                if (!hasLeaderboardNameComp)
                {
                    // Don't Add SetName Component when loading Leaderboards
                    SetNameComponent component = characterGO.AddComponent<SetNameComponent>(null);
                    if (fedId != null)
                    {
                        component.UID = playerName;
                        component.SetName(World.Localization.Get(fedId));
                    }
                    else
                    {
                        component.SetName(playerName);
                    }

                    component.IsEnabled = true;
                }
            }
        }

        // profile variables changed and component has to reload the social characters
        private void PlayerProfilePropertyChanged(Component sender, string propertyName)
        {
            // Only "Name" and "RepHero" are handled. A RepHero change here spawns in the same
            // call, while RepHeroChanged posts the spawn to World.Context.
            switch (propertyName)
            {
                case "Name":
                    SetNameComponent setNameComponent = playerCharacter.GetComponent<SetNameComponent>();
                    if (setNameComponent != null)
                        setNameComponent.SetNamePropertyChanged(sender, propertyName);
                    break;
                case "RepHero":
                    SpawnRepHero();
                    break;
            }
        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Maps field-name keys, all at level 0, to the token numbers that SetFastValue switches
        /// on; the two must stay in step.
        /// </summary>
        static SocialHUBRoomComponent()
        {
            alwaysOnEventLeaderboard = false;
            __FastAccessMap = new Dictionary<FastTokenKey, int>
            {
                { new FastTokenKey(0, "alwaysOnEventLeaderboard_0_136"), 0 },
                { new FastTokenKey(0, "leaderboardCharactersGradientMultiplier_0_136"), 1 },
                { new FastTokenKey(0, "nodeLists_0_136"), 2 },
                { new FastTokenKey(0, "nameDisplayTemplate_0_136"), 3 },
                { new FastTokenKey(0, "leaderboardEventType_0_136"), 4 },
                { new FastTokenKey(0, "enteredLeaderboardSectionEvent_0_136"), 5 },
                { new FastTokenKey(0, "exitedLeaderboardSectionEvent_0_136"), 6 },
                { new FastTokenKey(0, "enteredSocialHubEvent_0_136"), 7 }
            };
        }

        /// <summary>
        /// Comment and raw tokens are ignored, and any other non-object token fails the JObject
        /// cast. The loaded and downloading flags are read before SetData, so they describe the
        /// state before this call. After that: already loaded or downloading stops; FINISHED starts
        /// picture downloads; any status other than IDLE stops; IDLE with NoDataLoaded true stops;
        /// otherwise ident.rbq gets the data URL.
        /// </summary>
        private void NeutralChoiceDataReceived(object x)
        {
            JTokenType jTokenType = ((JToken) x).Type;
            if (jTokenType == JTokenType.Comment || jTokenType == JTokenType.Raw)
                return;

            JObject y = (JObject) x;
            bool dataLoaded = NeutralChoiceData.GetDataLoaded();
            bool downloadingData = NeutralChoiceData.GetDownloadingData();
            NeutralChoiceData.SetData(y);
            if (dataLoaded)
            {
                return;
            }

            if (!downloadingData)
            {
                LoadStatus status;
                if ((status = NeutralChoiceData.GetStatus()) == LoadStatus.FINISHED)
                {
                    Log.Info("DATA LOAD FINISHED...");
                    SocialItemManager.DownloadListedPictures();
                    return;
                }

                if (status != LoadStatus.IDLE)
                {
                    return;
                }

                Log.Info("DATA DOWNLOADER IDLE");
                if (NeutralChoiceData.NoDataLoaded())
                {
                    Log.Info("DATA IN MEMORY...");
                    return;
                }

                ident.rbq(NeutralChoiceData.GetURL());
            }
        }

        /// <summary>
        /// Returns early on null JSON or a null username. When an event id is set, a matching
        /// localized rank title stops here, while a different one is unloaded first. The placement
        /// runs through MainThread.Invoke inside a CallScope and yields true on success, or false
        /// after logging an exception.
        /// </summary>
        private async void LeaderboardDataReceived(JObject json)
        {
            if (json == null)
            {
                Log.Error("json == null;Report this to data people.");
                return;
            }

            var uid = PlayerProfileComponent.Instance.FedId.Username;
            if (uid == null)
            {
                Log.Warning("!GetComponent<SocialHUBRoomComponent>().IsActive()...Return.");
                return;
            }

            var rankTitle = World.Localization.Get("IDS_LEADERBOARD_RANK_TITLE_1");
            if (eventLeaderboardId != null)
            {
                //event: if event id already loaded ret;
                if (eventLeaderboardId == rankTitle)
                {
                    Log.Info("Event Data Already Loaded Return.");
                    return;
                }

                //event: si hay otro cargado, lo suelto.
                UnloadEventLeaderboardCharacters();
            }

            //event: setear id actual
            if (alwaysOnEventLeaderboard)
            {
                eventLeaderboardId = rankTitle;
            }

            await Ixtarex.Engine.MainThread.Invoke(delegate
{
using (IDisposable scope = new CallScope())
{
    try
    {
        List<PlayerProfile_Data> data = MatcherData.ParseData(json, GameScriptingUtils.GetPlayerLeaderboardDataKey());
        //event: use eventLeaderboardId
        LeaderboardReader.SetUIDBasedOnVariable(ref uid, GameScriptingUtils.GetLeaderboardDataKey(), eventLeaderboardId, false);
        List<Dictionary<string, PlayerProfile_Data>> uids = new List<Dictionary<string, PlayerProfile_Data>>();
        Dictionary<string, PlayerProfile_Data> item = new Dictionary<string, PlayerProfile_Data>();
        // Adds one single-entry dictionary per social item whose prefab's runtime type is exactly
        // CharacterComponent. It stops at createnamelist.file.Length or 36, whichever comes first.
        // FindSocialContact takes i by ref, so it can move the loop index.
        for (int i = 0; i < socialItems.Count; i++)
        {
            if (i >= createnamelist.file.Length)
            {
                break;
            }

            if (i >= 36)
            {
                break;
            }

            if (socialItems[i].CharacterPrefab != null && socialItems[i].CharacterPrefab.GetType() == typeof(CharacterComponent))
            {
                string obj = playerProfile.Name;
                FindSocialContact(data, out PlayerProfile_Data contact, ref i, ref obj);
                //profile item leaderboard
                item = new Dictionary<string, PlayerProfile_Data>();
                item.Add(Navigator.c, contact);
                //event: save data for characters.
                uids.Add(item);
                continue;
            }

            Log.Info("Invalid Character Profile For Leaderboard");
        }

        // With no parsed entries nothing is placed, but the call still returns true.
        if (data.Count == 0)
        {
            socialCharacterSpawnedThisFrame = false;
            return true;
        }

        var nodeLists = rcn();
        // At most two node lists are filled, each taking half of the entries by integer division.
        // With 7 entries each list takes up to 3, list 0 from offset 0 and list 1 from offset 3,
        // and entry 6 is not placed.
        for (var j = 0; j < nodeLists.Count && j < 2; ++j)
        {
            // fill each character list with player profile data
            var count = Math.Min(nodeLists[j].Count, uids.Count / 2);
            var offset = j * (uids.Count / 2);
            for (var i = 0; i < count; i++)
            {
                // Create Character GameObject
                var characterGO = cud.FindFirstChildByName(leaderboardEventType + "_" + data[offset + i].PlayerName + SocialHUBLeaderboardNameComponent.separator + uids[offset + i][Navigator.c].ID);
                if (characterGO == null)
                {
                    Log.Info("null");
                    continue;
                }

                // add the data from the first player profile to the character
                AddSocialCharacter(characterGO, data[offset + i].PlayerName);
                // move character to its special place
                characterGO.Parent.Enabled = true;
                // The slot now holds the character's "Default" node, so the node list points at
                // the placed characters.
                nodeLists[j][i] = characterGO.GetComponentInChildren<NeutralPathNodeComponent>("Default");
                var nameComponent = characterGO.AddComponent<SocialHUBLeaderboardNameComponent>();
                nameComponent.NameDisplayTemplate = nameDisplayTemplate;
                nameComponent.SetName(data[offset + i]);
                nameComponent.LoadName(uid, eventLeaderboardId);

                characterGO.Enabled = true;
                characterGO.Parent = cud;
                characterGO.SortingGroup = 4;
                characterGO.GetComponentPolicy<CharacterComponent>().MaterialNames.ForEach(delegate(string x) {
MaterialComponent materialComponent = characterGO.GetEntityComponentByIdentifierInChildElements<MaterialComponent>(x, true, false);
if (materialComponent != null && materialComponent.MaterialLayout != null)
    Game.rbd(materialComponent.MaterialLayout, leaderboardCharactersGradientMultiplier);
});
            }
        }

        socialCharacterSpawnedThisFrame = false;
        return true;
    }
    catch (Exception e)
    {
        Log.Error(e.ToString());
    }

    return false;
}
});
        }

        /// <summary>
        /// Finds the first parameter entry named "ColorMultiplier" and writes the whole list back
        /// with a clone of its value, whose resource is the multiplier and enabled. The clone is
        /// appended after index 2 is removed, so it keeps its position only in a three-element
        /// entry. Exceptions go to LogGUI instead of being thrown.
        /// </summary>
        private void ApplyGradientMultiplier(MaterialComponent x)
        {
            try
            {
                List<Variant> list = x.GetPropertyValue<List<Variant>>("Parameters");
                for (int i = 0; i < list.Count; i++)
                {
                    List<Variant> variant = list[i].MapContainer2ListVariant(list);
                    if (variant[1].Get<string>() == "ColorMultiplier")
                    {
                        LayoutVectorParameter layoutVectorParameter =
                        variant[2].Get<LayoutVectorParameter>().Clone();
                        layoutVectorParameter.Resource = leaderboardCharactersGradientMultiplier;
                        layoutVectorParameter.EnableResource = true;
                        variant.RemoveAt(2);
                        variant.Add(layoutVectorParameter);
                        x.SetPropertyValue(
                        "Parameters", Variant.Make(MapContainerUtils.ListVariant2MapContainer(variant)));
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                LogGUI.Log(e);
            }
        }

        /// <summary>
        /// Takes a CharacterInfo that has an id and at least one outfit, using its first prefab and
        /// first outfit. Failing that, it takes an OutfitInfo with a character id, an id and
        /// cinematic data. Either case adds one social item whose only idle point is the cinematic
        /// idle point; any other input adds nothing.
        /// </summary>
        private void AddCinematicSocialItem(object x)
        {
            CharacterInfo heroInfo = x as CharacterInfo;
            OutfitInfo outfitInfo = x as OutfitInfo;
            if (heroInfo != null && heroInfo.HeroID != null && heroInfo.Outfits != null && heroInfo.Outfits.Count > 0)
            {
                Log.Info("Found cinematic data for " + heroInfo.HeroID);
                socialItems.Add(new MatcherComponent.MatcherSocialItem
                {
                    Id = heroInfo.HeroID,
                    CharacterPrefab = heroInfo.Prefabs[0],
                    OutfitId = heroInfo.Outfits[0].ID,
                    Level = heroInfo.DefaultLevel,
                    IdlePoints = new NeutralPathNodeComponent[] { heroInfo.CinematicIdlePoints }
                });
                return;
            }

            if (outfitInfo != null && outfitInfo.CharacterID != null && outfitInfo.ID != null && outfitInfo.Cinematic != null)
            {
                Log.Info("Found cinematic data for " + outfitInfo.CharacterID);
                socialItems.Add(new MatcherComponent.MatcherSocialItem
                {
                    Id = outfitInfo.CharacterID,
                    CharacterPrefab = outfitInfo.Prefabs[0],
                    OutfitId = outfitInfo.ID,
                    Level = outfitInfo.DefaultLevel,
                    IdlePoints = new NeutralPathNodeComponent[] { outfitInfo.CinematicIdlePoints }
                });
            }
        }

        /// <summary>
        /// Token 0 writes the static field, so it changes the value for every instance.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                case 0:
                    alwaysOnEventLeaderboard = (bool) value;
                    break;
                case 1:
                    leaderboardCharactersGradientMultiplier = (float) value;
                    break;
                case 2:
                    nodeLists = (List<List<NeutralPathNodeComponent>>) value;
                    break;
                case 3:
                    nameDisplayTemplate = (string) value;
                    break;
                case 4:
                    leaderboardEventType = (PlayerProfileComponent.EventType) value;
                    break;
                case 5:
                    enteredLeaderboardSectionEvent = (EventHandler<string>) value;
                    break;
                case 6:
                    exitedLeaderboardSectionEvent = (EventHandler) value;
                    break;
                case 7:
                    enteredSocialHubEvent = (EventHandler) value;
                    break;
            }
        }
    }
}
