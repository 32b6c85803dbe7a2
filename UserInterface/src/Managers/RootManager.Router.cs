namespace UserInterface.Managers
{
    public partial class RootManager
    {
        private RouterManager _routerManager;

        /// <summary>
        /// The root's router, which takes the player from screen to screen.
        /// </summary>
        public RouterManager routerManager
        {
            get { return _routerManager ??= new RouterManager(this); }
        }
    }
}
