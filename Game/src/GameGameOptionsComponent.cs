/*
 * A game-specific options component that is kept in headless mode and passes performance options
 * straight to GameOptionPerformanceProfileComponent.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using System.Runtime.CompilerServices;

namespace Game
{
    [Ixtarex.Engine.ComponentAttribute( "Game GameOptions", false )]
    [KeepInHeadlessMode( true )]
    public class GameGameOptionsComponent : GameOptionPerformanceProfileComponent
    {
        [MethodImpl( MethodImplOptions.NoInlining )]
        public override void ApplyPerformanceOption( string setting, object value )
        {
            base.ApplyPerformanceOption( setting, value );
        }
    }
}
