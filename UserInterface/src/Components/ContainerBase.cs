/*
 * A stage container whose life follows the stage. When it is added, OnAdded runs Init, then
 * RegisterEventListeners, then raises OnLoad. When it is removed, OnRemoved runs
 * UnregisterEventListeners, then Destroy. Subclasses fill in those four virtual hooks. The content
 * helpers read and move the mc_content sprite, through ContentPanel, against the container's own
 * Width and Height. Root and CachedStates reach state shared by every view, through
 * RootManager.Instance and CachedStates.Shared.
 */
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Managers;
namespace UserInterface.Components
{
    public class ContainerBase : UIContainer, global::Ixtarex.Aspects.IFastAccess
    {
        protected TweenCancellationToken _cancellationToken;
        private string _viewId;
        /// <summary>
        /// Every content helper below reads this through ContentPanel with no null check, so it
        /// must be set before any of them runs.
        /// </summary>
        protected global::Ixtarex.Engine.UI.Flash.Display.Sprite mc_content;
        private static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        protected RootManager Root
        {
            // Reads the singleton on every access, so it always follows whatever
            // RootManager.Instance holds at that moment.
            get { return RootManager.Instance; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                return;
            }
        }
        public string ViewId
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                return;
            }
        }
        public bool DebugShow
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                return;
            }
        }
        /// <summary>
        /// The game-side object the container shows, set by whoever makes the container.
        /// </summary>
        public object Model { get; set; }

        /// <summary>
        /// The kind of content the view shows.
        /// </summary>
        public UserInterface.Content.ContentType ContentType { get; set; }
        /// <summary>
        /// The frames the container lets pass before it acts again on a change it was sent.
        /// </summary>
        public int FrameSkip { get; set; }
        public global::Ixtarex.Engine.UI.Flash.Display.Sprite Content
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;
        }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ContainerBase() { }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnAdded()
        {
            // On the stage the view sets itself up, then listens.
            Init();
            RegisterEventListeners();
            // Raised last, so a handler sees a view whose Init and listener registration have both
            // run; the null-conditional skips the call when no one subscribed.
            OnLoad?.Invoke(this);
        }
        /// <summary>
        /// Raised once the view is set up on the stage (after Init), with the view.
        /// </summary>
        public event global::System.Action<object> OnLoad;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnRemoved()
        {
            // The reverse of OnAdded's order: the view stops listening first, then Destroy tears
            // it down.
            UnregisterEventListeners();
            Destroy();
        }
        /// <summary>
        /// The base bodies of these four hooks do nothing, so an override may skip calling base.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void Init() { }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void Destroy() { }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void RegisterEventListeners() { }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void UnregisterEventListeners() { }
        /// <summary>
        /// Show and Hide only set Visible; nothing is loaded or released.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Show() { Visible = true; }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Hide() { Visible = false; }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void InvokeCancellationToken() { }
        /// <summary>
        /// What the UI keeps of the player's current situation, shared by every view.
        /// </summary>
        protected CachedStates CachedStates { get { return CachedStates.Shared; } }
        /// <summary>
        /// The content child the container places (mc_content).
        /// </summary>
        protected global::Ixtarex.Engine.UI.Flash.Display.Sprite ContentPanel { get { return mc_content; } }
        /// <summary>
        /// The content's position and size.
        /// </summary>
        protected global::Ixtarex.Engine.UI.Flash.Geom.Rectangle ContentBounds
        {
            // A new Rectangle on every read, so changing the result does not move the panel; for
            // example, a panel at (10, 20) sized 100 by 50 gives Rectangle(10, 20, 100, 50).
            get { return new global::Ixtarex.Engine.UI.Flash.Geom.Rectangle(ContentPanel.X, ContentPanel.Y, ContentPanel.Width, ContentPanel.Height); }
        }
        /// <summary>
        /// Clamps the content's size to the container's.
        /// </summary>
        protected void LimitContentBounds()
        {
            // Only ever shrinks: in a 200-wide container, a 300-wide panel becomes 200 and a
            // 150-wide one stays 150; X and Y are left as they are.
            ContentPanel.Width = global::System.Math.Min(ContentPanel.Width, Width);
            ContentPanel.Height = global::System.Math.Min(ContentPanel.Height, Height);
        }
        /// <summary>
        /// Copies only X and Y from bounds; its Width and Height are not used.
        /// </summary>
        protected void PositionContent(global::Ixtarex.Engine.UI.Flash.Geom.Rectangle bounds)
        {
            ContentPanel.X = bounds.X;
            ContentPanel.Y = bounds.Y;
        }
        protected void PositionContentAtCenter(global::Ixtarex.Engine.UI.Flash.Geom.Rectangle bounds)
        {
            // Centres by the size of bounds, not the panel's own: a container 400 wide with bounds
            // 100 wide gives X = 150; bounds wider than the container give a negative offset.
            ContentPanel.X = (Width - bounds.Width) / 2f;
            ContentPanel.Y = (Height - bounds.Height) / 2f;
        }
        protected void PositionContentAtLeft(global::Ixtarex.Engine.UI.Flash.Geom.Rectangle bounds)
        {
            // X is pinned to the container's left edge, and only Y comes from bounds.
            ContentPanel.X = 0f;
            ContentPanel.Y = bounds.Y;
        }
        protected void PositionContentAtRight(global::Ixtarex.Engine.UI.Flash.Geom.Rectangle bounds)
        {
            // Puts the right edge of bounds on the container's right edge: a container 400 wide
            // with bounds 120 wide gives X = 280.
            ContentPanel.X = Width - bounds.Width;
            ContentPanel.Y = bounds.Y;
        }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value) { }
    }
}
