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
            add { this.cancellationEvent += value; }
            remove { this.cancellationEvent -= value; }
        }
        public bool HasBeenInvoked
        {
            get { return this.hasBeenInvoked; }
            private set { this.hasBeenInvoked = value; }
        }
        /// <summary>
        /// Cancels every tween given this token.
        /// </summary>
        public void Invoke()
        {
            this.HasBeenInvoked = true;
            this.cancellationEvent?.Invoke(this, System.EventArgs.Empty);
        }
        /// <summary>
        /// Forgets the tweens given this token; it cancels nothing afterwards.
        /// </summary>
        public void Dispose()
        {
            this.cancellationEvent = null;
        }
        public void Reset()
        {
            this.HasBeenInvoked = false;
        }
    }
}
