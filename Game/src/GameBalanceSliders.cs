/*
 * Debug balance sliders, each a write-only static property that, when set, applies a multiplier or
 * flag to every current object of one group (players, allies, enemies, all characters, or every
 * entry) through that object's record in GameObjectInfos. The setters index GameObjectInfos by
 * each object they find, so each such object needs a record there. Movement speed combines two
 * stored factors, fMovementSpeed and fPlayerMovementSpeed, and also replaces the top entry of each
 * object's speed parameter stack. ResetSliders sets the stored fields and runs every setter with
 * 1, or false for the cooldown flag.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;


namespace Game
{
    partial class GameBalanceSliders
    {
		#region sliders

		[Debug("Balance")]
        [DebugRange(0, 4, int.MinValue, 0.01f)]
        public static float PlayerMovementSpeed { set
            {
                // The player speed is the global slider times this one. For example, global 1.5
                // and player 2 give 3.
                fPlayerMovementSpeed = value;
                // Iterates players only; gameObject.Value is both the key into GameObjectInfos and
                // the owner of the parameter stack.
                foreach (var gameObject in Application.AllObjectsWithProperty<PlayerComponent>())
				{
                    // The speed before this change is kept so the override branch can shift by the
                    // difference.
                    float prevMvtSpeed = GameObjectInfos[gameObject.Value].MovementSpeed.Value;
                    // Reads the stored global factor, so this slider and MovementSpeed give the
                    // same product whichever is set last.
                    GameObjectInfos[gameObject.Value].MovementSpeed.Value = fMovementSpeed * value;
                    if (!GameObjectInfos[gameObject.Value].StaticMovementOverride.HasValue)
                    {
                        // Pop then Push keeps the stack depth the same but replaces whatever sits
                        // on top. The top entry must therefore be the earlier speed push.
                        gameObject.Value.Parameters.Pop();
                        gameObject.Value.Parameters.Push("speed", GameObjectInfos[gameObject.Value].MovementSpeed.Value);
                    }
                    else
                    { 
                        // A static override is shifted by the new combined speed minus the previous
                        // speed rather than replaced. For example, previous 1 and new 1.5 raise
                        // it by 0.5.
                        GameObjectInfos[gameObject.Value].StaticMovementOverride += GameObjectInfos[gameObject.Value].MovementSpeed.Value - prevMvtSpeed;
                        // Both branches replace the top speed entry; here the pushed value is the
                        // shifted override, not the multiplier.
                        gameObject.Value.Parameters.Pop();
                        gameObject.Value.Parameters.Push("speed", GameObjectInfos[gameObject.Value].StaticMovementOverride.Value);
                    }
                }
            }
        }

		[Debug("Balance")]
        [DebugRange(0, 4, int.MinValue, 0.01f)]
        public static float MovementSpeed
        {
            set
            {
                // Stored before the loop because the loop reads fMovementSpeed back.
                fMovementSpeed = value;
                // Covers every character, players included, which is why the player factor is
                // folded in below.
                foreach (var gameObject in Application.AllObjectsWithProperty<CharacterComponent>())
                {
                    // Characters with a static override are left alone by this slider, unlike in
                    // PlayerMovementSpeed, which shifts the override.
                    if (!GameObjectInfos[gameObject.Value].StaticMovementOverride.HasValue)
                    {
                        // Players keep their own factor on top of the global one, so the two
                        // sliders combine whichever is set last.
                        GameObjectInfos[gameObject.Value].MovementSpeed.Value = fMovementSpeed * (gameObject.Value.Is<PlayerComponent>() ? fPlayerMovementSpeed : 1);
                        // Same Pop-then-Push as PlayerMovementSpeed, so the top stack entry must
                        // again be the earlier speed push.
                        gameObject.Value.Parameters.Pop();
                        gameObject.Value.Parameters.Push("speed", GameObjectInfos[gameObject.Value].MovementSpeed.Value);
                    }
                }
            }
        }

        /// <summary>
        /// The slider value replaces AttackSpeedMultiplier outright rather than scaling its current
        /// value.
        /// </summary>
        [Debug("Balance")]
        [DebugRange(0, 4, int.MinValue, 0.01f)]
        public static float AllyAttackSpeed { set
            {
                foreach (var gameObject in Application.AllObjectsWithProperty<AlliesComponent>())
				{
                    // Only objects that exist when the slider changes are updated here.
                    GameObjectInfos[gameObject.Value].AttackSpeedMultiplier.Value = value;
                }
            }
        }

        [Debug("Balance")]
        [DebugRange(0, 4, int.MinValue, 0.01f)]
        public static float EnemyAttackSpeed
        {
            set
            {
                // Same replacement as AllyAttackSpeed, for enemy objects.
                foreach (var gameObject in Application.AllObjectsWithProperty<EnemyComponent>())
                {
                    GameObjectInfos[gameObject.Value].AttackSpeedMultiplier.Value = value;
                }
            }
        }

        [Debug("Balance")]
        public static bool PlayerNoCooldown
        {
            set
            {
                // Only objects with a player component get the flag; the value set here is not
                // stored in a field.
                foreach (var gameObject in Application.AllObjectsWithProperty<PlayerComponent>())
                {
                    // Writes the stats flag directly. The reset stores its value in
                    // fAllyNoCooldown.
                    GameObjectInfos[gameObject.Value].Stats.NoCooldown = value;
                }
            }
        }

        [Debug("Balance")]
        [DebugRange(0, 4, int.MinValue, 0.01f)]
        public static float PlayerSkillCooldown
        {
            set
            {
                // CooldownMultiplier is set to the raw slider value for each player.
                foreach (var gameObject in Application.AllObjectsWithProperty<PlayerComponent>())
                {
                    GameObjectInfos[gameObject.Value].CooldownMultiplier.Value = value;
                }
            }
        }

        [Debug("Balance")]
        [DebugRange(0, 4, int.MinValue, 0.01f)]
        public static float AllySkillCooldown
        {
            set
            {
                // Writes the same CooldownMultiplier record as the player slider, so an object
                // found by both loops keeps whichever was set last.
                foreach (var gameObject in Application.AllObjectsWithProperty<AlliesComponent>())
                {
                    GameObjectInfos[gameObject.Value].CooldownMultiplier.Value = value;
                }
            }
        }

        [Debug("Balance")]
        [DebugRange(0, 4, int.MinValue, 0.01f)]
        public static float EnemySkillCooldown
        {
            set
            {
                foreach (var gameObject in Application.AllObjectsWithProperty<EnemyComponent>())
                {
                    GameObjectInfos[gameObject.Value].CooldownMultiplier.Value = value;
                }
            }
        }

        [Debug("Balance")]
        [DebugRange(0, 4, int.MinValue, 0.01f)]
        public static float AllyHP
        {
            set
            {
                foreach (var gameObject in Application.AllObjectsWithProperty<AlliesComponent>())
                {
                    // HealthMultiplier is written directly; this setter stores nothing in fAllyHP.
                    GameObjectInfos[gameObject.Value].HealthMultiplier.Value = value;
                }
            }
        }

        [Debug("Balance")]
        [DebugRange(0, 4, int.MinValue, 0.01f)]
        public static float EnemyHP
        {
            set
            {
                // Recorded in fEnemyHP, though no setter in this class reads that field back.
                fEnemyHP = value;
                foreach (var gameObject in Application.AllObjectsWithProperty<EnemyComponent>())
                {
                    GameObjectInfos[gameObject.Value].HealthMultiplier.Value = value;
                }
            }
        }

        [Debug("Balance")]
        [DebugRange(0, 4, int.MinValue, 0.01f)]
        public static float BuffDuration
        {
            set
            {
                // Applied to every entry in GameObjectInfos, whatever the faction.
                foreach(var characterInfos in GameObjectInfos.Values)
                {
                    // Iterates records rather than objects, so it also reaches records whose
                    // object carries none of the faction components.
                    characterInfos.BuffDurationMultiplicativeModBalance.Value = value;
                }
            }
        }
        [Debug("Balance")]
        [DebugRange(0, 4, int.MinValue, 0.01f)]
        public static float AllyDamageDealt
        {
            set
            {
                // The value is stored in fAllyDamageDealt before it is applied to each ally.
                fAllyDamageDealt = value;
                foreach (var gameObject in Application.AllObjectsWithProperty<AlliesComponent>())
                {
                    GameObjectInfos[gameObject.Value].AttackDamageMultiplier.Value = value;
                }
            }
        }
        [Debug("Balance")]
        [DebugRange(0, 4, int.MinValue, 0.01f)]
        public static float AllyHealDealt
        {
            set
            {
                fAllyHealDealt = value;
                foreach (var gameObject in Application.AllObjectsWithProperty<AlliesComponent>())
                {
                    // Healing uses the HealingBonusMultiplicativeModBalance record, separate from
                    // AttackDamageMultiplier above.
                    GameObjectInfos[gameObject.Value].HealingBonusMultiplicativeModBalance.Value = value;
                }
            }
        }
        [Debug("Balance")]
        [DebugRange(0, 4, int.MinValue, 0.01f)]
        public static float EnemyDamageDealt
        {
            set
            {
                fEnemyDamageDealt = value;
                foreach (var gameObject in Application.AllObjectsWithProperty<EnemyComponent>())
                {
                    GameObjectInfos[gameObject.Value].AttackDamageMultiplier.Value = value;
                }
            }
        }
        [Debug("Balance")]
        [DebugRange(0, 4, int.MinValue, 0.01f)]
        public static float EnemyHealDealt
        {
            set
            {
                fEnemyHealDealt = value;
                // Same pattern as EnemyDamageDealt, writing the healing record instead of the
                // damage one.
                foreach (var gameObject in Application.AllObjectsWithProperty<EnemyComponent>())
                {
                    GameObjectInfos[gameObject.Value].HealingBonusMultiplicativeModBalance.Value = value;
                }
            }
        }

		/// <summary>
		/// These two start at 1 because the movement setters multiply by them. A 0 here would make
		/// every speed 0.
		/// </summary>
		private static float fPlayerMovementSpeed = 1;
		/// <summary>
		/// Global factor read by both movement setters.
		/// </summary>
		private static float fMovementSpeed = 1;
		/// <summary>
		/// Backing values written by some setters and by ResetSliders; of all these fields only
		/// fPlayerMovementSpeed and fMovementSpeed are read back by any setter.
		/// </summary>
		private static float fAllyAttackSpeed;
		private static float fEnemyAttackSpeed;
		private static bool fAllyNoCooldown;
		private static float fPlayerSkillCooldown;
		private static float fAllySkillCooldown;
		private static float fEnemySkillCooldown;
		private static float fAllyHP;
		private static float fEnemyHP;
		private static float fBuffDuration;
		private static float fAllyDamageDealt;
		private static float fAllyHealDealt;
		private static float fEnemyDamageDealt;
		private static float fEnemyHealDealt;

		[Debug("Balance")]
        [DebugMethodChangedData]
        public static void ResetSliders()
        {
            // Order matters. PlayerMovementSpeed still multiplies by the old global value, and the
            // MovementSpeed line after it recomputes non-overridden characters with both factors
            // at 1. Each line sets the field first and then runs the setter with 1.
            PlayerMovementSpeed = fPlayerMovementSpeed = 1;
            // Example: with global 2 and player 1.5 before the reset, the line above gives players
            // 2 times 1 = 2 and shifts any player override by 2 minus 3 = -1; this line then sets
            // every character without an override to 1 times 1 = 1. Characters with an override
            // keep it here.
            MovementSpeed = fMovementSpeed = 1;
            AllyAttackSpeed = fAllyAttackSpeed = 1;
            EnemyAttackSpeed = fEnemyAttackSpeed = 1;
            // The false assigned to the field flows into PlayerNoCooldown and clears the flag on
            // players.
            PlayerNoCooldown = fAllyNoCooldown = false;
            PlayerSkillCooldown = fPlayerSkillCooldown = 1;
            AllySkillCooldown = fAllySkillCooldown = 1;
            EnemySkillCooldown = fEnemySkillCooldown = 1;
            AllyHP = fAllyHP = 1;
            EnemyHP = fEnemyHP = 1;
            // Sets the buff multiplier on every GameObjectInfos record, not just one faction.
            BuffDuration = fBuffDuration = 1;
            AllyDamageDealt = fAllyDamageDealt = 1;
            AllyHealDealt = fAllyHealDealt = 1;
            EnemyDamageDealt = fEnemyDamageDealt = 1;
            // Last of the resets; the order of the lines after the two movement lines does not
            // change the result, since each writes a different record.
            EnemyHealDealt = fEnemyHealDealt = 1;
        }

		#endregion sliders

	}
}
