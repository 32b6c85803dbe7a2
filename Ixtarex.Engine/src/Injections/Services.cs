using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Aspects.Injections
{
    /// <summary>
    /// The services a user component reaches, injected into it: the chat service of its session,
    /// the device's infos and the social profile of its world.
    /// </summary>
    public class Services
    {
        private readonly UserComponentBase component;

        public Services(UserComponentBase component)
        {
            this.component = component;
        }

        public ChatService ChatService
        {
            get { return component.Session.GetService<ChatService>(); }
        }

        public AuthenticationComponent.IDeviceInfos SystemInfo
        {
            get { return component.World.Authentication.DeviceInfos; }
        }

        public SocialProfileComponent SocialProfileService
        {
            get { return component.World.GetComponentByType<SocialProfileComponent>(); }
        }
    }
}
