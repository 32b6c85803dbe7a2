using System;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Credentials travel in JSON as their "type:username" string (CredConv).
	/// </summary>
	[JsonConverter(typeof(CredConv))]
	public partial struct Credential
	{
		/// <summary>
		/// The type of a federation id ("fed_id:…").
		/// </summary>
		public static readonly CredentialType FEDERATION_ID = CredentialType.fed_id;

		/// <summary>
		/// A credential from the fields of a session member ("type", "username", "session"): the
		/// type is matched by name like the "type:username" form; the member's session names no
		/// part of the credential.
		/// </summary>
		public Credential(string credentialType, string username, string session)
			: this(credentialType + ":" + username)
		{
		}

		/// <summary>
		/// "type:username", so a credential can stand in a path or a query.
		/// </summary>
		public override string ToString()
		{
			return formattedCredential ?? string.Empty;
		}

		/// <summary>
		/// "type:username" in base64.
		/// </summary>
		public string ToBase64()
		{
			return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(FormattedCredential ?? string.Empty));
		}

		/// <summary>
		/// The id that tells this credential from every other one: "type:username".
		/// </summary>
		public string UniqueID { get { return FormattedCredential; } }

		/// <summary>
		/// The platform its session signs in on: the credential's type ("facebook", "gamecenter", …).
		/// </summary>
		public string Session { get { return credentialType.type; } }

		private class RetriedOnceState : ResponseInspectorState
		{
			internal bool Retried;
		}

		/// <summary>
		/// A 401 means the session's token expired: the session drops its tokens and the request
		/// is tried once more with a new one.
		/// </summary>
		public class TokenInspector : ResponseInspector
		{
			public override InspectionResult Inspect(ResponseInspectorState state, HttpRequestMessage request, HttpResponseMessage response, Exception exception)
			{
				var retried = (RetriedOnceState)state;
				var fedRequest = request as FedRequestMessage;
				if (response == null || response.StatusCode != HttpStatusCode.Unauthorized || retried.Retried
					|| fedRequest == null || fedRequest.Session == null)
				{
					return InspectionResult.Ok;
				}
				retried.Retried = true;
				fedRequest.Session.ResetToken();
				request.Headers.Authorization = null;
				return InspectionResult.Retry;
			}

			public override ResponseInspectorState GetInitialState()
			{
				return new RetriedOnceState();
			}
		}

		/// <summary>
		/// A reply that carries an X-Signature header (the base64 SHA-256 of its body) must match
		/// it; a reply damaged on the way is asked for once more.
		/// </summary>
		public class SignatureInspector : ResponseInspector
		{
			public override InspectionResult Inspect(ResponseInspectorState state, HttpRequestMessage request, HttpResponseMessage response, Exception exception)
			{
				var retried = (RetriedOnceState)state;
				if (response == null || response.Content == null || retried.Retried || !response.Headers.Contains("X-Signature"))
				{
					return InspectionResult.Ok;
				}
				var expected = string.Join(",", response.Headers.GetValues("X-Signature"));
				var body = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
				if (Convert.ToBase64String(SHA256.HashData(body)) == expected)
				{
					return InspectionResult.Ok;
				}
				retried.Retried = true;
				return InspectionResult.Retry;
			}

			public override ResponseInspectorState GetInitialState()
			{
				return new RetriedOnceState();
			}
		}
	}
}
