/*
 * Describes one achievement tied to a buff: an achievement id, a buff id, and whether adding or
 * removing that buff is the trigger. Completed can only be set by the class itself. OnAddBuff and
 * OnRemoveBuff take a sender and BuffComponent.BuffEventArgs, the shape of a buff event handler.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game
{
    [ScriptableAttribute]
    [Ixtarex.Engine.ComponentAttribute( "Gameplay/Achievements/ActionAchievement", false)]
    public class ActionAchievementComponent : Component
    {
        public enum AchievementEventType
        {
            /// <summary>
            /// The values 0 and 1 are given explicitly, so stored numbers keep their meaning even
            /// if the members are reordered.
            /// </summary>
            OnRemove = 0,
            OnAdd = 1
        }

        public string AchievementId { [MethodImpl( MethodImplOptions.NoInlining )] set; private get; }

        public string BuffId { [MethodImpl( MethodImplOptions.NoInlining )] set; private get; }

        public AchievementEventType Event { [MethodImpl( MethodImplOptions.NoInlining )] set; private get; }

        public bool Completed { [MethodImpl( MethodImplOptions.NoInlining )] private set; get; }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public void OnRemoveBuff( object sender, BuffComponent.BuffEventArgs e )
        {
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public void OnAddBuff( object sender, BuffComponent.BuffEventArgs e )
        {
        }
    }
}
