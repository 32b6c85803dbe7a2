/*
 * Drives the 3D main-menu rooms behind the UI. When built, it finds every MainMenuRoomComponent
 * under the world root. Later it instantiates a room on demand, moves the main camera to it,
 * disables the others and keeps a single spawned hero whose animator receives Morpheme messages.
 * PreloadVFXs fills a per-room pool keyed VFXBackground and VFXForeground, and the state-changed
 * and PlayVFX handlers wired at spawn time swap, enable or destroy entries through a second
 * per-room map of the active effect. Hero, outfit, level and role fields persist between calls, so
 * SpawnCharacterAt respawns only when that identity changes or no character is tracked. The spawn,
 * room and preload methods are async void, so callers cannot await them and whatever follows an
 * await takes effect later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Engine;
using Ixtarex;
using Ixtarex.Engine.UI.Flash;
using CharacterState = Game.MorphemeMessage;

namespace UserInterface.Bridges.Animation
{
    public class AnimationBridge : Bridge
    {
        /// <summary>
        /// The animation bridge the UI root registered (null until it has one).
        /// </summary>
        public static AnimationBridge Instance
        {
            // Resolves through RootManager's BridgesByType, keyed by this type. The
            // null-conditional gives null when no RootManager exists, and the as cast gives null
            // if the registered entry is another type.
            get { return UserInterface.Managers.RootManager.Instance?.BridgesByType.GetValueOrDefault(typeof(AnimationBridge)) as AnimationBridge; }
        }

        private string RoomName
        {
            set { m_roomName = value; }
        }

        /// <summary>
        /// The running world, whose main camera shows the rooms.
        /// </summary>
        private World Scene
        {
            // Read on each access, so the constructor needs GameApplication.Instance and its World
            // to exist already, and later calls see whichever World is current.
            get { return GameApplication.Instance.World; }
        }

        /// <summary>
        /// Filled once in the constructor, so rooms created under the world root afterwards are not
        /// seen by any method here.
        /// </summary>
        private List<MainMenuRoomComponent> _roomComponents;
        /// <summary>
        /// The one character this bridge tracks, and spawning replaces it. Null means none, which
        /// makes the animation and camera methods do nothing and makes the spawn methods spawn.
        /// </summary>
        private CharacterAnimatorComponent _animatorComponent;

        private MainMenuRoomComponent _currentRoom;

        public MainMenuRoomComponent Room
        {
            get { return _currentRoom; }
        }

        /// <summary>
        /// Name of the room the camera was last moved to. SetCurrentRoom moves the camera only when
        /// the requested name differs from it.
        /// </summary>
        private string m_roomName;

        /// <summary>
        /// Maps each room to a pool: VFXBackground and VFXForeground point to the objects
        /// PreloadVFXs loaded. It stays null until PreloadVFXs runs, and every handler checks for
        /// that.
        /// </summary>
        private Dictionary<MainMenuRoomComponent, Dictionary<string, GameObject>> m_vfxPoolPerRoom;

        private Dictionary<MainMenuRoomComponent, Dictionary<string, GameObject>> RoomVFXPool
        {
            set { m_vfxPoolPerRoom = value; }
        }

        /// <summary>
        /// Maps each room to the effect object treated as active. Handlers destroy the old object
        /// before putting another in, and the state handlers replace an entry only when one already
        /// exists for that room.
        /// </summary>
        private Dictionary<MainMenuRoomComponent, GameObject> m_activeVFXBackgroundPerRoom;

        private Dictionary<MainMenuRoomComponent, GameObject> ActiveVFXPerRoom
        {
            set { m_activeVFXBackgroundPerRoom = value; }
        }

        /// <summary>
        /// Hero whose character is tracked or should be spawned next. SetCurrentRoom falls back to
        /// a default hero when it is null.
        /// </summary>
        private string _currentHeroId;

        // fields to play multiple animations in preview logic
        private string _currentOutfitId;
        /// <summary>
        /// Compared with the requested skin level in SpawnCharacterAt, where null and a value count
        /// as different. The -1 set by CurrentHeroId differs from any other level, so it forces a
        /// respawn.
        /// </summary>
        private int? _currentOutfitLevel;
        private CharacterRole _currentCharacterRole;
        /// <summary>
        /// A message waiting to be replayed. MorphemeMessage.Dummy marks that none is pending, and
        /// the play methods reset it to Dummy once sent.
        /// </summary>
        private MorphemeMessage _prevMorphemeMessage;
        private DateTime _prevAniTime;
        /// <summary>
        /// Index into _animationTypesForPreview of the next preview animation. It wraps back to 0
        /// after the last entry.
        /// </summary>
        private int _morphemeMessageIdx;
        
        /// <summary>
        /// Played in this order by PlayCustomizedCharacterAnimationOnUILayer. With five entries the
        /// index runs 0 to 4 and then returns to 0.
        /// </summary>
        private MorphemeMessage[] _animationTypesForPreview = new MorphemeMessage[]
        {
            MorphemeMessage.Idle, MorphemeMessage.Attack, MorphemeMessage.Hurt, MorphemeMessage.Shake,
            MorphemeMessage.ChangeWeapon
        };

        /// <summary>
        /// The bridge shows the menu rooms of the running world's levels.
        /// </summary>
        public AnimationBridge()
        {
            // Collects the rooms once from the world root. Every later room lookup searches only
            // this list.
            _roomComponents = Scene.Root.GetComponentsInChildren<MainMenuRoomComponent>(true).ToList();
        }

        public override void Destroy()
        {
        }

        #region spawn characters

        /// <summary>
        /// Sends the message to the tracked character whatever position it stands at, then records
        /// the role its animator reports. Does nothing when no character is tracked.
        /// </summary>
        public void SetCharacterAnimation(MorphemeMessage animationID)
        {
            if (_animatorComponent != null)
            {
                _animatorComponent.SendMorphemeMessage(animationID);
                _currentCharacterRole = _animatorComponent.CharacterRole;
            }
        }

        public void PlayAnimationAt(MorphemeMessage animationID, int positionIndex = 0)
        {
            // Unlike SetCharacterAnimation, this acts only when the tracked character's Position
            // equals positionIndex. For example, a character at position 1 ignores a call that
            // uses the default 0.
            if (_animatorComponent != null && _animatorComponent.Position == positionIndex)
            {
                _animatorComponent.SendMorphemeMessage(animationID);
                _currentCharacterRole = _animatorComponent.CharacterRole;
            }
        }

        public string CurrentHeroId
        {
            set
            {
                // Choosing another hero drops the outfit and sets the level to -1. The next
                // SpawnCharacterAt then sees a changed level (unless it asks for -1) and respawns.
                // Setting the same hero keeps both values.
                if (_currentHeroId != value)
                {
                    _currentHeroId = value;
                    _currentOutfitId = null;
                    _currentOutfitLevel = -1;
                }
            }
        }

        /// <summary>
        /// Replays the pending message on the character at position 0, then clears it. With nothing
        /// pending, it only resets the field to Dummy.
        /// </summary>
        public void PlayCustomizedCharacterAnimationInRooms()
        {
            if (_prevMorphemeMessage != MorphemeMessage.Dummy)
            {
                PlayAnimationAt(_prevMorphemeMessage);
            }
            _prevMorphemeMessage = MorphemeMessage.Dummy;
        }

        public void PlayCustomizedCharacterAnimationOnUILayer(Ixtarex.Engine.UI.VFX.VFX vfxInstance, string heroId)
        {
            // Works on a character inside a UI-layer VFX, not the tracked one. The VFX object must
            // carry a CharacterAnimatorComponent, because the result is used without a null check
            // before the hero template is set.
            CharacterAnimatorComponent animationComponent = vfxInstance.GameObject.GetComponent<CharacterAnimatorComponent>();
            animationComponent.SetCharacterTemplatePath(heroId);

            float elapsedSeconds = (float)(DateTime.Now - _prevAniTime).TotalSeconds;
            // A pending message takes priority and is consumed. Only when none is pending and more
            // than 10 seconds have passed since _prevAniTime does the preview cycle advance.
            if (_prevMorphemeMessage != MorphemeMessage.Dummy)
            {
                animationComponent.SendMorphemeMessage(_prevMorphemeMessage);

                _prevMorphemeMessage = MorphemeMessage.Dummy;
            }
            else if (elapsedSeconds > 10f)
            {
                animationComponent.SendMorphemeMessage(_animationTypesForPreview[_morphemeMessageIdx]);
                // Example: index 4 plays ChangeWeapon and becomes 5, which equals the length, so
                // it wraps to 0 and Idle plays next.
                _morphemeMessageIdx++;
                if (_morphemeMessageIdx >= _animationTypesForPreview.Length)
                {
                    _morphemeMessageIdx = 0;
                }
            }
        }

        #region character controller

        public async void SpawnCharacterAt(
            string heroID,
            int positionIndex = 0,
            MorphemeMessage? messageToSend = null,
            string skinID = null,
            int? skinLevel = null)
        {
            // When a PlayerProfileBridge is registered, it is told the hero, and its outfit id and
            // level replace the caller's skinID and skinLevel.
            if (Root.BridgesByType.ContainsKey(typeof(PlayerProfile.PlayerProfileBridge)) == true)
            {
                // override skin info
                PlayerProfile.PlayerProfileBridge playerProfileBridge = (PlayerProfile.PlayerProfileBridge)Root.BridgesByType[typeof(PlayerProfile.PlayerProfileBridge)];
                playerProfileBridge.CurrentHeroId = heroID;
                skinID = playerProfileBridge.OutFitID;
                skinLevel = playerProfileBridge.OutFitLevel;
            }

            // Respawns when a known hero or outfit differs, or when the levels differ at all (null
            // versus 2 counts). While the recorded hero and outfit are null, only the level
            // decides.
            if (((_currentHeroId != null) && (_currentHeroId != heroID)) ||
                ((_currentOutfitId != null) && (_currentOutfitId != skinID)) ||
                (_currentOutfitLevel != skinLevel))
            {
                // remove the wrong hero gameobject
                if (_animatorComponent != null)
                {
                    // A character with a CharacterController is torn down through ForceDestroying;
                    // otherwise its GameObject is destroyed directly.
                    CharacterController characterController = _animatorComponent.GameObject.GetComponent<CharacterController>();
                    if (characterController != null)
                    {
                        characterController.ForceDestroying();
                    }
                    else
                    {
                        _animatorComponent.GameObject.Destroy();
                    }
                    _animatorComponent = null;
                }

                // clear the custom vfx
                if (m_vfxPoolPerRoom != null)
                {
                    // When the character is replaced, each room's pooled foreground effect is
                    // destroyed as well.
                    foreach (KeyValuePair<MainMenuRoomComponent, Dictionary<string, GameObject>> kvp in m_vfxPoolPerRoom)
                    {
                        if (kvp.Value.ContainsKey("VFXForeground"))
                        {
                            kvp.Value["VFXForeground"].Destroy();
                        }
                    }
                }
            }
            // Runs on every call, even when the character is kept: every active effect is
            // destroyed and the map is emptied.
            if (m_activeVFXBackgroundPerRoom != null)
            {
                foreach (KeyValuePair<MainMenuRoomComponent, GameObject> kvp in m_activeVFXBackgroundPerRoom)
                {
                    if (kvp.Value == null)
                    {
                        continue;
                    }
                    kvp.Value.Destroy();
                }
                m_activeVFXBackgroundPerRoom.Clear();
            }

            // spawn a hero into the scene
            _currentCharacterRole = CharacterRole.Attacker;
            // The identity is recorded before spawning, so later calls compare against these
            // values even if no spawner matches.
            _currentHeroId = heroID;
            _currentOutfitId = skinID;
            _currentOutfitLevel = skinLevel;
            // Spawns only when nothing is tracked. A call for the same hero, outfit and level
            // keeps the existing character, and messageToSend is then not sent.
            if (_animatorComponent == null)
            {
                foreach (var room in _roomComponents)
                {
                    var instance = room.Instance;
                    // Rooms that have not been instantiated are skipped.
                    if (instance == null)
                    {
                        continue;
                    }

                    var spawners = room.GameObject.GetComponentsInChildren<RoomCharacterSpawnComponent>();
                    foreach (var spawner in spawners)
                    {
                        // _currentHeroId was just set to heroID, so this test skips only wrong
                        // positions and a null heroID; a null heroID therefore spawns nothing.
                        if (spawner.SpawnPosition != positionIndex || _currentHeroId == null || _currentHeroId != heroID)
                        {
                            continue;
                        }

                        // After a spawn, break leaves only the spawner loop. In later rooms this
                        // test respawns and overwrites the tracked reference only if Position or
                        // UnitID does not match.
                        if (_animatorComponent == null || _animatorComponent.Position != positionIndex ||
                            !string.Equals(_animatorComponent.UnitID, heroID))
                        {
                            // spawn a hero into scene
                            _animatorComponent = await spawner.SpawnCharacterAsync(
                                heroID,
                                CharacterRole.Controllee,
                                false,
                                skinID,
                                skinLevel);
                            // The state handler is attached only when a controller exists, and
                            // that controller must be a CharacterController3D or the cast throws.
                            var controller = _animatorComponent.GameObject.GetComponent<CharacterController>();
                            if (controller != null)
                            {
                                ((CharacterController3D)controller).stateChanged += (sndr, args) =>
                                {
                                    // Any state other than Idle or one named PlayRandomGacha puts
                                    // the pooled foreground into the room's active slot, provided
                                    // that slot already exists. Idle or PlayRandomGacha destroys
                                    // the active effect and removes the slot.
                                    if (!args.CurrentState.Equals(CharacterState.Idle) &&
                                        "PlayRandomGacha".Equals(args.CurrentState.ToString()) == false)
                                    {
                                        if (((m_activeVFXBackgroundPerRoom != null) && m_activeVFXBackgroundPerRoom.ContainsKey(room) == true) &&
                                            ((m_vfxPoolPerRoom != null) && m_vfxPoolPerRoom.ContainsKey(room) == true) &&
                                            (m_vfxPoolPerRoom[room].ContainsKey("VFXForeground") == true))
                                        {
                                            m_activeVFXBackgroundPerRoom[room] = m_vfxPoolPerRoom[room]["VFXForeground"];
                                        }
                                    }
                                    else
                                    {
                                        if ((m_activeVFXBackgroundPerRoom != null) && m_activeVFXBackgroundPerRoom.ContainsKey(room))
                                        {
                                            GameObject obj = m_activeVFXBackgroundPerRoom[room];
                                            if (obj != null)
                                            {
                                                obj.Destroy();
                                            }
                                            m_activeVFXBackgroundPerRoom.Remove(room);
                                        }
                                    }
                                };
                            }
                            // Spawned as Controllee, then switched to ControlleeCinematic before
                            // the optional message is sent.
                            _animatorComponent.Role = CharacterRole.ControlleeCinematic;
                            if (messageToSend.HasValue == true)
                            {
                                _animatorComponent.SendMorphemeMessage(messageToSend.Value);
                            }
                            // Handles named effects from this spawner. Null and VFXForeground ids
                            // are ignored, and an id missing from the room's pool is logged as an
                            // error. A found id replaces the active effect after the old one is
                            // destroyed; the pooled object becomes active here but is not enabled.
                            spawner.PlayVFX += (sender, e) =>
                            {
                                if (((m_activeVFXBackgroundPerRoom != null) && (m_vfxPoolPerRoom != null)) &&
                                    (((e.VFXID != null) && (e.VFXID != "VFXForeground")) &&
                                    m_activeVFXBackgroundPerRoom.ContainsKey(room) && m_vfxPoolPerRoom.ContainsKey(room)))
                                {
                                    bool containsKey = m_vfxPoolPerRoom[room].ContainsKey(e.VFXID);
                                    string message = (e.VFXID == null) ? "VFX ID is NULL !!! (？﹏？)" :
                                        string.Format("VFX: 「{0}」 is {1} !!! (σ`д′)σ", e.VFXID,
                                        (containsKey == false) ? "「not found」" : "「found」");
                                    if (containsKey == false)
                                    {
                                        Log.Error(message);
                                    }
                                    else
                                    {
                                        GameObject obj;
                                        if ((m_activeVFXBackgroundPerRoom.TryGetValue(room, out obj) == true) && (obj != null))
                                        {
                                            obj.Destroy();
                                        }
                                        GameObject gameObject = m_vfxPoolPerRoom[room][e.VFXID];
                                        m_activeVFXBackgroundPerRoom[room] = gameObject;
                                    }
                                }
                            };
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ally enemy only animation
        /// </summary>
        public async void SpawnAllyEnemyCharacterAt(
            string heroID,
            int positionIndex = 0,
            CharacterRole characterRole = CharacterRole.Attacker,
            MorphemeMessage? messageToSend = null,
            string skinID = null,
            int? skinLevel = null)
        {
            // spawn a hero into the scene
            _currentCharacterRole = characterRole;
            // Differs from SpawnCharacterAt in several ways: no profile lookup, no removal of a
            // differing character and no effect cleanup. Hero, outfit and level are not recorded
            // either. characterRole is only stored, while the spawn itself uses Controllee and
            // then ControlleeCinematic. Nothing happens while a character is tracked.
            if (_animatorComponent == null)
            {

                foreach (var room in _roomComponents)
                {
                    var instance = room.Instance;
                    if (instance == null)
                    {
                        continue;
                    }
                    var spawners = room.GameObject.GetComponentsInChildren<RoomCharacterSpawnComponent>();

                    foreach (var spawner in spawners)
                    {
                        if (spawner.SpawnPosition != positionIndex)
                        {
                            continue;
                        }

                        // Also compares skinID with the recorded outfit, which this method does
                        // not update.
                        if (_animatorComponent == null || _animatorComponent.Position != positionIndex ||
                            !string.Equals(_animatorComponent.UnitID, heroID) || skinID != _currentOutfitId)
                        {
                            // spawn a hero into scene
                            _animatorComponent = await spawner.SpawnCharacterAsync(
                                heroID,
                                CharacterRole.Controllee,
                                false,
                                skinID,
                                skinLevel);
                            var controller = _animatorComponent.GameObject.GetComponent<CharacterController>();
                            if (controller != null)
                            {
                                ((CharacterController3D)controller).stateChanged += (sndr, args) =>
                                    {
                                        if (!args.CurrentState.Equals(CharacterState.Idle) &&
                                            "PlayRandomGacha".Equals(args.CurrentState.ToString()) == false)
                                        {
                                            if (((m_activeVFXBackgroundPerRoom != null) && m_activeVFXBackgroundPerRoom.ContainsKey(room) == true) &&
                                                ((m_vfxPoolPerRoom != null) && m_vfxPoolPerRoom.ContainsKey(room) == true) &&
                                                (m_vfxPoolPerRoom[room].ContainsKey("VFXForeground") == true))
                                            {
                                                m_activeVFXBackgroundPerRoom[room] = m_vfxPoolPerRoom[room]["VFXForeground"];
                                            }
                                        }
                                        else
                                        {
                                            if ((m_activeVFXBackgroundPerRoom != null) && m_activeVFXBackgroundPerRoom.ContainsKey(room))
                                            {
                                                GameObject obj = m_activeVFXBackgroundPerRoom[room];
                                                if (obj != null)
                                                {
                                                    obj.Destroy();
                                                }
                                                m_activeVFXBackgroundPerRoom.Remove(room);
                                            }
                                        }
                                    };
                            }
                            _animatorComponent.Role = CharacterRole.ControlleeCinematic;
                            if (messageToSend.HasValue == true)
                            {
                                _animatorComponent.SendMorphemeMessage(messageToSend.Value);
                            }
                            // Same named-effect handling as in SpawnCharacterAt.
                            spawner.PlayVFX += (sender, e) =>
                            {
                                if (((m_activeVFXBackgroundPerRoom != null) && (m_vfxPoolPerRoom != null)) &&
                                    (((e.VFXID != null) && (e.VFXID != "VFXForeground")) && m_activeVFXBackgroundPerRoom.ContainsKey(room)) &&
                                    m_vfxPoolPerRoom.ContainsKey(room))
                                {
                                    bool containsKey = m_vfxPoolPerRoom[room].ContainsKey(e.VFXID);
                                    string message = (e.VFXID == null) ? "VFX ID is NULL !!! (？﹏？)" :
                                        string.Format("VFX: 「{0}」 is {1} !!! (σ`д′)σ", e.VFXID,
                                        (containsKey == false) ? "「not found」" : "「found」");
                                    if (containsKey == false)
                                    {
                                        Log.Error(message);
                                    }
                                    else
                                    {
                                        GameObject obj;
                                        if ((m_activeVFXBackgroundPerRoom.TryGetValue(room, out obj) == true) && (obj != null))
                                        {
                                            obj.Destroy();
                                        }
                                        GameObject gameObject = m_vfxPoolPerRoom[room][e.VFXID];
                                        m_activeVFXBackgroundPerRoom[room] = gameObject;
                                    }
                                }
                            };
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the hero at positionIndex is removed.
        /// </summary>
        public void UnspawnCharacterAt(int positionIndex = 0)
        {
            // Uses DestroyingMe, where the other removal paths use ForceDestroying. Hero, outfit
            // and level stay recorded, but with nothing tracked the next SpawnCharacterAt spawns
            // regardless.
            if (_animatorComponent != null && _animatorComponent.Position == positionIndex)
            {
                var characterController = _animatorComponent.GameObject.GetComponent<CharacterController>();
                if (characterController == null)
                {
                    _animatorComponent.GameObject.Destroy();
                }
                else
                {
                    characterController.DestroyingMe();
                }
                _animatorComponent = null;
            }
        }
        #endregion

        #endregion


        #region background controller
        public void SetCurrentRoom(RoomTypes roomType, bool enabled = true)
        {
            // The enum member's name becomes the room name, so it must equal a room component's
            // Name for anything to be shown.
            string roomName = roomType.ToString();
            SetCurrentRoom(roomName, enabled);
        }

        public async void SetCurrentRoom(string roomName, bool enabled = true)
        {
            // new room setup
            var room = _roomComponents.Find(component => component.Name == roomName);
            // Find returns the first room with that name, or null. A default hero and outfit fill
            // in when none has been chosen, and Attacker replaces a None role, so a freshly
            // created room has someone to spawn.
            if (_currentHeroId == null)
            {
                _currentHeroId = "3_0929";
            }
            if (_currentOutfitId == null)
            {
                _currentOutfitId = "outfit03_0005";
            }
            if (_currentCharacterRole == CharacterRole.None)
            {
                _currentCharacterRole = CharacterRole.Attacker;
            }

            // Only a room with no instance yet is built and populated; an already instanced room
            // keeps its character and handlers. The tracked character is discarded first, every
            // spawner in the room is cleared, and the recorded hero spawns at the first spawner,
            // which throws if the room has none.
            if (room != null && room.GameObject == null)
            {
                await room.CreateInstanceAsync();
                if (_animatorComponent != null)
                {
                    var characterController = _animatorComponent.GameObject.GetComponent<CharacterController>();
                    if (characterController != null)
                    {
                        characterController.ForceDestroying();
                    }
                    else
                    {
                        _animatorComponent.GameObject.Destroy();
                    }
                    _animatorComponent = null;
                }

                var spawners = room.GameObject.GetComponentsInChildren<RoomCharacterSpawnComponent>().ToArray();
                // hide all character
                foreach (var spawner in spawners)
                {
                    spawner.ClearCharacter();
                }

                // hero only scene
                _animatorComponent = await spawners[0].SpawnCharacterAsync(_currentHeroId, _currentCharacterRole,true, _currentOutfitId, _currentOutfitLevel);
                // Here the controller must exist and be a CharacterController3D, because it is
                // cast and used without a null check.
                CharacterController controller = _animatorComponent.GameObject.GetComponent<CharacterController>();
                ((CharacterController3D)controller).stateChanged += (sender, args) =>
                {
                    // Idle or PlayRandomGacha destroys and removes the active effect and disables
                    // the pooled foreground. Any other state puts the foreground into an existing
                    // active slot and enables it.
                    if ((args.CurrentState.Equals(CharacterState.Idle)) ||
                        ("PlayRandomGacha".Equals(args.CurrentState.ToString()) == true))
                    {
                        if (((m_activeVFXBackgroundPerRoom != null) && (m_activeVFXBackgroundPerRoom.ContainsKey(room) == true)) &&
                            ((m_vfxPoolPerRoom != null) && (m_vfxPoolPerRoom.ContainsKey(room) == true)))
                        {
                            GameObject val;
                            if (m_activeVFXBackgroundPerRoom.TryGetValue(room, out val) == true)
                            {
                                if (val != null)
                                {
                                    val.Destroy();
                                }
                                m_activeVFXBackgroundPerRoom.Remove(room);
                            }
                        }
                        if ((m_vfxPoolPerRoom != null) && (m_vfxPoolPerRoom.ContainsKey(room) == true))
                        {
                            Dictionary<string, GameObject> roomPool;
                            GameObject foreground;
                            if ((m_vfxPoolPerRoom.TryGetValue(room, out roomPool) == true) &&
                                (roomPool.TryGetValue("VFXForeground", out foreground) == true))
                            {
                                if (foreground != null)
                                {
                                    foreground.Enabled = false;
                                }
                            }
                        }
                    }
                    else 
                    {
                        if ((m_activeVFXBackgroundPerRoom != null) && (m_activeVFXBackgroundPerRoom.ContainsKey(room) == true))
                        {
                            if ((m_vfxPoolPerRoom != null) && (m_vfxPoolPerRoom.ContainsKey(room) == true) &&
                                (m_vfxPoolPerRoom[room].ContainsKey("VFXForeground") == true))
                            {
                                m_activeVFXBackgroundPerRoom[room] = m_vfxPoolPerRoom[room]["VFXForeground"];
                            }
                        }
                        if ((m_vfxPoolPerRoom != null) && (m_vfxPoolPerRoom.ContainsKey(room) == true))
                        {
                            Dictionary<string, GameObject> roomPool;
                            GameObject foreground;
                            if ((m_vfxPoolPerRoom.TryGetValue(room, out roomPool) == true) &&
                                (roomPool.TryGetValue("VFXForeground", out foreground) == true))
                            {
                                if (foreground != null)
                                {
                                    foreground.Enabled = true;
                                }
                            }
                        }
                    }
                };
                // The first spawner is flipped and marked as spawn position 0, which
                // SpawnCharacterAt matches against its positionIndex.
                spawners[0].Flip();
                spawners[0].SpawnPosition = 0;
                // Same named-effect swap as in the spawn methods, except that afterwards it
                // disables the pooled foreground on every event, including ignored and unknown
                // ids.
                spawners[0].PlayVFX += (sender, e) =>
                {
                    if (((m_activeVFXBackgroundPerRoom != null) && ((m_vfxPoolPerRoom != null) && (e.VFXID != null) &&
                        m_activeVFXBackgroundPerRoom.ContainsKey(room) && m_vfxPoolPerRoom.ContainsKey(room))) &&
                        (e.VFXID != "VFXForeground"))
                    {
                        if (m_vfxPoolPerRoom[room].ContainsKey(e.VFXID) == false)
                        {
                            Log.Error(string.Format("VFX: 「{0}」 is 「not found」 !!! " +
                                "(｡╯‿╰｡)(319245452/319246575/319247640/319255213/319255913)", e.VFXID));
                        }
                        else
                        {
                            GameObject obj;
                            if ((m_activeVFXBackgroundPerRoom.TryGetValue(room, out obj) == true) && (obj != null))
                            {
                                obj.Destroy();
                            }
                            m_activeVFXBackgroundPerRoom[room] = m_vfxPoolPerRoom[room][e.VFXID];
                        }
                    }
                    if ((m_vfxPoolPerRoom != null) && (m_vfxPoolPerRoom.ContainsKey(room) == true))
                    {
                        Dictionary<string, GameObject> roomPool;
                        GameObject foreground;
                        if ((m_vfxPoolPerRoom.TryGetValue(room, out roomPool) == true) &&
                            (roomPool.TryGetValue("VFXForeground", out foreground) == true))
                        {
                            if (foreground != null)
                            {
                                foreground.Enabled = false;
                            }
                        }
                    }
                };
            }

            // The camera moves only when the name differs from the last one and the room exists,
            // and only after any awaited room creation. X and Y come from the room camera and Z is
            // kept: a camera at (0,0,-10) with a room camera at (5,2,3) ends at (5,2,-10).
            // Orientation is applied only when the room provides one.
            var mainCamera = Scene.MainCamera;
            if (m_roomName != roomName && room != null)
            {
                var currTransform = mainCamera.GameObject;
                var currPosition = currTransform.WorldPosition;

                currPosition.X = room.Camera.Position.X;
                currPosition.Y = room.Camera.Position.Y;
                if (room.Camera.Orientation != null)
                {
                    currTransform.WorldRotation = room.Camera.Orientation.Value;
                }
                // The edited position takes effect only when written back here.
                currTransform.WorldPosition = currPosition;

                m_roomName = roomName;
                this.RoomName = roomName;
            }

            // remove other inventory scenes
            foreach (var component in _roomComponents)
            {
                // Every other instanced room is disabled. When no room matches the name, all
                // instanced rooms end up disabled.
                if (component.Name != roomName)
                {
                    if (component.GameObject != null)
                    {
                        component.GameObject.Enabled = false;
                    }
                }
            }

            // spawn room instance with character
            if (room != null)
            {
                // Passing enabled as false lets the room be created or kept while hidden.
                room.GameObject.Enabled = enabled;
            }
        }

        public void SetRoomBackground(string backgroundPath, float offsetY)
        {
            if (this.Room != null)
            {
                this.Room.Background = backgroundPath;
                this.Room.BackgroundOffsetY = offsetY;
            }
        }

        public void RotatePositionAt(int position, float deltaX)
        {
            if (Scene != null && Scene.MainCamera != null && _currentRoom != null)
            {
                // Indexes below NumberOfPositions reach the room and larger ones are ignored; the
                // guard does not reject negative ones.
                if (_currentRoom.NumberOfPositions > position)
                {
                    _currentRoom.RotatePositionAt(position, deltaX);
                }
            }
        }

        public void AddOffsetAt(int position, Vector3 offset)
        {
            if (Scene != null && Scene.MainCamera != null && _currentRoom != null)
            {
                // Same range check as RotatePositionAt.
                if (_currentRoom.NumberOfPositions > position)
                {
                    _currentRoom.AddOffsetAt(position, offset);
                }
            }
        }

        public void PlayCameraAnimation(string clipName, bool loop = false)
        {
            // Camera clips play through the tracked character's animator, so nothing plays while
            // no character is tracked.
            if (Scene == null || Scene.MainCamera == null || _animatorComponent == null)
            {
                return;
            }
            _animatorComponent.PlayCameraAnimation(clipName, loop);
        }

        public void PauseCamera()
        {
            if (Scene == null || Scene.MainCamera == null || _animatorComponent == null)
            {
                return;
            }
        }

        public void ResumeCamera()
        {
            if (Scene == null || Scene.MainCamera == null || _animatorComponent == null)
            {
                return;
            }
        }

        #endregion

        public async void PreloadVFXs(string path = null, RoomTypes roomType = RoomTypes.Inventory)
        {
            // Loads one pair of effect prefabs for the room type and gives every room that pair,
            // both disabled. The default folder is used when path is null or empty.
            path = string.IsNullOrEmpty(path) == true ? "UI/Frontend/VFX/background/" : path;
            // Replaced synchronously, so until the loads finish the handlers find a pool with no
            // entry for any room.
            RoomVFXPool = new Dictionary<MainMenuRoomComponent, Dictionary<string, GameObject>>();

            string path1 = null, path2 = null;
            // Inventory and HeroDetail pick separate bgd and fgd prefabs; any other type loads
            // vfx_inventory_char for both.
            switch (roomType)
            {
                case RoomTypes.Inventory:

                    path1 = path + "vfx_inventory_char_bgd";
                    path2 = path + "vfx_inventory_char_fgd";
                    break;
                case RoomTypes.HeroDetail:
                    path1 = path + "vfx_hero_details_char_bgd";
                    path2 = path + "vfx_hero_details_char_fgd";
                    break;
                default:
                    path1 = path + "vfx_inventory_char";
                    path2 = path + "vfx_inventory_char";
                    break;
            }

            // Both loads start before either is awaited, so they run concurrently.
            var task1 = Prefab.InstantiatePrefabAsync(path1);
            var task2 = Prefab.InstantiatePrefabAsync(path2);

            foreach (var room in _roomComponents)
            {
                // Awaiting a finished task again returns the same result, so every room receives
                // the same two objects rather than its own copies.
                GameObject gameObject1 = await task1;
                GameObject gameObject2 = await task2;
                if (gameObject2 != null)
                {
                    gameObject2.Enabled = false;
                }
                if (gameObject1 != null)
                {
                    gameObject1.Enabled = false;
                }
                if (gameObject1 == null)
                {
                    Log.Warning(string.Format(gameObject1 == null ? "VFX ISN'T found @ {0}" : "VFX FOUND @ {0}", path1));
                }
                if (gameObject2 == null)
                {
                    Log.Warning(string.Format(gameObject2 == null ? "VFX ISN'T found @ {0}" : "VFX FOUND @ {0}", path2));
                }
                // The path1 object is stored under VFXForeground, the key the state handlers
                // enable, disable and make active. A failed load is still stored, as null.
                m_vfxPoolPerRoom.Add(room, new Dictionary<string, GameObject> { { "VFXBackground", gameObject2 }, { "VFXForeground", gameObject1 } });
            }
        }

        public bool DebugIsBetaGacha
        {
            get
            {
                // True whenever a GachaBridge is registered with the root.
                return Root.BridgesByType.ContainsKey(typeof(Gacha.GachaBridge));
            }
        }

        private void ExampleVFXAnimatorEventListener(object sender, AnimatorEventArgs e)
        {
            string eventType = e.Name;
            // Arguments are joined with spaces, and the data is null when the event has none.
            string eventData = e.Arguments == null ? null : string.Join(" ", e.Arguments);

            Log.Info(string.Format("Animator Event ==> time: {0}, type: {1}, data: {2}", e.ElapsedTime, eventType, eventData));
        }
    }
}
