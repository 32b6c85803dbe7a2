/*
 * Sets its object's world rotation to one of two quaternions, chosen by whether the faction of the
 * character that the main character manager follows is the player's. From post-start until stop it
 * listens to the manager's character changes. Each rotation setter, and each faction change of the
 * followed character, applies the choice again. Before any player faction is known, the enemy
 * rotation is applied.
 */
using Ixtarex.Engine;

namespace Game
{
    [KeepInHeadlessMode(false)]
    class MOBAEnvironmentRotationComponent : Component
    {
        MainCharacterManagerComponent mainCharacterManager;
        FactionComponent playerFaction;
        FactionComponent enemyFaction;

        Quaternion playerFactionRotation;
        Quaternion enemyFactionRotation;

        public Quaternion PlayerFactionRotation
        {
            set
            {
                playerFactionRotation = value;
                UpdateRotation();
            }
        }

        public Quaternion EnemyFactionRotation
        {
            set
            {
                enemyFactionRotation = value;
                UpdateRotation();
            }
        }

        public override void OnPostStart()
        {
            // Searches from the world root, so the manager may sit anywhere in the scene; without
            // one no event is hooked, and only the setters move the object.
            mainCharacterManager = World.Root.GetComponent<MainCharacterManagerComponent>(true);
            if (mainCharacterManager != null)
            {
                mainCharacterManager.CharacterChangedEvent += MainCharacterChangedEvent;
                // Reads the followed character's faction into both faction fields without applying
                // a rotation; the next setter call or character change applies it.
                UpdatePerFaction();
            }
        }

        public override void OnStop()
        {
            if (mainCharacterManager != null)
                mainCharacterManager.CharacterChangedEvent -= MainCharacterChangedEvent;
        }
        
        void MainCharacterChangedEvent(object sender, MainCharacterChangedEventArgs e)
        {
            if (e.CharacterFollowed == null)
                return;

            // An old character other than the new one takes the enemy branch below; the followed
            // character then sets the player faction and the rotation.
            MainCharacterFactionChanged(e.OldCharacter, e.OldCharacter?.Faction);
            MainCharacterFactionChanged(e.CharacterFollowed, e.CharacterFollowed?.Faction);
        }

        void UpdatePerFaction()
        {
            var playerCharacter = mainCharacterManager.CharacterFollowed;
            if(playerCharacter == null)
                return;

            playerFaction = playerCharacter.Faction;
            enemyFaction = playerCharacter.Faction;
        }

        void UpdateRotation()
        {
            // The player rotation is used only when the player faction is the scene's main
            // faction (the one the level marks as the player's). Otherwise the enemy rotation is used.
            this.GameObject.WorldRotation = playerFaction != null && playerFaction.IsPlayerFaction ? playerFactionRotation : enemyFactionRotation;
        }

        void MainCharacterFactionChanged(CharacterComponent source, FactionComponent newFaction)
        {
            if (source == null)                 return;  

            if(source == mainCharacterManager.CharacterFollowed)
            {
                playerFaction = newFaction;
                UpdateRotation();
            }
            else
            {
                if(source.Faction != null && source.Faction.Type == FactionType.Enemy)
                {
                    enemyFaction = newFaction;
                    UpdateRotation();
                }
            }
        }
    }
}
