using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Only AddCtg, AddPromotedGame and AddType take an argument, a caller-supplied string. Every
    /// other Add method takes no parameters.
    /// </summary>
    public class HitsFedRequestMessage : Ixtarex.OnlinePlatform.FedRequestMessage
    {
        /// <summary>
        /// A hit of the session's player, sent to the tracking service.
        /// </summary>
        public HitsFedRequestMessage(Session session) : base(OnlineService.Tracking, "hits", session)
        {
        }

        /// <summary>
        /// The setter is private, so World cannot be assigned from outside this class.
        /// </summary>
        private Ixtarex.Engine.World World
        {
            set
            {
            }
        }

        public void AddAdvertisementTrackingEnabled()
        {
        }

        public void AddAge()
        {
        }

        public void AddAndroidHDIDFV()
        {
        }

        public void AddAndroidOS()
        {
        }

        public void AddAndroidUDID()
        {
        }

        public void AddAndroidUID()
        {
        }

        public void AddAnonymous()
        {
        }

        public void AddClientId()
        {
        }

        public void AddCountry()
        {
        }

        public void AddCtg(string ctg)
        {
        }

        public void AddDevice()
        {
        }

        public void AddDeviceDate()
        {
        }

        public void AddFacebook()
        {
        }

        public void AddFirmware()
        {
        }

        public void AddFrom()
        {
        }

        public void AddGame()
        {
        }

        public void AddGameCenter()
        {
        }

        public void AddGameCircle()
        {
        }

        public void AddGameVersion()
        {
        }

        public void AddGGI()
        {
        }

        public void AddGLLive()
        {
        }

        public void AddGoogle()
        {
        }

        public void AddGVersion()
        {
        }

        public void AddGender()
        {
        }

        public void AddIdfa()
        {
        }

        public void AddIdfaOptout()
        {
        }

        public void AddIdfv()
        {
        }

        public void AddIgpVersion()
        {
        }

        public void AddInstallDate()
        {
        }

        public void AddJailBroken()
        {
        }

        public void AddLanguage()
        {
        }

        public void AddOfflineLaunches()
        {
        }

        public void AddOperator()
        {
        }

        public void AddPP()
        {
        }

        public void AddPromotedGame(string promotedGame)
        {
        }

        public void AddResume()
        {
        }

        public void AddType(string type)
        {
        }

        public void AddUniqueDeviceIdentifier()
        {
        }

        public void AddVersion()
        {
        }

        public void AddDecrypted()
        {
        }
    }
}
