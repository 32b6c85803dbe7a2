namespace Ixtarex.Engine.UI.Animation
{
    /// <summary>
    /// Handed to Tween constructors, which react to its cancellation event.
    /// </summary>
    public class TweenCancellationToken
    {
        private System.EventHandler cancellationEvent;
        private bool hasBeenInvoked;
        public event System.EventHandler CancellationEvent
        {
            add { }
            remove { }
        }
        public bool HasBeenInvoked
        { get; private set; }
        public void Invoke()
        {
        }
        public void Reset()
        {
        }
    }
}
