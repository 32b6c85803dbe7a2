using Ixtarex.Util;

namespace Game
{
    /// <summary>
    /// The rivals' state is to be checked again (the rivals menu refreshes on it): raised on the profile's
    /// object when the server sets the time the next rival is available.
    /// </summary>
    public class CheckRivalEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// The rivals event: bubbles from the profile's object to its parents and the world.
        /// </summary>
        public static readonly RoutedEvent<CheckRivalEventArgs> CheckRival = new RoutedEvent<CheckRivalEventArgs>(RoutingStrategy.Bubble);

        /// <summary>
        /// Only the next rival's timer changed; the unlocked rivals are the same.
        /// </summary>
        public bool CheckOnlyTimer;
    }
}
