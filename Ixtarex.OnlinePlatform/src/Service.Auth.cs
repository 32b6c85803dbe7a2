using System;

namespace Ixtarex.OnlinePlatform
{
    public abstract partial class Service
    {
        /// <summary>
        /// Who the service's requests act for: the session's credential.
        /// </summary>
        protected ServiceAuth Auth
        {
            get { return new ServiceAuth(this); }
        }

        /// <summary>
        /// The player's language and the session's token, as the portal asks for them.
        /// </summary>
        protected AuthInfo AuthService
        {
            get { return new AuthInfo(this); }
        }

        /// <summary>
        /// The platform the game runs on ("unix", "win32nt", …).
        /// </summary>
        protected string Platform
        {
            get { return Environment.OSVersion.Platform.ToString().ToLowerInvariant(); }
        }

        protected class AuthInfo
        {
            private readonly Service service;

            internal AuthInfo(Service service)
            {
                this.service = service;
            }

            /// <summary>
            /// The current UI language in ISO 639-2 ("eng").
            /// </summary>
            public string Language
            {
                get { return System.Globalization.CultureInfo.CurrentUICulture.ThreeLetterISOLanguageName; }
            }

            /// <summary>
            /// The session's token once it has one, else null.
            /// </summary>
            public string ClientToken
            {
                get { return service.Session == null ? null : service.Session.AccessToken; }
            }
        }

        /// <summary>
        /// The id a user's data is filed under: the credential ("me" stands for the session's own),
        /// escaped for a path.
        /// </summary>
        protected internal string getGPPUserId(Credential credential)
        {
            if (credential.IsMe && Session != null)
            {
                credential = Session.Credential;
            }
            return Uri.EscapeDataString(credential.FormattedCredential ?? string.Empty);
        }

        /// <summary>
        /// A scope as the storage files it: the game's client id and the scope ("user" unless
        /// named), e.g. "game-client:user".
        /// </summary>
        protected string getFullScopeName(Credential credential, string scope)
        {
            var clientId = Session == null ? null : Session.ClientId;
            return Uri.EscapeDataString((clientId == null ? string.Empty : clientId + ":") + (string.IsNullOrEmpty(scope) ? "user" : scope));
        }

        /// <summary>
        /// The session's credential and the ids built from it.
        /// </summary>
        protected class ServiceAuth
        {
            private readonly Service service;

            internal ServiceAuth(Service service)
            {
                this.service = service;
            }

            /// <summary>
            /// The session's credential; without a session it throws InvalidOperationException,
            /// as Nullable.Value does.
            /// </summary>
            public Credential Value
            {
                get
                {
                    if (service.Session == null)
                    {
                        throw new InvalidOperationException(service.GetType().Name + " has no session, so no credential.");
                    }
                    return service.Session.Credential;
                }
            }

            /// <summary>
            /// The session's credential, or Me without a session.
            /// </summary>
            public Credential getCredential()
            {
                return service.Session == null ? Credential.Me : service.Session.Credential;
            }

            public string getGppId()
            {
                return service.getGPPUserId(getCredential());
            }

            public string getFullScopeName()
            {
                return service.getFullScopeName(getCredential(), null);
            }

            public string getFullScopeName(Credential credential, string scope)
            {
                return service.getFullScopeName(credential, scope);
            }
        }
    }
}
