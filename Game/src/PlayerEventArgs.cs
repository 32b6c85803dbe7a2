/*
 * Routed event arguments carrying the PlayerComponent that a player creation or destruction event
 * is raised for.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Util;
using Ixtarex.Engine;

namespace Game
{
    public class PlayerEventArgs : RoutedEventArgs
    {
        PlayerComponent _player = null;
        public PlayerComponent Player { [MethodImpl(MethodImplOptions.NoInlining)] set { _player = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return _player; } }

    }
}
