using Ixtarex.Engine;
using System.Runtime.CompilerServices;
using Game;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Combat action that heals its character by HealthPctPerSecond percent of its maximum health a
    /// second, and reports Success on every call. The heal rate defaults to 0.
    /// </summary>
    [SequenceBlock("Heal", "Behaviour Tree/Actions/Combat")]
    class BT_Action_Heal : BT_ActionBlock
    {
        [BlockPropertyAttribute]
        public float HealthPctPerSecond
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                healthPctPerSecond = value;
            }
        }

        float healthPctPerSecond = 0f;
        HealthComponent healthCmp;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BT_Action_Heal()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Init(IScriptContext context)
        {
            healthCmp = context.runtime.GetComponent<HealthComponent>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Run(Connection input, IScriptContext context, Ixtarex.Sequences.RunResult result)
        {
            healthCmp.HealPercentage(healthPctPerSecond * context.DeltaTime);
            result.Return(RunResult.Success);
        }
    }
}
