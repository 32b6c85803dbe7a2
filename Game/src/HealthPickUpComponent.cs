/*
 * Heals a champion who collects it by a share of their maximum health, plays a one-shot effect on
 * them, then runs the base pick-up behavior.
 */
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    [Component("MOBA/PickUps/Health")]
    class HealthPickUpComponent : PickUpComponent
    {
        public float HealthAmount
        {
            get;
            set;
        }

        [FileName("All", "*.tx")]
        [PrePool(1, 4, false, false)]
        public string HealVFX
        {
            get;
            set;
        }

        protected override void OnCreate() { }

        protected override void ActivateEffect(CharacterComponent champion)
        {
            float maxHp = champion.Health.Max;
            float recoveredValue = maxHp * HealthAmount;
            float currentHp = champion.Health.Amount;

            champion.CharacterVFXHandler?.PlayOneShot(HealVFX);

            // HealthAmount is a fraction of maximum health, and the heal is capped at the missing
            // health. For example, with max 1000, HealthAmount 0.25 and current 900, 900 + 250 ≥
            // 1000, so 100 is healed instead of 250.
            if (currentHp + recoveredValue >= maxHp)
            {
                champion.Health.Heal(new Healing(GameObject, null, maxHp - currentHp, Healing.Type.HealthPickUp));
            }
            else
            {
                champion.Health.Heal(new Healing(GameObject, null, recoveredValue, Healing.Type.HealthPickUp));
            }
            base.ActivateEffect(champion);
        }
    }
}
