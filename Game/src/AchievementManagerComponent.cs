/*
 * Holds the list of action achievements that make up one achievement group. The list can be set
 * from outside, but only this class can read it. Its start, post-start and stop hooks are
 * overridden with empty bodies.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game
{
    [ScriptableAttribute]
    [Ixtarex.Engine.ComponentAttribute( "Gameplay/Achievements/AchievementGroup", false)]
    internal class AchievementManagerComponent : Component
    {
        public List<ActionAchievementComponent> Achievements { [MethodImpl( MethodImplOptions.NoInlining )] set; private get; }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public override void OnStart()
        {
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public override void OnPostStart()
        {
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public override void OnStop()
        {
        }
    }
}
