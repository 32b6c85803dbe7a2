/*
 * Opens sessions that act for a user under a super credential. The OpenAsync overloads funnel into
 * the last one, which creates the session, records the super credential and password, runs the
 * core open and only then attaches the User. Create follows the same pattern, starting from a
 * token. ChangeUserAsync opens with the stored Super for another user and returns a new session,
 * leaving this one unchanged.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
namespace Ixtarex.OnlinePlatform
{
    public class SessionForUser : Session
    {
        public Credential Super { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// The player the session acts for, known once it is open.
        /// </summary>
        public User User { get; private set; }

        /// <summary>
        /// Private, so instances come only from OpenAsync or Create. The base receives
        /// Credential.Me and two nulls.
        /// </summary>
        private SessionForUser(Federation fed)
            : base(fed, Credential.Me, null, null)
        {
        }
        public string SuperPassword { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Task<SessionForUser> OpenAsync(Credential credential, string password, Federation fed, string deviceId,
            List<string> initialScopes = null, CancellationToken ct = default(CancellationToken))
        {
            // Acts for Credential.Me and passes no device arguments.
            return OpenAsync(credential, Credential.Me, password, fed, deviceId, null, initialScopes, ct);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Task<SessionForUser> OpenAsync(Credential credential, Credential forUser, string deviceId,
            IReadOnlyDictionary<string, object> deviceArgs = null, List<string> initialScopes = null, 
            CancellationToken ct = default(CancellationToken))
        {
            // Password and federation are null here, so the federation falls back to the current
            // session's.
            return OpenAsync(credential, forUser, null, null, deviceId, deviceArgs, initialScopes, ct);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task<SessionForUser> OpenAsync(Credential credential, Credential forUser, string password, Federation fed,
            string deviceId, IReadOnlyDictionary<string, object> deviceArgs, List<string> initialScopes, CancellationToken ct)
        {
            // A null fed takes IxtarexOnline.CurrentSession's federation, so a current session
            // must already exist.
            var session = new SessionForUser(fed ?? IxtarexOnline.CurrentSession.Federation);
            session.Super = credential;
            session.SuperPassword = password;
            await session.OpenWithForUserCoreAsync(credential, deviceId, forUser, initialScopes, ct);
            // User is assigned only after the open completes. If the open throws, no session is
            // returned.
            session.User = new User(session);
            return session;
        }

        /// <summary>
        /// Whom a session made from a token acts for.
        /// </summary>
        public enum Type
        {
            User,
        }

        /// <summary>
        /// A session of the type made at url from a token received already (the device's): url is
        /// asked for it with the token. log is what its lines are logged about.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task<SessionForUser> Create(string url, Type type, string token, CancellationToken ct, object log)
        {
            var session = new SessionForUser(IxtarexOnline.CurrentSession.Federation);
            // The type's name goes to the core in lower case, so Type.User gives "user".
            await session.OpenFromTokenCoreAsync(url, type.ToString().ToLowerInvariant(), token, ct);
            session.User = new User(session);
            Log.Debug("A session for the user is made from a token", "Online", log);
            return session;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		public async Task<SessionForUser> ChangeUserAsync(Credential forUser, string deviceId, IReadOnlyDictionary<string, object> deviceArgs = null,
            List<string> initialScopes = null, CancellationToken ct = default(CancellationToken))
		{
			// Reuses Super through the second overload, so the new session has a null
			// SuperPassword and the current session's federation.
			return await OpenAsync(Super, forUser, deviceId, deviceArgs, initialScopes, ct);
		}
    }
}
