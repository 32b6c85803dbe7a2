using System;
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// One place of a menu room where a hero is shown: it spawns the hero through its room at its
    /// SpawnPosition and relays the hero's "PlayVFX" animator events, whose first argument names
    /// the effect.
    /// </summary>
    [Component("UI/Room Character Spawn", false)]
    [KeepInHeadlessMode(false)]
    public class RoomCharacterSpawnComponent : Component
    {
        private GameObject spawnedCharacter;

        /// <summary>
        /// The room's position this place spawns at.
        /// </summary>
        public int SpawnPosition { get; set; }

        public event EventHandler<PlayVFXEventArgs> PlayVFX;

        private MainMenuRoomComponent Room
        {
            get { return GameObject.GetNearestComponent<MainMenuRoomComponent>(); }
        }

        protected override void OnCreate()
        {
            AnimatorComponent.GlobalEventHandler += AnimatorComponent_GlobalEventHandler;
        }

        protected override void OnDestroy()
        {
            AnimatorComponent.GlobalEventHandler -= AnimatorComponent_GlobalEventHandler;
        }

        /// <summary>
        /// Spawns the hero in that role and outfit, faded in when asked; its animator, marked with
        /// the role, the position and the hero, or null when the spawn was cancelled.
        /// </summary>
        public async Task<CharacterAnimatorComponent> SpawnCharacterAsync(string heroID, CharacterRole role, bool fadeIn, string outfitID, int? outfitLevel)
        {
            spawnedCharacter = await Room.SpawnCharacterAtAsync(SpawnPosition, heroID, null, outfitID, outfitLevel, role);
            if (spawnedCharacter == null)
            {
                return null;
            }
            if (fadeIn)
            {
                MainMenuRoomComponent.SetupSkinAndVFXForMenuHierarchy(spawnedCharacter, true);
            }
            var animator = spawnedCharacter.GetComponentInChildren<CharacterAnimatorComponent>(true);
            if (animator != null)
            {
                animator.Role = role;
                animator.Position = SpawnPosition;
                animator.UnitID = heroID;
            }
            return animator;
        }

        /// <summary>
        /// Removes the hero shown at this place.
        /// </summary>
        public void ClearCharacter()
        {
            spawnedCharacter = null;
            Room.UnspawnCharacterAt(SpawnPosition);
        }

        /// <summary>
        /// Turns the hero shown at this place round.
        /// </summary>
        public void Flip()
        {
            Room.RotatePositionAt(SpawnPosition, 180f);
        }

        private void AnimatorComponent_GlobalEventHandler(object sender, AnimatorEventArgs e)
        {
            if (spawnedCharacter == null || e.Name != "PlayVFX")
            {
                return;
            }
            if (((Component)sender).GameObject.ParentsAndSelf.Contains(spawnedCharacter))
            {
                PlayVFX?.Invoke(this, new PlayVFXEventArgs { VFXID = e.Arguments?.FirstOrDefault() });
            }
        }
    }
}
