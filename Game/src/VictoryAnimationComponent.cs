using System;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Aspects;


namespace Game
{
    /// <summary>
    /// Scriptable menu character animation component for the victory animation. Its scriptable
    /// entry takes the main player object, three ally objects and a done event output. It also
    /// holds an only-alive-champions flag and a player faction reference.
    /// </summary>
    [Scriptable]
    [Component("Gameplay/Victory Animation", false)]
    internal class VictoryAnimationComponent : MenuCharacterAnimationComponent
    {
        private bool m_onlyAliveChampions;
        private FactionComponent playerFaction;

        public bool OnlyAliveChampions { set { m_onlyAliveChampions = value; } }

        public override void OnStart()
        {
        }

        [Scriptable]
        public void PlayVictoryAnimation(GameObject mainPlayerTransform, GameObject ally1Transform, GameObject ally2Transform, GameObject ally3Transform, MethodBlock.EventOut done)
        {
        }

        /// <summary>
        /// Private async counterpart that takes a cancellation token and a plain Action in place of
        /// the EventOut.
        /// </summary>
        private async Task PlayVictory(GameObject mainPlayerTransform, GameObject ally1Transform, GameObject ally2Transform, GameObject ally3Transform, CancellationToken ct, Action done)
        {
        }
    }
}
