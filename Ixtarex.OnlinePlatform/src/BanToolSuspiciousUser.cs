/*
 * Carries what is reported about a suspicious user: an anonymous credential, the GGI, a version
 * number, a client id and the environnement string.
 */
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Ixtarex.OnlinePlatform {
    public class BanToolSuspiciousUser {
        private Credential anonymous;
        private int ggi;
        private int version;
        private string clientId;
        private string environnement;

        /// <summary>
        /// Every property here is write-only: values go into the private fields and can't be read
        /// back through this type's public members.
        /// </summary>
        public Credential Anonymous{
            set {
                anonymous = value;
            }
        }

        public int GGI{
            set {
                ggi = value;
            }
        }

        public int Version{
            set {
                version = value;
            }
        }

        public string ClientId{
            set {
                clientId = value;
            }
        }

        public string Environnement{
            set {
                environnement = value;
            }
        }

    }
}
