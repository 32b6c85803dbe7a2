using Game;
using Game.Util;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Templates;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Component = Ixtarex.Engine.Component;

namespace Game
{
    /// <summary>
    /// Component to flag if a skill is currently targeting the character
    /// </summary>
    internal abstract class SkillMarkerComponent : Component
    {
        /// <summary>
        /// Must be removed in final version - no transfer of MainCharacterManager
        /// </summary>
        private CharacterRole characterRole;

        /// <summary>
        /// This is write-only, and it is overwritten by SetCharacterRole during OnCreate.
        /// </summary>
        [TemplateIgnore(true)]
        [Browsable(false)]
        public CharacterRole CharacterRole { set { characterRole = value; } }

        private MainCharacterManagerComponent mainCharacterManager;

        /// <summary>
        /// The spawn of the marked character's effects, handed over by its CharacterVFXComponent.
        /// </summary>
        [TemplateIgnore(true)]
        [Browsable(false)]
        public System.Func<System.Threading.CancellationToken, System.Threading.Tasks.Task> SpawnVFXsCall { get; set; }

        /// <summary>
        /// The marked character's side: Ally for the player's and allied roles, Enemy otherwise.
        /// </summary>
        protected AllegianceType AllegianceType
        {
            get
            {
                return characterRole == CharacterRole.Player || characterRole == CharacterRole.Ally ? AllegianceType.Ally : AllegianceType.Enemy;
            }
        }

        protected override void OnCreate()
        {
            SetCharacterRole(GameObject.GetComponentInChildren<CharacterComponent>());
        } // End - OnCreate

        /// <summary>
        /// The role is looked up on this GameObject through
        /// MainCharacterManagerComponent.FindCharacterRole.
        /// </summary>
        public void SetCharacterRole(CharacterComponent creator)
        {
            characterRole = MainCharacterManagerComponent.FindCharacterRole(GameObject);
        } // End - SetCharacterRole

        /// <summary>
        /// The skin kind of the visual this marker belongs to (set by its VisualCharacterLoaderComponent).
        /// </summary>
        [TemplateIgnore(true)]
        [Browsable(false)]
        public MOBASkinType Skin { get; set; }

        internal bool renderMesh = true;
        /// <summary>
        /// Whether the marker's own mesh is shown (true unless the template says otherwise).
        /// </summary>
        public bool RenderMesh { set { renderMesh = value; } }

        /// <summary>
        /// The marker's own mesh, or null.
        /// </summary>
        internal MeshComponent mesh
        {
            get { return GameObject.GetComponent<MeshComponent>(); }
        }

        /// <summary>
        /// Takes the visual's skin kind and the character's role, then refreshes the marker effect.
        /// </summary>
        public void ApplySkin(MOBASkinType skin, CharacterRole role)
        {
            Skin = skin;
            characterRole = role;
            UpdateEffect();
        }

        /// <summary>
        /// Subclasses refresh their marker effect here.
        /// </summary>
        protected abstract void UpdateEffect();

        /// <summary>
        /// Whether the marker shows the target player's aura (set by the marked character's
        /// GameplayCharacterVFXComponent).
        /// </summary>
        public bool IsTargetPlayerAura { get; private set; }

        /// <summary>
        /// The marked location changed (the marked character's effects started): the marker takes
        /// the aura switch, refreshes its effect, then spawns the character's effects through
        /// SpawnVFXsCall when one was handed over (nothing once ct is cancelled).
        /// </summary>
        public async System.Threading.Tasks.Task OnLocationTargetedChangedAsync(System.Threading.CancellationToken ct, bool isTargetPlayerAura)
        {
            IsTargetPlayerAura = isTargetPlayerAura;
            UpdateEffect();
            if (SpawnVFXsCall != null && !ct.IsCancellationRequested)
                await SpawnVFXsCall(ct);
        }
    }
}
