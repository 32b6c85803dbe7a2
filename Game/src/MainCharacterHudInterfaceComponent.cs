/*
 * Keeps the HUD in step with the level's main character and with the fight's end. OnStart finds
 * the main character manager and the HUD on the world root, takes the fight manager's static
 * instance, and subscribes to each one's event. OnStop removes those subscriptions. A main
 * character change stores the new character and its skill manager, then sends one skill per HUD
 * slot to the HUD. The HUD's ready event repeats that send, so the slots are filled whichever of
 * the two events comes last. A finished fight opens the result screen.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;

namespace Game
{
    [KeepInHeadlessMode(false)]
    [Component("Character/Main Character/Main Character Hud Interface", false)]
    public class MainCharacterHudInterfaceComponent : Component
    {
        /// <summary>
        /// Pairs a talent tree's full talent list with the names chosen from it. Both arrays are
        /// kept as the references passed in.
        /// </summary>
        public class MOBATalentTreeHUDInformation
        {
            public readonly MOBATalent[] AllTalents;
            public readonly string[] ChosenTalentNames;

            public MOBATalentTreeHUDInformation(MOBATalent[] allTalents, string[] chosenTalentNames)
            {
                AllTalents = allTalents;
                ChosenTalentNames = chosenTalentNames;
            }
        }

        /*
         * Constants
         */

        private static readonly SkillComponent.SkillHudPositionId[] SkillsToUpdate = new[]
                                                                                     {
                                                                                         SkillComponent.SkillHudPositionId.FirstSkill,
                                                                                         SkillComponent.SkillHudPositionId.SecondSkill,
                                                                                         SkillComponent.SkillHudPositionId.ThirdSkill,
                                                                                         SkillComponent.SkillHudPositionId.FourthSkill,
                                                                                         SkillComponent.SkillHudPositionId.FifthSkill,
                                                                                         SkillComponent.SkillHudPositionId.AutoAttackSkill,
                                                                                         SkillComponent.SkillHudPositionId.GearSetSkill,
                                                                                         SkillComponent.SkillHudPositionId.LeaderSkill,
                                                                                         SkillComponent.SkillHudPositionId.PassiveSkill,
                                                                                     };

        public float LowHealthHUDEffectThreshold
        {
            set
            {

            }
        }

        /*
         * Audio
         */
        [Ixtarex.Util.Sound]
        public string LowHealthSFX
        {
            set
            {

            }
        }
        /*
         * Module lifecycle
         */
        protected override void OnCreate()
        {
        }

        /// <summary>
        /// Follows the level's main character: each new one's skills go to its world's HUD, the one the HUD's menu listens
        /// on (a match server's world beside the client's in the same program has its own).
        /// </summary>
        public override void OnStart()
        {
            // Both lookups may come back null. The guards below let the component start without a
            // manager or a HUD, and it then never hears that source's event.
            manager = World.Root.GetComponent<MainCharacterManagerComponent>(true);
            hud = World.Root.GetComponent<HudComponent>(true);
            if (manager != null)
                manager.CharacterChangedEvent += OnMainCharacterChanged;
            if (hud != null)
                hud.HUDReadyEvent += OnReadyToReceivePlayerCharacterInfo;
            // The fight manager comes from its static instance rather than from the root. When
            // that instance is null, no fight-over handling happens.
            fightManager = FightManagerComponent.Instance;
            if (fightManager != null)
                fightManager.FightOverEvent += OnFightOver;
        }

        public override void OnPostUpdate()
        {
        }

        /// <summary>
        /// Unsubscribes from the same objects OnStart stored, each under the same null check. The
        /// references themselves stay set after a stop.
        /// </summary>
        public override void OnStop()
        {
            if (manager != null)
                manager.CharacterChangedEvent -= OnMainCharacterChanged;
            if (hud != null)
                hud.HUDReadyEvent -= OnReadyToReceivePlayerCharacterInfo;
            if (fightManager != null)
                fightManager.FightOverEvent -= OnFightOver;
        }

        protected override void OnDestroy()
        {
        }

        private float lowHealthHUDEffectThreshold;

        /*
         * Specific management
         */
        private string lowHealthSFX;

        private Ixtarex.Engine.SoundEmitter lowHealthSoundEmitter;

        /// <summary>
        ///     Applies effect over HUD when character health reach a critical point.
        /// </summary>
        /// <param name="healthRatio">Current health / Max health.</param>
        private void LowHealthHUDEffect(float healthRatio)
        {
        }

        /// <summary>
        /// The character taken from the latest change event, null when that event names none.
        /// </summary>
        private CharacterComponent characterFollowed;
        /// <summary>
        /// The followed character's skill manager. It is null when there is no character or the
        /// character has none, and UpdateSkillsInfo then does nothing.
        /// </summary>
        private SkillManagerComponent skillManager;
        private CharacterComboComponent characterCombo;

        private List<SkillMeterComponent> metersToUpdateHUD;

        /// <summary>
        /// Slave related to the main character and to be updated on the HUD.
        /// </summary>
        private List<SkillComponent> slaveSkills;

        /// <summary>
        /// Stored in OnStart so that OnStop unsubscribes from the very objects it subscribed to.
        /// </summary>
        private MainCharacterManagerComponent manager;

        private HudComponent hud;
        private FightManagerComponent fightManager;
        private HudGamepadComponent hudGamepad;

        private GameDatabase gameDatabase;
        /*
         * Event handling
         */
        private void UpdateScreenDesaturation(bool active)
        {

        }

        /// <summary>
        /// Only the new character is read. The previous one carried in the event args is ignored
        /// here.
        /// </summary>
        private void OnMainCharacterChanged(object sender, MainCharacterChangedEventArgs e)
        {
            characterFollowed = e.CharacterFollowed;
            // When the new character is null, skillManager becomes null too. UpdateSkillsInfo then
            // returns early, and the HUD slots keep whatever they showed before.
            skillManager = characterFollowed?.GameObject.GetComponent<SkillManagerComponent>();
            UpdateSkillsInfo();
        }

        /// <summary>
        /// The followed character's skills go to the HUD.
        /// </summary>
        private void UpdateSkillsInfo()
        {
            // Runs from both the character change and the HUD ready event and exits here until
            // both exist. Example: a character with skills placed at FirstSkill and
            // AutoAttackSkill gets those two slots filled, and the other seven positions in
            // SkillsToUpdate are sent null. If two active skills share a position, only the first
            // one listed is sent.
            if (hud == null || skillManager == null)
                return;
            // Each HUD slot gets the new character's skill of that place (none when it has none).
            foreach (SkillComponent.SkillHudPositionId position in SkillsToUpdate)
                hud.UpdateSkillInfo(position, System.Linq.Enumerable.FirstOrDefault(skillManager.ActiveSkills, skill => skill.SkillHudPosition == position), true);
        }

        private void OnMainCharacterSlaveAdded(object sender, SlaveChangedEventArgs e)
        {
            
        }

        private void OnMainCharacterSlaveRemoved(object sender, SlaveChangedEventArgs e) { }

        private void OnMainCharacterHealthChangedEvent(object sender, HealthChangedEventArgs e)
        {
         
        }

        private void OnMainCharacterComboChanged(object sender, EventArgs e)
        {
           
        }

        private void OnReadyToReceivePlayerCharacterInfo(object sender, EventArgs e) {
            // A HUD that comes up after the main character was chosen gets its skills now.
            UpdateSkillsInfo();
        }

        private void OnSwitchCharacterEvent(object sender, HudGamepadComponent.SwitchCharacterEventArgs e) { }

        /// <summary>
        /// Any result other than VICTORY is reported as Failed.
        /// </summary>
        private void OnFightOver(object sender, FightOverEventArgs e) {
            // The HUD shows the fight's result: a win of the player's side succeeds the mission.
            if (hud != null)
                hud.ShowResultScreen(e.FightResult == FightOverEventArgs.Result.VICTORY ? MissionResult.Status.Success : MissionResult.Status.Failed);
        }

        private void OnMainCameraChanged(object sender, World.SetActiveCameraEventArgs e) { }

        private void OnMainCharacterSkillSetChanged(object sender, EventArgs e) { }

        private MultiplayerComponent multiplayer;

        private string previousTechniqueMap;
        private bool techniqueWasInitialized;

        private VignettePostProcess vignette;
    }
}
