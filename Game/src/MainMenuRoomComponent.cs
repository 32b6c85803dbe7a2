/*
 * Runs one menu room in the scene. It shows or hides the room and its camera among all the menu
 * rooms found at creation. It spawns hero models at fixed slots and drives their animation, outfit
 * and effects, and it swaps the background either as an image on a material or as one of several
 * child scenes. OnCreate sizes two per-slot arrays from SpawnPositions, and every spawn, unspawn,
 * animation, rotation or offset call indexes those arrays by slot. A spawn cancels the slot's
 * pending spawn, destroys the slot's old character, loads the new one and raises
 * SpawnedCharacterAtPositionEvent once the character is placed. OnCreate must run before the other
 * calls, and OnStart before the background, spawn and camera animation calls, since they set up
 * the arrays, services, background material and animator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using GameObject = Ixtarex.Engine.GameObject;

namespace Game
{
    [Scriptable]
    [Component("UI/Main Menu Room", false)]
    [KeepInHeadlessMode(false)]
    public class MainMenuRoomComponent : Component, IFastAccess
    {
        #region Public

        /// <summary>
        /// How the room's background is shown: Image writes a texture and an offset to the banner
        /// material, while Scene enables one BackgroundScenes entry and hides the rest.
        /// </summary>
        public enum RoomBackgroundType
        {
            Image,
            Scene
        }

        public RoomBackgroundType BackgroundType
        {
            private get { return backgroundType; }
            set { backgroundType = value; }
        }

        /// <summary>
        /// Slot anchors. Their count fixes NumberOfPositions in OnCreate, and a spawned character
        /// copies the local position and rotation of the anchor at its slot index; setting this
        /// after OnCreate doesn't resize the slot arrays.
        /// </summary>
        public List<GameObject> SpawnPositions { private get; set; }

        /// <summary>
        /// Values of zero or below are replaced by 10 in OnStart.
        /// </summary>
        public float CharacterRotationSpeed { private get; set; }

        /// <summary>
        /// Fixed in OnCreate. Valid slot indexes run from 0 to NumberOfPositions - 1, and any other
        /// index throws when the slot arrays are read.
        /// </summary>
        public int NumberOfPositions { get; private set; }

        /// <summary>
        /// Prefixed with an underscore in OnCreate to form the material parameter that receives the
        /// texture; for example "Blur" becomes "_Blur".
        /// </summary>
        public string BackgroundImageParameterName { private get; set; }

        /// <summary>
        /// Prefixed the same way, so "OffsetY" gives "_OffsetY", the material parameter that
        /// receives the vertical offset.
        /// </summary>
        public string OffsetParameterName { private get; set; }

        /// <summary>
        /// Read only when BackgroundType is Scene; ChangeBackgroundScene looks entries up by Name,
        /// and the first entry is the one shown at start.
        /// </summary>
        public List<BackgroundScene> BackgroundScenes { private get; set; }

        /// <summary>
        /// When set, characters spawned outside the simplified Chinese language get their hero's
        /// element forced onto skin and VFX; in that language, with effects off, all character VFX
        /// in the room go to RegisterOnly. Both are read from the MainMenuRoomComponent on the
        /// room's object.
        /// </summary>
        public bool DefaultRoom { private get; set; }
        
        /// <summary>
        /// Read only in the simplified Chinese language with character effects off: on a
        /// non-default room it puts VFX managers on the Hud3d layer instead of RegisterOnly.
        /// </summary>
        public bool SpawnWorldSpaceCharacterVFX { private get; set; }

        /// <summary>
        /// ORed into the spawned character's EnableMenuShaders, so true turns menu shaders on even
        /// when the template has them off.
        /// </summary>
        public bool OverrideRepHero { private get; set; }
        
        public bool UseMenusShaders { private get; set; }
        
        /// <summary>
        /// The UI's parameters the room reads by name (the menu's background image), set by the
        /// template.
        /// </summary>
        public Dictionary<string, string> UIParameters { private get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Objects of the rooms recorded by OnActivate and SetAsCurrent; DeactivateRoom disables
        /// all of them and starts a new list. Each of those calls appends every room again, so the
        /// list can hold repeats until it is reset.
        /// </summary>
        public List<GameObject> RoomObjects { private get { return roomObjects; } set { roomObjects = value; } }

        /// <summary>
        /// Raised once a spawn completes, after the character is parented, placed and stored in its
        /// slot; spawns that return null don't raise it.
        /// </summary>
        [Scriptable]
        public event EventHandler<SpawnedCharacterAtPositionEventArgs> SpawnedCharacterAtPositionEvent;

        /// <summary>
        /// Where the main camera stands when the menus show this room; the orientation is kept
        /// when none is given.
        /// </summary>
        public CameraPlacement Camera { get; set; } = new CameraPlacement();

        /// <summary>
        /// The room's instance in the scene: its object while the room is shown, null otherwise.
        /// </summary>
        public GameObject Instance
        {
            get { return GameObject != null && GameObject.Enabled ? GameObject : null; }
        }

        /// <summary>
        /// The background image, and its vertical offset, the menus show behind the room.
        /// </summary>
        public string Background
        {
            set
            {
                background = value;
                ChangeBackgroundImage(background, backgroundOffsetY);
            }
        }

        public float BackgroundOffsetY
        {
            set
            {
                backgroundOffsetY = value;
                ChangeBackgroundImage(background, backgroundOffsetY);
            }
        }
        #endregion

        #region Not SerializeFields
        private RoomBackgroundType backgroundType;

        /// <summary>
        /// Every character whose spawn ran to completion; UnspawnCharacterAt removes its entry.
        /// </summary>
        private List<GameObject> characterList;

        // characters spawned at each position and the pending spawn operations per position
        private GameObject[] spawnedCharacters;
        /// <summary>
        /// A slot is nulled when its spawn is replaced or unspawned, and when the spawn ends
        /// TrackSpawnAsync clears it only if it still holds that spawn's own source.
        /// </summary>
        private CancellationTokenSource[] cancellationTokenSources;

        private float timer;

        private string backgroundImageNameVec4;
        private string backgroundOffsetNameVec4;

        private List<BackgroundScene> backgroundScenes;
        private BackgroundScene currentBackgroundScene;

        private bool usedForCC;

        private bool isAlreadyActive;
        private bool isShowingDialog;
        private bool isShowingReputation;
        
        private List<GameObject> roomObjects = new List<GameObject>();
        /// <summary>
        /// The world's main camera, taken in OnStart and OnActivate; it is enabled when the room is
        /// shown and disabled in OnDeactivate.
        /// </summary>
        private CameraComponent camera;

        /// <summary>
        /// First EmbeddedAnimatorComponent under the room, found in OnStart; when it is null the
        /// camera animation calls do nothing.
        /// </summary>
        private EmbeddedAnimatorComponent cameraAnimator;

        /// <summary>
        /// Set only when a PlayerProfileBannerComponent is found under the room;
        /// ChangeBackgroundImage writes to it, so it must be set before a background is changed.
        /// </summary>
        private Material backgroundMaterial;

        private GameDatabase gameDatabase;
        private OutfitDataComponent outfitDataComponent;
        private MorphemeSystemComponent morphemeSystem;

        /// <summary>
        /// Callback of the latest PlayCameraAnimation call, run when its clip ends; a new call
        /// replaces it.
        /// </summary>
        private Action cameraAnimatorCallback;

        /// <summary>
        /// Every MainMenuRoomComponent under the world root, gathered once in OnCreate; used to
        /// hide all rooms before this one is shown.
        /// </summary>
        private MainMenuRoomComponent[] allRooms;

        /// <summary>
        /// Last path and offset given through Background and BackgroundOffsetY; each setter resends
        /// both values, so setting one keeps the other.
        /// </summary>
        private string background;
        private float backgroundOffsetY;
        #endregion

        #region Component life-cycle

        protected override void OnCreate()
        {
            backgroundImageNameVec4 = "_" + BackgroundImageParameterName;
            backgroundOffsetNameVec4 = "_" + OffsetParameterName;

            backgroundScenes = new List<BackgroundScene>();

            // A null SpawnPositions gives zero slots, so every slot call then throws on the empty
            // arrays.
            NumberOfPositions = SpawnPositions != null ? SpawnPositions.Count : 0;

            characterList = new List<GameObject>();
            spawnedCharacters = new GameObject[NumberOfPositions];
            cancellationTokenSources = new CancellationTokenSource[NumberOfPositions];
            // The rooms are known before the room is first activated, which comes before its start.
            allRooms = World.Root.GetComponentsInChildren<MainMenuRoomComponent>(true).ToArray();
        }

        public override void OnStart()
        {
            if (CharacterRotationSpeed <= 0.0f)
            {
                CharacterRotationSpeed = 10.0f;
            }

            // Finds the banner material before any background can be changed.
            GetRendererAndMaterialForImageBackground();

            SetMainCamera();

            cameraAnimator = GameObject.GetComponentInChildren<EmbeddedAnimatorComponent>();

            switch (BackgroundType)
            {
                case RoomBackgroundType.Image:
                    break;
                case RoomBackgroundType.Scene:
                    // Every scene is hidden first and then only the first is enabled, so exactly
                    // one scene shows after start when the list isn't empty.
                    foreach (var bs in BackgroundScenes)
                    {
                        bs.GameObject.Enabled = false;
                    }

                    // the first scene is shown by default
                    if (BackgroundScenes.Count > 0)
                    {
                        currentBackgroundScene = BackgroundScenes[0];
                        currentBackgroundScene.GameObject.Enabled = true;
                    }

                    break;
                default:
                    Log.Warning("[MainMenuRoom] BackgroundType is not set in the inspector");
                    break;
            }

            // Services read during spawns; a spawn started before OnStart would find them unset.
            gameDatabase = GameDatabase.Instance;
            outfitDataComponent = GameApplication.Instance.GameDefinition.GetComponent<OutfitDataComponent>(true);
            morphemeSystem = World.Components.OfType<MorphemeSystemComponent>().FirstOrDefault();
        }

        protected override void OnDestroy()
        {
            // Destroys the character held in each slot; empty slots are skipped.
            for (var i = 0; i < NumberOfPositions; i++)
            {
                if (spawnedCharacters[i] == null)
                {
                    continue;
                }
                
                spawnedCharacters[i].Destroy();
            }
        }

        /// <summary>
        /// Reacquires the banner material and the camera, then records every room's object for
        /// DeactivateRoom. When isAlreadyActive is false it stops there; otherwise it also enables
        /// the camera, hands it to the room's UIComponent and enables the room's object.
        /// </summary>
        public override void OnActivate()
        {
            GetRendererAndMaterialForImageBackground();
            SetMainCamera();
            
            foreach (var room in allRooms)
            {
                roomObjects.Add(room.GameObject);
            }

            Array.ForEach(allRooms, c => GetRendererAndMaterialForImageBackground());

            if (!isAlreadyActive) return;

            if (camera != null)
            {
                camera.Enabled = true;
            }

            if (GameObject.GetComponent<UIComponent>() != null)
            {
                var uicomponent = GameObject.GetComponent<UIComponent>();
                uicomponent.Camera = camera;
            }

            GameObject.Enabled = true;
            GameObject.Enabled = true;
        }

        /// <summary>
        /// Hides the room: it disables the camera and turns menu shaders off on the room object's
        /// CharacterMenuMaterialAnimator, refreshing the renderer so the change shows.
        /// </summary>
        public override void OnDeactivate()
        {
            if (camera != null)
            {
                camera.Enabled = false;
            }

            if (GameObject != null && GameObject.GetComponent<CharacterMenuMaterialAnimator>() != null)
            {
                GameObject.GetComponent<CharacterMenuMaterialAnimator>().EnableMenuShaders = false;
                GameObject.GetComponent<CharacterMenuMaterialAnimator>().UpdateRenderer();
            }

            GameObject.Enabled = false;
            GameObject.Enabled = false;
        }

        protected virtual void SetMainCamera()
        {
            // will create a camera if not found
            camera = World.MainCamera;
        }
        #endregion

        #region UI Room public
        /// <summary>
        /// Makes this the only visible room. Every room's object is disabled first and only then is
        /// this one enabled, so the order matters. It also records every room's object for
        /// DeactivateRoom and, when there is a camera, enables it and gives it to the room's
        /// UIComponent.
        /// </summary>
        public void SetAsCurrent()
        {
            foreach (var room in allRooms)
            {
                roomObjects.Add(room.GameObject);
            }

            Array.ForEach(allRooms, c => c.GameObject.Enabled = false);

            GameObject.Enabled = true;
            GameObject.Enabled = true;

            // some rooms like in-game character profiles do not need a camera, but they use the UIComponent param
            if (camera != null)
            {
                camera.Enabled = true;
            }

            if (GameObject.GetComponent<UIComponent>() == null) return;

            var uicomponent = GameObject.GetComponent<UIComponent>();
            uicomponent.Camera = camera;
        }

        /// <summary>
        /// Hides this room and every object recorded by OnActivate or SetAsCurrent, then clears the
        /// record so the next showing starts fresh.
        /// </summary>
        public void DeactivateRoom()
        {
            GameObject.Enabled = false;
            GameObject.Enabled = false;

            foreach (var room in roomObjects)
            {
                room.Enabled = false;
            }

            roomObjects = new List<GameObject>();
        }

        /// <summary>
        /// Same spawn as SpawnCharacterAtAsync, but the caller gets no result and can't await it.
        /// </summary>
        public async void SpawnCharacterAt(int position, string heroID, MorphemeMessage? messageToSend = null, string outfitID = null,
            int? outfitLevel = null, CharacterRole? characterRole = null)
        {
            // The source is disposed when the spawn ends, after TrackSpawnAsync has released the
            // slot if the slot still held it.
            using (var cts = new CancellationTokenSource())
            {
                // SpawnCharacterAtImplementation is called to build the argument, so it runs up to
                // its first incomplete await before TrackSpawnAsync stores this source. By then it
                // has cancelled and cleared the slot's previous source.
                await TrackSpawnAsync(position, cts, SpawnCharacterAtImplementation(position, heroID, cts.Token, messageToSend, outfitID, outfitLevel, characterRole));
            }
        }

        /// <summary>
        /// Shows the room as the current one, which makes its instance.
        /// </summary>
        public Task CreateInstanceAsync()
        {
            SetAsCurrent();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Spawns the hero at the position as SpawnCharacterAt does, for a caller that awaits the
        /// spawned object; null when the spawn was cancelled.
        /// </summary>
        public async Task<GameObject> SpawnCharacterAtAsync(int position, string heroID, MorphemeMessage? messageToSend = null, string outfitID = null,
            int? outfitLevel = null, CharacterRole? characterRole = null)
        {
            using (var cts = new CancellationTokenSource())
            {
                return await TrackSpawnAsync(position, cts, SpawnCharacterAtImplementation(position, heroID, cts.Token, messageToSend, outfitID, outfitLevel, characterRole));
            }
        }

        /// <summary>
        /// Keeps cts in the position's slot while the spawn runs, so a later spawn there cancels
        /// it; the slot is cleared when the spawn ends, unless a later one took it. The spawn is
        /// started first, since it clears the slot of the one before.
        /// </summary>
        private async Task<GameObject> TrackSpawnAsync(int position, CancellationTokenSource cts, Task<GameObject> spawn)
        {
            // Example: spawn A at slot 1 is loading when spawn B starts at slot 1. B's
            // implementation cancels A's source, then this line stores B's. A resumes, sees the
            // cancellation and returns null; its finally finds B's source in the slot and leaves
            // it there.
            cancellationTokenSources[position] = cts;
            try
            {
                return await spawn;
            }
            finally
            {
                if (cancellationTokenSources[position] == cts)
                {
                    cancellationTokenSources[position] = null;
                }
            }
        }

        /// <summary>
        /// Replaces whatever is at the slot with hero heroID. It cancels the pending spawn,
        /// destroys the old character, spawns the menu template and loads the hero's visual, then
        /// enables role markers, queues Morpheme messages and applies the outfit or default
        /// faction. Last, it parents, places and records the character. The token is checked
        /// between steps, and a cancelled run returns null. heroID must have a definition, since
        /// its TemplatePath is read.
        /// </summary>
        private async Task<GameObject> SpawnCharacterAtImplementation(int position, string heroID, CancellationToken ct, MorphemeMessage? messageToSend = null, string outfitID = null,
            int? outfitLevel = null, CharacterRole? characterRole = null)
        {
            var family = heroID;
            var heroData = gameDatabase.GetHeroDefinition(heroID);

            // Cancel any previous spawn operations on this position
            var old = cancellationTokenSources[position];
            if (old != null)
            {
                old.Cancel();
                old.Dispose();
            }
            cancellationTokenSources[position] = null;

            // Destroy previous characters on this position
            if (spawnedCharacters[position] != null)
            {
                spawnedCharacters[position].Destroy();
            }
            spawnedCharacters[position] = null;

            if (ct.IsCancellationRequested)
            {
                return null;
            }

            var isChina = World.Localization.Language == LanguageInfo.ChineseSimplifiedMandarin;
            var templateName = heroData.TemplatePath;

            // The template is spawned under the world root and moves under the room only at the
            // end, after loading.
            GameObject characterObject = GameObject.Spawn("character_menu_template/character_menu_template", World.Root);
            VisualCharacterLoaderComponent characterDef = characterObject.GetComponentInChildren<VisualCharacterLoaderComponent>(true);

            if (ct.IsCancellationRequested)
            {
                return null;
            }

            var characterMaterialAnimator = characterObject.GetComponent<CharacterMenuMaterialAnimator>();
            characterMaterialAnimator.EnableMenuShaders = characterMaterialAnimator.EnableMenuShaders || OverrideRepHero;

            var morpheme = characterObject.GetComponent<MorphemeComponent>();

            // Runs when the first LOD is loaded. With character effects off it mutes every
            // CharacterSFXComponent under the room; otherwise it unmutes menu SFX and puts every
            // CharacterVFXComponent on RegisterOnly. It searches the room's object, not only the
            // new character.
            Action executeOnSuccess = () =>
            {
                if (!MenuCharacterVFXComponent.AreCharacterEffectsEnabled)
                {
                    GameObject.GetComponentsInChildren<CharacterSFXComponent>(false).ToList().ForEach(x => x.Mute = true);
                }
                else
                {
                    GameObject.GetComponentsInChildren<MenuCharacterSFXComponent>(false).ToList().ForEach(x => x.MuteInMenus = false);
                    GameObject.GetComponentsInChildren<CharacterVFXComponent>(false).ToList().ForEach(x => x.SetLayerMask(World.RenderLayer.RegisterOnly));
                }
            };
            
            // The token lets a later spawn or an unspawn at this slot stop the load.
            await characterDef.LoadVisual(templateName, true, ct, lod0Loaded: executeOnSuccess);

            if (ct.IsCancellationRequested)
            {
                return null;
            }

            if (characterRole != null)
            {
                // Enables only the skill markers whose Name equals the role's enum member name,
                // which ToString on the non-null nullable gives; other markers keep their state.
                characterObject.GetComponentsInChildren<SkillMarkerComponent>(false).Where(x => x.Name == characterRole.ToString())
                    .ToList().ForEach(x => x.Enabled = true);
            }

            // Cancelling after the OnAttacedToHierarchy event means the spawned character WILL be propagated to logic and morpheme systems and needs to be unspawned
            morpheme.MorphemeRegisteredEvent += delegate { morpheme.Enabled = true; };

            // initialize Morpheme graph
            if (messageToSend != null)
            {
                // Retried at every update end until SendMessage returns true, then
                // unsubscribed. Cancellation also unsubscribes without sending.
                void heroSendMessage(object s, EventArgs a)
                {
                    if (ct.IsCancellationRequested)
                    {
                        morpheme.MorphemeUpdateEndEvent -= heroSendMessage;
                        return;
                    }

                    // The MorphemeMessage's name is turned into an id. When SendMessage returns
                    // false the handler stays subscribed and tries again at the next update end.
                    if (morpheme.SendMessage(morpheme.GetMessageId(messageToSend.Value.ToString())))
                    {
                        morpheme.MorphemeUpdateEndEvent -= heroSendMessage;
                    }
                }

                // An enabled morpheme gets the handler at once. Otherwise the handler is attached
                // on registration, after the earlier registered handler has enabled the morpheme,
                // since handlers run in subscription order.
                if (morpheme.Enabled)
                {
                    morpheme.MorphemeUpdateEndEvent += heroSendMessage;
                }
                else
                {
                    morpheme.MorphemeRegisteredEvent += delegate { morpheme.MorphemeUpdateEndEvent += heroSendMessage; };
                }
            }

            if (ct.IsCancellationRequested)
            {
                return null;
            }

            // set outfit
            if (!string.IsNullOrEmpty(outfitID))
            {
                // The up-data's parent type picks the path: Modification outfits only have their
                // skin set up, while other outfits are upgraded or skinned depending on
                // outfitLevel.
                var outfitUp = outfitDataComponent.GetOutfitUpData(outfitID);

                OutfitData outfitData;
                // check Modification first, then OutfitData
                if (outfitUp.Parent.type.Equals(OutfitTypeCategory.Modification))
                {
                    // ModificationOutfitUpData, call only to get the right skin
                    outfitUp = await outfitUp.SetupSkin(characterObject, ct);
                    // the outfit (OutfitData) of the modification
                    outfitData = outfitUp.Parent;
                }
                else
                {
                    // zero means no upgrade level is applied
                    if (outfitLevel != null && outfitLevel != 0)
                    {
                        // Example: outfitLevel 3 runs Upgrade(3, ...) on the character; the
                        // up-data it returns replaces outfitUp, and its Parent becomes outfitData.
                        outfitUp = await outfitUp.Upgrade(outfitLevel.Value, characterObject, ct);
                    }
                    else
                    {
                        outfitUp = await outfitUp.SetupSkin(characterObject, ct);
                    }
                    outfitData = outfitUp.Parent;
                }

                if (ct.IsCancellationRequested)
                {
                    return null;
                }

                // Same retry-until-sent pattern as heroSendMessage, here sending the outfit's
                // Sequence message.
                void sendMessage(object s, EventArgs a)
                {
                    if (ct.IsCancellationRequested)
                    {
                        morpheme.MorphemeUpdateEndEvent -= sendMessage;
                        return;
                    }

                    if (morpheme.SendMessage(morpheme.GetMessageId(outfitData.Sequence)))
                    {
                        morpheme.MorphemeUpdateEndEvent -= sendMessage;
                    }
                }

                // When the morpheme is already enabled, the sequence is queued whatever the
                // outfit's Animation; when registration comes later, it is queued only if
                // Animation is non-empty.
                if (morpheme.Enabled)
                {
                    morpheme.MorphemeUpdateEndEvent += sendMessage;
                }
                else
                {
                    morpheme.MorphemeRegisteredEvent += delegate
                    {
                        if (string.IsNullOrEmpty(outfitData.Animation))
                        {
                            return;
                        }

                        morpheme.MorphemeUpdateEndEvent += sendMessage;
                    };
                }

                if (ct.IsCancellationRequested)
                {
                    return null;
                }
                
                // Material and component changes need the loaded mesh; without one they are
                // skipped and an error is logged, and the character is still placed.
                if (characterDef.Mesh != null)
                {
                    ModificationConfigDatabase.SetModificationMeshMaterial(characterDef.Mesh, outfitUp);
                    ModificationConfigDatabase.SetModificationComponents(characterObject, outfitUp, true);
                }
                else
                {
                    Log.Error($"Mesh is null for hero: {characterObject.Name}. Can't update material option.", "UI");
                }
            }
            else
            {
                // With no outfit, the "default" faction components are applied instead.
                ModificationConfigDatabase.SetFactionComponents(characterObject, "default", true);
            }

            // The character moves under the room only once loading is done, then takes the slot
            // anchor's local position and rotation as its own.
            characterObject.Parent = GameObject;
            characterObject.LocalPosition = SpawnPositions[position].LocalPosition;
            characterObject.LocalRotation = SpawnPositions[position].LocalRotation;
            
            // The language picks the effects path. In simplified Chinese only VFX layers change,
            // and only when character effects are off; elsewhere skin and VFX element are set
            // through SetupSkinAndVFXForMenuHierarchy.
            if (isChina)
            {
                var isVFXDisabled = !MenuCharacterVFXComponent.AreCharacterEffectsEnabled;
                // True for the default room, or when world-space character VFX spawning is off.
                var isMenuRoomDefaultOrNoCamera = GameObject.GetComponent<MainMenuRoomComponent>().DefaultRoom || !GameObject.GetComponent<MainMenuRoomComponent>().SpawnWorldSpaceCharacterVFX;

                if (isVFXDisabled)
                {
                    if (isMenuRoomDefaultOrNoCamera)
                    {
                        GameObject.GetComponentsInChildren<CharacterVFXComponent>(false).ToList().ForEach(x => x.SetLayerMask(World.RenderLayer.RegisterOnly));
                    }
                    else
                    {
                        GameObject.GetComponentsInChildren<CharacterVFXComponent>(false).ToList().ForEach(x =>
                        {
                            if (x.IsVFXManager)
                            {
                                x.SetLayerMask(World.RenderLayer.Hud3d);
                            }
                            else
                            {
                                x.SetLayerMask(World.RenderLayer.RegisterOnly);
                            }
                        });
                    }
                }
            }
            else
            {
                // Only the default room forces the hero's element; other rooms pass null, so
                // SetupSkinAndVFXForMenuHierarchy reads the element from the character's
                // CharacterMenuMaterialAnimator.
                var elementOverride = GameObject.GetComponent<MainMenuRoomComponent>().DefaultRoom ? (Element?)CharacterElementType.GetElementForHero(heroID) : null;
                SetupSkinAndVFXForMenuHierarchy(characterObject,
                                                false,
                                                elementOverride);
            }

            characterList.Add(characterObject);

            // store it for after the async operation to see if it was cancelled with UnspawnCharacterAt
            spawnedCharacters[position] = characterObject;

            SpawnedCharacterAtPositionEvent?.Invoke(this, new SpawnedCharacterAtPositionEventArgs() {Position = position, SpawnedCharacter = characterObject});

            // family holds heroID, so the hero's element sets the priority of every menu VFX
            // attached under the room.
            var priority = MenuCharacterVFXComponent.GetPriorityOfElement(CharacterElementType.GetElementForHero(family));
            MenuCharacterVFXComponent.SetPriorityForAttachedMenuCharacterVFXs(GameObject, priority);

            return characterObject;
        }

        /// <summary>
        /// Cancels the slot's pending spawn and destroys its character. An empty slot only has its
        /// pending spawn cancelled, and that spawn then returns null without filling the slot.
        /// </summary>
        public void UnspawnCharacterAt(int position)
        {
            var go = spawnedCharacters[position];
            var old = cancellationTokenSources[position];
            if (old != null)
            {
                old.Cancel();
                old.Dispose();
            }
            cancellationTokenSources[position] = null;
            spawnedCharacters[position] = null;

            if (go == null)
            {
                return;
            }

            characterList.Remove(go);
            go.Destroy();
        }

        [Scriptable]
        public void PlayAnimationAt(int position, MorphemeMessage morphemeMessage, bool canInterruptIdleBreak = true)
        {
            var go = spawnedCharacters[position];
            if (go == null || go.Destroyed)
            {
                return;
            }
            
            var morpheme = go.GetComponentInChildren<MorphemeComponent>(false);
            var characterMaterialAnimator = go.GetComponent<CharacterMenuMaterialAnimator>();

            if (morpheme == null)
            {
                Log.Error(string.Format("[MainMenuRoom] Could not find MorphemeComponent for hero specified at position {0}", position));
                return;
            }

            if (characterMaterialAnimator != null)
            {
                characterMaterialAnimator.CanInterruptIdleBreak = canInterruptIdleBreak;
            }

            morpheme.SendMessage(morpheme.GetMessageId(morphemeMessage.ToString()));
        }

        /// <summary>
        /// Composes rotation degrees of yaw about Vector3.Up onto the character's current local
        /// rotation, so calls accumulate: 30 then 60 leave it turned 90 degrees from where it
        /// started.
        /// </summary>
        public void RotatePositionAt(int position, float rotation)
        {
            var go = spawnedCharacters[position];

            if (go != null && !go.Destroyed)
            {
                go.LocalRotation *= Quaternion.FromAngleAxis(Angle.FromDegrees(rotation), Vector3.Up);
            }
        }

        /// <summary>
        /// Offsets accumulate too: adding (0, 0, 1) twice moves the character 2 units along Z from
        /// its anchor.
        /// </summary>
        public void AddOffsetAt(int position, Vector3 offset)
        {
            var go = spawnedCharacters[position];

            if (go != null && !go.Destroyed)
            {
                go.LocalPosition += offset;
            }
        }
        
        /// <summary>
        /// A null or empty path leaves the current texture but still writes the offset, so
        /// ChangeBackgroundImage(null, 0.5f) only moves the image. It needs backgroundMaterial, and
        /// the parameter names come from OnCreate.
        /// </summary>
        public void ChangeBackgroundImage(string imagePath, float offsetY)
        {
            if (!string.IsNullOrEmpty(imagePath))
            {
                {
                    var texture = Texture.Load(imagePath);

                    backgroundMaterial.SetParameter(backgroundImageNameVec4, texture);
                }
            }

            backgroundMaterial.SetParameter(backgroundOffsetNameVec4, offsetY);
        }
        
        /// <summary>
        /// In Scene mode the named scene replaces the current one, and an unknown name changes
        /// nothing. In Image mode the name is ignored: the "MenuBackgroundImage" entry of
        /// UIParameters is shown at offset 0, and a missing entry only resets the offset.
        /// </summary>
        public void ChangeBackgroundScene(string backgroundSceneName)
        {
            if (BackgroundType == RoomBackgroundType.Scene)
            {
                var newSceneToActivate = BackgroundScenes.Find(x => x.Name == backgroundSceneName);

                if (newSceneToActivate != null)
                {
                    currentBackgroundScene.GameObject.Enabled = false;
                    newSceneToActivate.GameObject.Enabled = true;
                    currentBackgroundScene = newSceneToActivate;
                }
            }
            else
            {
                var paramPathName = "MenuBackgroundImage";
                var banner = UIParameters.GetValueOrDefault(paramPathName);

                ChangeBackgroundImage(banner, 0);
            }
        }
        #endregion

        #region Camera animator
        /// <summary>
        /// Plays clipName on the room's animator and runs callback once that clip ends; with no
        /// animator nothing plays and the callback never runs.
        /// </summary>
        public void PlayCameraAnimation(string clipName, bool loop, Action callback = null)
        {
            if (cameraAnimator == null)
                return;

            // subscribe only once per played animation
            cameraAnimator.EventHandlers -= CameraAnimatorEvent;
            cameraAnimator.EventHandlers += CameraAnimatorEvent;

            cameraAnimatorCallback = callback;
            cameraAnimator.PlayAnimation(clipName, loop);
        }

        public void PauseCameraAnimation()
        {
            if (cameraAnimator == null)
                return;

            cameraAnimator.PauseAnimation();
        }

        public void ResumeCameraAnimation()
        {
            if (cameraAnimator == null)
                return;

            cameraAnimator.ResumeAnimation();
        }

        /// <summary>
        /// Other animator events are ignored. At the clip's end the handler unsubscribes itself
        /// before the callback, so a callback that plays another animation subscribes afresh.
        /// </summary>
        private void CameraAnimatorEvent(object sender, AnimatorEventArgs e)
        {
            // the animation ended
            if (e.Name == AnimatorEventArgs.ClipEnd)
            {
                cameraAnimator.EventHandlers -= CameraAnimatorEvent;
                cameraAnimatorCallback?.Invoke();
            }
        }
        #endregion

        #region Utils

        /// <summary>
        /// Sets mesh alpha to fadeIn on the meshes under go, then picks the element:
        /// elementOverride when given, else the element of the CharacterMenuMaterialAnimator's
        /// BaseID. With no override and no animator there is no element, and skinning and VFX are
        /// left as they are.
        /// </summary>
        public static void SetupSkinAndVFXForMenuHierarchy(GameObject go, bool fadeIn, Element? elementOverride = null)
        {
            Element? element = null;

            var meshes = go.GetComponentsInChildren<MeshComponent>(false);
            meshes.ToList().ForEach(x => x.AlphaEnabled = fadeIn);

            var characterMaterialAnimator = go.GetComponent<CharacterMenuMaterialAnimator>();

            // access strongly typed version directly and not through SendMessage/Refelction
            if (elementOverride == null && characterMaterialAnimator != null)
            {
                element = CharacterElementType.GetElementForHero(characterMaterialAnimator.BaseID);
            }
            else
            {
                element = elementOverride;
            }

            if (element != null)
            {
                // The "g" format gives the enum member's name, which selects the skinning.
                var elementStringified = ((Element) element).ToString("g");
                var characterFXComponent = go.GetComponentInChildren<CharacterFXComponent>();

                // check if it has skinning components
                characterFXComponent?.SetSkinningByElement(elementStringified);

                var vfxComponents = go.GetComponentsInChildren<CharacterVFXComponent>(false);

                foreach (var vfx in vfxComponents)
                {
                    vfx.Element = (Element) element;
                }
            }
        }

        /// <summary>
        /// Turns on dialog skinning on the CharacterFXComponent of the CharacterComponent nearest
        /// to go; without one it logs a warning and returns.
        /// </summary>
        public static void InitDialogVFX(GameObject go)
        {
            // not prefered, but sometimes we need to access stronly typed components on other objects. It does not have to be a <T> template
            var characterRootComponent = go.GetNearestComponent<CharacterComponent>();

            if (characterRootComponent == null)
            {
                Ixtarex.Log.Warning("characterRootComponent is null, return", "UI");
                return;
            }

            characterRootComponent.GetComponent<CharacterFXComponent>().EnableDialogSkinning(true);
        }
        #endregion
        
        #region Private class
        /// <summary>
        /// Pairs a scene object with the name ChangeBackgroundScene looks it up by.
        /// </summary>
        public class BackgroundScene
        {
            public string Name { get; set; }

            public GameObject GameObject { get; set; }
        }
        
        public class CameraPlacement
        {
            public Vector3 Position { get; set; }

            public Quaternion? Orientation { get; set; }
        }

        public class SpawnedCharacterAtPositionEventArgs : EventArgs
        {
            public int Position { get; set; }

            public GameObject SpawnedCharacter { get; set; }
        }
        #endregion
        
        /// <summary>
        /// Stores the result of Instantiate(true) on the first material of the banner's blurred
        /// quad mesh as backgroundMaterial. Without a PlayerProfileBannerComponent under the room,
        /// backgroundMaterial keeps its previous value.
        /// </summary>
        private void GetRendererAndMaterialForImageBackground()
        {
            PlayerProfileBannerComponent playerProfileBannerComponent = GameObject.GetComponentInChildren<PlayerProfileBannerComponent>(false);

            if (playerProfileBannerComponent == null)
            {
                return;
            }

            var bannerRenderer = playerProfileBannerComponent.BlurredBackgroundQuad.GetComponent<MeshComponent>();
            backgroundMaterial = bannerRenderer.Materials.FirstOrDefault().Instantiate(true);
        }

        public MainMenuRoomComponent() : base() { }
        /// <summary>
        /// The switch has only a default, so every token throws FastAccessException and no value
        /// can be set this way.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                default:
                    throw new FastAccessException(token);
            }
        }
        /// <summary>
        /// Empty, matching SetFastValue, which accepts no tokens.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>()
        {
        };
    }
}
