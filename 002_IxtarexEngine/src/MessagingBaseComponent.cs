namespace Ixtarex.Engine
{
    [Ixtarex.Engine.Component("Online Platform/Alerts", false)]
    public class MessagingBaseComponent : UserComponentBase
    {
        /// <summary>
        /// Every derived messaging component allows multiple instances on one object.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            this.allowMultipleInstances = true;
        }
    }
}
