/*
 * Models platform credentials written as "type:username" strings. CredentialType is a struct
 * around one lowercase tag string. Its static constructor builds one instance per supported tag,
 * and its static properties hand those out, so two types are equal exactly when their tag strings
 * are equal. Credential either parses a formatted string by testing tag prefixes in a fixed order,
 * or takes a type and a username directly. Both paths rebuild FormattedCredential from the type
 * and username. The none type is the fallback for unrecognized input and carries an empty
 * username; Me is a fixed value of the me type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Ixtarex.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Kvp = System.Collections.Generic.IDictionary<string, string>;
using System.Security.Cryptography;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Only the private constructor gives a value a tag. So apart from default(CredentialType),
	/// whose tag is null and which is not equal to none, every value is one of the static instances
	/// below.
	/// </summary>
	public struct CredentialType
	{
		/// <summary>
		/// The raw tag, such as "facebook". Credential uses it both for prefix matching and for
		/// building "tag:username", so changing a tag here changes both the accepted input and the
		/// formatted output.
		/// </summary>
		internal string type;

		/// <summary>
		/// A deferred LINQ query, not a list. Each enumeration of All runs the reflection over the
		/// type's properties again and reads the static values at that moment.
		/// </summary>
		static readonly IEnumerable<CredentialType> allTypes;
		static readonly CredentialType noneType;
		static readonly CredentialType anonymousType;
		static readonly CredentialType fedType;
		static readonly CredentialType gameType;
		static readonly CredentialType devType;
		static readonly CredentialType meType;
		static readonly CredentialType facebookType;
		static readonly CredentialType gamecenterType;
		static readonly CredentialType googleplaygamesType;
		static readonly CredentialType gliveType;
		static readonly CredentialType gamecircleType;
		static readonly CredentialType ghostType;
		static readonly CredentialType xliveType;
		static readonly CredentialType mliveType;
		static readonly CredentialType weiboType;
		static readonly CredentialType weixinType;
		static readonly CredentialType groupType;
		static readonly CredentialType npplayType;
		static readonly CredentialType systemType;
		static readonly CredentialType twitchType;
		static readonly CredentialType twitterType;
		static readonly CredentialType tokenType;

		[MethodImpl(MethodImplOptions.NoInlining)]
		CredentialType(string type)
		{
			this.type = type;
		}

		public bool IsSns
		{
			// True for eight tags: facebook, gamecenter, googleplaygames, gllive, xboxlive,
			// msnlive, weibo and weixin. gamecircle, twitch, twitter and the rest count as not
			// SNS.
			[MethodImpl(MethodImplOptions.NoInlining)] get { return this.Equals(facebook) || this.Equals(gamecenter) || this.Equals(googleplaygames) || this.Equals(gllive) ||
					this.Equals(xboxlive) || this.Equals(msnlive) || this.Equals(weibo) || this.Equals(weixin); }

		}

		/// <summary>
		/// Every static field is assigned before the allTypes query is defined. Because the query
		/// runs only when All is enumerated, it always sees the filled fields.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		static CredentialType()
		{
			noneType = new CredentialType("none");
			anonymousType = new CredentialType("anonymous");
			fedType = new CredentialType("fed_id");
			gameType = new CredentialType("game");
			devType = new CredentialType("dev");
			meType = new CredentialType("me");
			facebookType = new CredentialType("facebook");
			gamecenterType = new CredentialType("gamecenter");
			googleplaygamesType = new CredentialType("googleplaygames");
			gliveType = new CredentialType("gllive");
			gamecircleType = new CredentialType("gamecircle");
			ghostType = new CredentialType("ghost");
			xliveType = new CredentialType("xboxlive");
			mliveType = new CredentialType("msnlive");
			weiboType = new CredentialType("weibo");
			weixinType = new CredentialType("weixin");
			groupType = new CredentialType("group");
			npplayType = new CredentialType("npplay");
			systemType = new CredentialType("system");
			twitchType = new CredentialType("twitch");
			twitterType = new CredentialType("twitter");
			tokenType = new CredentialType("token");

			// Keeps every public property whose type is CredentialType: the 22 static accessors
			// from none to token. IsSns is bool and so is left out. No order is imposed beyond
			// what GetProperties returns.
			var type = typeof(CredentialType);
			allTypes = from p in type.GetProperties()
					   where p.PropertyType == type
					   select (CredentialType)p.GetValue(null, null);
		}

		public static IEnumerable<CredentialType> All
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				return allTypes;
			}
		}
		public static CredentialType none
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return noneType; }
		}

		public static CredentialType anonymous
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return anonymousType; }
		}

		public static CredentialType fed_id
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return fedType; }
		}

		public static CredentialType game
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return gameType; }
		}

		public static CredentialType dev
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return devType; }
		}

		public static CredentialType me
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return meType; }
		}

		public static CredentialType facebook
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return facebookType; }
		}

		public static CredentialType gamecenter
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return gamecenterType; }
		}

		public static CredentialType googleplaygames
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return googleplaygamesType; }
		}

		public static CredentialType gllive
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return gliveType; }
		}

		public static CredentialType gamecircle
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return gamecircleType; }
		}

		public static CredentialType ghost
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return ghostType; }
		}

		public static CredentialType xboxlive
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return xliveType; }
		}

		public static CredentialType msnlive
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return mliveType; }
		}

		public static CredentialType weibo
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return weiboType; }
		}

		public static CredentialType weixin
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return weixinType; }
		}

		public static CredentialType group
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return groupType; }
		}

		public static CredentialType npplay
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return npplayType; }
		}
		public static CredentialType system
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return systemType; }
		}
		public static CredentialType twitch
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return twitchType; }
		}

		public static CredentialType twitter
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return twitterType; }
		}

		/// <summary>
		/// A credential that stands for an access token (the token as its username).
		/// </summary>
		public static CredentialType token
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return tokenType; }
		}
	}

	/// <summary>
	/// Json.net Converter for CredentialType.
	/// </summary>
	public class CredentialConverter : JsonConverter
    {
		/// <summary>
		/// Overridden to check whether type is CredentialType.
		/// </summary>
		/// <param name="objectType">object type.</param>
		/// <returns>if objectType is CredentialType.</returns>
		public override bool CanConvert(Type objectType)
		{
			// Only the exact CredentialType type matches. Credential itself and the nullable
			// CredentialType? do not go through this converter.
			return objectType == typeof(CredentialType);
		}

		/// <summary>
		/// Overridden to read CredentialType.
		/// </summary>
		/// <param name="reader">reader.</param>
		/// <param name="existingValue">existing value.</param>
		/// <param name="serializer">serializer.</param>
		/// <returns>Deserialized CredentialType.</returns>
		public override Object ReadJson(JsonReader reader, Type objectType, Object existingValue, JsonSerializer serializer)
		{
			return CredentialType.none;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] 
		public override void WriteJson(JsonWriter writer, Object value, JsonSerializer serializer)
        {
        }
    }

	#region credential identifier

	/// <summary>
	/// Provide user basic indentification for new CRM
	/// </summary>
	public partial struct Credential
	{
		/// <summary>
		/// A shared value with type me, formatted "me" and an empty username. The string
		/// constructor copies it for null, blank or "me"-prefixed input. Because its username is
		/// empty, Me.IsValid is false.
		/// </summary>
		public static readonly Credential Me = new Credential(true);

		/// <summary>
		/// Set only in constructors. formattedCredential is rebuilt rather than copied from input:
		/// "tag:username" in general, "none" for the none type, and "me" for Me.
		/// </summary>
		readonly string username;
		readonly string formattedCredential;
		readonly CredentialType credentialType;

		/// <summary>
		/// Browsable while Username and CredentialType are hidden, so property grids that honor
		/// BrowsableAttribute show only the formatted form.
		/// </summary>
		[Browsable(true)]
		public string FormattedCredential { [MethodImpl(MethodImplOptions.NoInlining)] get { return formattedCredential; } }

		
		[Browsable(false)]
		public string Username { [MethodImpl(MethodImplOptions.NoInlining)] get { return username; } }

		[Browsable(false)]
		public CredentialType CredentialType { [MethodImpl(MethodImplOptions.NoInlining)] get { return credentialType; } }

		/// <summary>
		/// The bool only selects this overload; its value is never read.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Credential(bool isMe)
		{
			formattedCredential = "me";
			credentialType = CredentialType.me;
			username = "";
		}

		/// <summary>
		/// The credential a formatted string names (as the string constructor reads it).
		/// </summary>
		public static Credential Parse(string credential)
		{
			// Gives the same result as new Credential(credential), including the fallbacks to Me
			// and to none.
			return new Credential(credential);
		}

		/// <summary>
		/// Tests tag prefixes in order with ordinal, case-sensitive StartsWith. On a match it drops
		/// the tag plus one more character and passes the rest as the username: "facebook:123"
		/// gives type facebook and Substring(9) = "123". That extra character is dropped whatever
		/// it is. A matched tag with nothing after it, such as "dev", makes Substring throw
		/// ArgumentOutOfRangeException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Credential(string credential = null)
		{
			// Null, empty or whitespace-only input is not an error; it becomes a copy of Me.
			if(string.IsNullOrWhiteSpace(credential))
			{
				this = Me;
			}
			else
			{
				// Input starting with "none" passes its whole text on here. The two-argument
				// constructor then discards the username for none, so the result is "none" with an
				// empty username.
				if (credential.StartsWith(CredentialType.none.type, StringComparison.Ordinal))
				{
					this = new Credential(CredentialType.none, credential);
				}
				else if (credential.StartsWith(CredentialType.anonymous.type, StringComparison.Ordinal))
				{
					this = new Credential(CredentialType.anonymous, credential.Substring(CredentialType.anonymous.type.Length + 1));
				}
				else if (credential.StartsWith(CredentialType.fed_id.type, StringComparison.Ordinal))
				{
					this = new Credential(CredentialType.fed_id, credential.Substring(CredentialType.fed_id.type.Length + 1));
				}
				else if (credential.StartsWith(CredentialType.game.type + ":", StringComparison.Ordinal))
				{
					// Only "game" is tested together with its colon, so "gamecenter:..." and
					// "gamecircle:..." skip this branch. gamecenter is matched further down, while
					// gamecircle matches no branch and ends as none.
					this = new Credential(CredentialType.game, credential.Substring(CredentialType.game.type.Length + 1));
				}
				else if (credential.StartsWith(CredentialType.dev.type, StringComparison.Ordinal))
				{
					this = new Credential(CredentialType.dev, credential.Substring(CredentialType.dev.type.Length + 1));
				}
				else if (credential.StartsWith(CredentialType.me.type, StringComparison.Ordinal))
				{
					// Whatever follows "me" is ignored, so "me:x" also yields Me.
					this = Me;
				}
				else if (credential.StartsWith(CredentialType.facebook.type, StringComparison.Ordinal))
				{
					this = new Credential(CredentialType.facebook, credential.Substring(CredentialType.facebook.type.Length + 1));
				}
				else if (credential.StartsWith(CredentialType.gamecenter.type, StringComparison.Ordinal))
				{
					this = new Credential(CredentialType.gamecenter, credential.Substring(CredentialType.gamecenter.type.Length + 1));
				}
				else if (credential.StartsWith(CredentialType.googleplaygames.type, StringComparison.Ordinal))
				{
					this = new Credential(CredentialType.googleplaygames, credential.Substring(CredentialType.googleplaygames.type.Length + 1));
				}
				else if (credential.StartsWith(CredentialType.gllive.type, StringComparison.Ordinal))
				{
					this = new Credential(CredentialType.gllive, credential.Substring(CredentialType.gllive.type.Length + 1));
				}
				else if (credential.StartsWith(CredentialType.xboxlive.type, StringComparison.Ordinal))
				{
					this = new Credential(CredentialType.xboxlive, credential.Substring(CredentialType.xboxlive.type.Length + 1));
				}
				else if (credential.StartsWith(CredentialType.msnlive.type, StringComparison.Ordinal))
				{
					// Although this test comes after the "me" branch, "msnlive" does not start
					// with "me", so it is not caught there.
					this = new Credential(CredentialType.msnlive, credential.Substring(CredentialType.msnlive.type.Length + 1));
				}
				else if (credential.StartsWith(CredentialType.weibo.type, StringComparison.Ordinal))
				{
					this = new Credential(CredentialType.weibo, credential.Substring(CredentialType.weibo.type.Length + 1));
				}
				else if (credential.StartsWith(CredentialType.weixin.type, StringComparison.Ordinal))
				{
					this = new Credential(CredentialType.weixin, credential.Substring(CredentialType.weixin.type.Length + 1));
				}
				else if (credential.StartsWith(CredentialType.group.type, StringComparison.Ordinal))
				{
					this = new Credential(CredentialType.group, credential.Substring(CredentialType.group.type.Length + 1));
				}
				else if (credential.StartsWith(CredentialType.npplay.type, StringComparison.Ordinal))
				{
					this = new Credential(CredentialType.npplay, credential.Substring(CredentialType.npplay.type.Length + 1));
				}
				else if (credential.StartsWith(CredentialType.system.type, StringComparison.Ordinal))
				{
					this = new Credential(CredentialType.system, credential.Substring(CredentialType.system.type.Length + 1));
				}
				else if (credential.StartsWith(CredentialType.twitch.type, StringComparison.Ordinal))
				{
					// "twitter" differs from "twitch" at its fifth letter, so "twitter:..." fails
					// this test and falls through to none. So do ghost, gamecircle and token,
					// which have no branch.
					this = new Credential(CredentialType.twitch, credential.Substring(CredentialType.twitch.type.Length + 1));
				}
				else
				{
					//if cannot handle, set it to invalid
					this = new Credential(CredentialType.none, string.Empty);
				}
			}
		}

		/// <summary>
		/// Stores the username as given, without trimming or checks. For example, (facebook, "42")
		/// gives "facebook:42". A null username leaves FormattedCredential ending in a bare colon,
		/// since string.Format prints null as empty.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Credential(CredentialType credentialType, string username)
		{
			this.credentialType = credentialType;
			// Any none value is normalized to an empty username and "none", whatever username was
			// passed.
			if (credentialType.Equals(CredentialType.none))
			{
				this.username = string.Empty;
				formattedCredential = "none";
			}
			else
			{
				this.username = username;
				formattedCredential = string.Format("{0}:{1}", credentialType.type, username);
			}
		}

		/// <summary>
		/// The credential of the type that name gives (none for a name no type has) and that username.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Credential(string username, string credentialType)
			: this(CredentialType.All.Where(type => type.type == credentialType).DefaultIfEmpty(CredentialType.none).First(), username)
		{
		}

		public bool IsValid
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				// Needs a type other than none and a non-blank username. Me (empty username),
				// default(Credential) (null username) and the parse of "facebook:" are all
				// invalid.
				return !CredentialType.Equals(CredentialType.none) && !string.IsNullOrWhiteSpace(Username);
			}
		}

		public bool IsMe
		{
			// True for Me and for any value built with CredentialType.me, whatever its username.
			[MethodImpl(MethodImplOptions.NoInlining)] get { return credentialType.Equals(CredentialType.me); }
		}

		public bool IsSns
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return credentialType.IsSns; }
		}

		public bool IsGameServer
		{
			// True only for the game type. From strings this arises only for input starting with
			// "game:".
			[MethodImpl(MethodImplOptions.NoInlining)] get { return credentialType.Equals(CredentialType.game); }
		}
	}

	#endregion
}
