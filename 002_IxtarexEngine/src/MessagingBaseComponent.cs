namespace Ixtarex.Engine
{
    [Ixtarex.Engine.Component("Online Platform/Alerts", false)]
    public class MessagingBaseComponent : UserComponentBase
    {
        protected override void OnCreate()
        {
            base.OnCreate();
        }
    }
}
