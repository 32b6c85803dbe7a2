/*
 * Signs a player in with Twitch and handles the Twitch rewards that come with that account. A
 * redirect URI from the OAuth flow goes to ParseTwitchLoginAccessCode, which takes out the code
 * and exchanges it at the Twitch token endpoint. It then loads the Helix user record into userInfo
 * and, when a connect address is set, looks the user up on the game platform. Login results from a
 * SocialComponent on the same game object are passed on to OnTwitchLoginEvent, which validates the
 * stored token and raises TwitchLoginEvent again. userAccessToken, userRefreshAccessToken and
 * userInfo are the state every request reads, so the client id, secret and URLs must be set and an
 * exchange must finish before the platform, goods or fulfilment calls can work.
 */
using Ixtarex.Engine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Game
{
	public class TwitchComponent : UserComponentBase
	{
		/// <summary>
		/// Sent as client_id in the token exchange and as the Client-ID header on the Helix user
		/// lookup.
		/// </summary>
		string twitchClientId;
		string twitchClientSecret;
		/// <summary>
		/// Twitch profile from the last token exchange. It is null until then, and the platform,
		/// goods and fulfilment calls all read its UserId.
		/// </summary>
		TwitchUserInfo userInfo;

		/// <summary>
		/// Overwritten by each parse, each exchange and each successful validation. The platform
		/// lookup sends it as access_token.
		/// </summary>
		string userAccessToken;
		string userRefreshAccessToken;

		/// <summary>
		/// Base address of the goods list; the app id and user id are appended as query parameters.
		/// </summary>
		string tesGetGoodsUrl;
		/// <summary>
		/// Fulfilment endpoint; the good id and user id travel in the POST body.
		/// </summary>
		string tesFulfillGoodsUrl;
		/// <summary>
		/// When null or empty, the game platform lookup after an exchange is skipped.
		/// </summary>
		string connectUrl;

		/// <summary>
		/// The data object of the last goods response, kept so that each entry can be read by
		/// index.
		/// </summary>
		JObject twitchGoodsJson;
		/// <summary>
		/// Cleared and rebuilt on each goods fetch that gets a body. It holds only entries that
		/// pass the availability and metadata checks.
		/// </summary>
		public List<TwitchGood> TwitchGoods = new List<TwitchGood>();
		/// <summary>
		/// Set in OnPostStart from the shared instance.
		/// </summary>
		PlayerProfileComponent profile;
		/// <summary>
		/// Set when a goods fetch starts. Only an exception clears it, so after one fetch that does
		/// not throw, later calls return at once.
		/// </summary>
		bool TwitchGoodsFetch;

		/// <summary>
		/// The player's customer-care profile was refreshed (the settings' customer-care list listens).
		/// </summary>
		public event EventHandler<CustomerCareArgs> OnRefreshCustomerCareProfile;

		/// <summary>
		/// Backing delegate for TwitchLoginEvent. OnTwitchLoginEvent invokes it directly, and it is
		/// also passed into ExchangeAccessCode.
		/// </summary>
		EventHandler<SnsResult> twitchLoginEvent;
		public event EventHandler<SnsResult> TwitchLoginEvent
		{
			add
			{
				this.twitchLoginEvent = (EventHandler<SnsResult>)Delegate.Combine(this.twitchLoginEvent, value);
			}
			remove
			{
				this.twitchLoginEvent = (EventHandler<SnsResult>)Delegate.Remove(this.twitchLoginEvent, value);
			}
		}

		public string TwitchClientId {
			set {
				this.twitchClientId = value;
			}
		}
		public string TwitchClientSecret {
			set {
				this.twitchClientSecret = value;
			}
		}

		private string UserAccessToken {
			set {
				this.userAccessToken = value;
			}
		}

		private string UserRefreshAccessToken {
			set {
				this.userRefreshAccessToken = value;
			}
		}

		private TwitchUserInfo UserInfo {
			set {
				this.userInfo = value;
			}
		}

		public string TESGetGoodsUrl {
			set {
				this.tesGetGoodsUrl = value;
			}
		}

		public string TESFulfillGoodsUrl {
			set {
				this.tesFulfillGoodsUrl = value;
			}
		}

		/// <summary>
		/// Base address of the game platform's connect service (its Twitch user routes), set by the template; none
		/// leaves the game platform out.
		/// </summary>
		public string ConnectUrl {
			set {
				this.connectUrl = value;
			}
		}

		public void ParseTwitchLoginAccessCode(string response)
		{
			response = response.Replace("#", "?");
			// Cleared first so that a malformed response leaves no tokens from an earlier login.
			this.userAccessToken = "";
			this.userRefreshAccessToken = "";
			string[] parts = response.Split(new char[]
			{
				'?'
			});
			if (parts.Length > 1)
			{
				string[] parameters = parts[1].Split(new char[]
				{
					'&'
				});
				if (parameters.Length >= 2)
				{
					string[] firstPair = parameters[0].Split(new char[]
					{
						'='
					});
					if (firstPair.Length >= 2)
					{
						this.userAccessToken = firstPair[1];
					}
					string[] secondPair = parameters[1].Split(new char[]
					{
						'='
					});
					if (secondPair.Length >= 2)
					{
						this.userRefreshAccessToken = secondPair[1];
					}
					// The access value wins. The refresh value is exchanged only when the first
					// pair had no '=' value; for example, "x&code=abc" exchanges "abc".
					string code = "";
					if (!string.IsNullOrEmpty(this.userAccessToken))
					{
						code = this.userAccessToken;
					}
					else
					{
						code = this.userRefreshAccessToken;
					}
					// Fire-and-forget: this method returns before the exchange finishes, and a
					// faulted task is only written to the debug output.
					this.ExchangeAccessCode(code, this.twitchLoginEvent).ContinueWith(t => System.Diagnostics.Debug.WriteLine(t.Exception), TaskContinuationOptions.OnlyOnFaulted);
				}
			}
		}

		/// <summary>
		/// Caches the profile component and subscribes to the SocialComponent login event when one
		/// is on the same game object. OnDestroy removes the same handler.
		/// </summary>
		public override void OnPostStart()
		{
			base.OnPostStart();
			this.profile = PlayerProfileComponent.Instance;
			if (GameObject.GetComponent<SocialComponent>() != null)
			{
				GameObject.GetComponent<SocialComponent>().LoginEvent += this.SocialComponent_LoginEvent;
			}
		}

		protected override void OnDestroy()
		{
			GameObject framework = GameObject;
			if (framework != null)
			{
				SocialComponent snsSvr = framework.GetComponent<SocialComponent>();
				if (snsSvr != null)
				{
					snsSvr.LoginEvent -= this.SocialComponent_LoginEvent;
				}
			}
			base.OnDestroy();
		}

		/// <summary>
		/// Passes on only Success and Error results and drops any other result. Exceptions thrown
		/// by downstream handlers are caught and logged here, so they do not reach the social
		/// component.
		/// </summary>
		private void SocialComponent_LoginEvent(object sender, SocialComponent.LoginEventData e)
		{
			try
			{
				SnsResult loginResult = e.Result;
				if (e.Result == SnsResult.Success || e.Result == SnsResult.Error)
				{
					this.OnTwitchLoginEvent(loginResult);
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.WriteLine(ex);
			}
		}

		/// <summary>
		/// On Success it starts token validation without waiting, then raises TwitchLoginEvent for
		/// either result. Subscribers can therefore run before validation completes.
		/// </summary>
		public void OnTwitchLoginEvent(SnsResult result)
		{
			if (result == SnsResult.Success)
			{
				this.FetchUserInfo(this.userAccessToken).ContinueWith(t => System.Diagnostics.Debug.WriteLine(t.Exception), TaskContinuationOptions.OnlyOnFaulted);
			}
			if (this.twitchLoginEvent != null)
			{
				this.twitchLoginEvent(this, result);
			}
		}

		/// <summary>
		/// Needs a profile from an earlier exchange and returns at once without one. When the
		/// Twitch validate endpoint accepts the code, the code is stored as the access token.
		/// </summary>
		private async Task<TwitchUserInfo> FetchUserInfo(string accessCode)
		{
			TwitchUserInfo twitchProfile = this.userInfo;
			if (twitchProfile == null)
			{
				return null;
			}

			// A default token is passed, so the check cannot be cancelled.
			var isValid = await this.ValidateAccessCode(accessCode, new CancellationToken());
			if (isValid == false)
            {
				return null;
            }
			UserAccessToken = accessCode;

			return null;
		}

		/// <summary>
		/// Reads the first entry of the Helix users response. It returns null when data[0] or its
		/// id is missing or empty. A missing profile_image_url or email becomes an empty string,
		/// while display_name must be present.
		/// </summary>
		private async Task<TwitchUserInfo> GetTwitchUserByToken(string token, CancellationToken ct)
		{
			HttpWebRequest httpWebRequest = HttpWebRequest.Create("https://api.twitch.tv/helix/users") as HttpWebRequest;
			if (httpWebRequest != null)
			{
				httpWebRequest.Timeout = 10000;
				httpWebRequest.Accept = "application/vnd.twitchtv.v5+json";
				httpWebRequest.Headers.Add("Client-ID", this.twitchClientId);
				// Helix needs both the app's Client-ID and the user's Bearer token.
				httpWebRequest.Headers.Add("Authorization", "Bearer " + token);
				httpWebRequest.Method = "GET";
				WebResponse responseTask = await httpWebRequest.GetResponseAsync();
				HttpWebResponse httpWebResponse = responseTask as HttpWebResponse;
				TwitchUserInfo result;
				if (httpWebResponse == null)
				{
					result = null;
				}
				else
				{
					using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream()))
					{
						string text = await streamReader.ReadToEndAsync();
						if (!string.IsNullOrEmpty(text))
						{
							JObject jObject = JsonConvert.DeserializeObject(text) as JObject;
							if (jObject != null)
							{
								JToken jtoken = jObject.SelectToken("data.[0]");
								if (jtoken == null || jtoken.SelectToken("id") == null || jtoken.SelectToken("id").ToString() == "")
                                {
									result = null;
                                    return result;
                                }
								string photoUrl = "";
								var imageToken = jtoken.SelectToken("profile_image_url");
								if (imageToken != null)
								{
									photoUrl = imageToken.ToString();
								}
								else
								{
									photoUrl = "";
								}
								string email = "";
								var emailToken = jtoken.SelectToken("email");
								if (emailToken != null)
								{
									email = emailToken.ToString();
								}
								else
								{
									email = "";
								}
								TwitchUserInfo twitchUserInfo = new TwitchUserInfo(jtoken.SelectToken("id").ToString(), jtoken.SelectToken("display_name").ToString(), photoUrl, email);
								System.Diagnostics.Debug.WriteLine("Twitch User Profile fetched");
								result = twitchUserInfo;
								return result;
							}
						}
						result = null;
					}
				}
				return result;
			}
			return null;
		}

		/// <summary>
		/// Looks up the Twitch user on the game platform connect service. userInfo must be set,
		/// since its UserId is sent. For token "t", id "42" and init true, the form body is
		/// "access_token=t&amp;id=42&amp;_native=0&amp;sign=&amp;init=1".
		/// </summary>
		private async Task<TwitchUserInfo> GetTwitchUserByTokenGamePlatform(bool init)
		{
			string accessToken = this.userAccessToken;
			string UserUId = this.userInfo.UserId;
			string getInfoStr = string.Concat(new string[]
			{
				"access_token=",
				accessToken,
				"&id=",
				UserUId,
				"&_native=0&sign="
			});
			if (init == true)
            {
				getInfoStr += "&init=1";
            }
			string sign = "";
			string path = "/api/twitch/connect/getuserbytoken";
			string connectUrlBase = this.connectUrl;
			Ixtarex.Log.Debug("Url=" + connectUrlBase + path);
			HttpWebRequest httpWebRequest = HttpWebRequest.Create(connectUrlBase + path) as HttpWebRequest;
			if (httpWebRequest != null)
			{
				httpWebRequest.ContentType = "application/x-www-form-urlencoded";
				httpWebRequest.Timeout = 10000;
				httpWebRequest.Headers.Add("Authorization", sign);
				byte[] bytes = Encoding.UTF8.GetBytes(getInfoStr);
				httpWebRequest.Method = "POST";
				Stream requestStream = await httpWebRequest.GetRequestStreamAsync();
				await requestStream.WriteAsync(bytes, 0, bytes.Length);
				requestStream.Close();
				WebResponse responseTask = await httpWebRequest.GetResponseAsync();
				HttpWebResponse httpWebResponse = responseTask as HttpWebResponse;
				TwitchUserInfo result;
				if (httpWebResponse == null)
				{
					result = null;
				}
				else
				{
					using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream()))
					{
						string text = await streamReader.ReadToEndAsync();
						Ixtarex.Log.Debug("get platform response value=" + text);
						if (!string.IsNullOrEmpty(text))
						{
							JObject jObject = JsonConvert.DeserializeObject(text) as JObject;
							if (jObject != null)
							{
								// err_code is required and must parse as an integer; if the field
								// is missing or not numeric, this throws and faults the task.
								int errCode = int.Parse(jObject.SelectToken("err_code").ToString());
								bool userExists = errCode == 131015;
								TwitchLogonInfo twitchLogonInfo;
								// For err_code 131015, nickname, gmail and photo come from the
								// platform data, while id, display name and email come from the
								// stored Twitch profile. The platform photo replaces the Twitch
								// one.
								if (userExists)
								{
									string nickname = jObject.SelectToken("data.nickname").ToString();
									string gmail = jObject.SelectToken("data.gmail").ToString();
									string photoUrl = jObject.SelectToken("data.photo_url").ToString();
									TwitchUserInfo twitchProfile = this.userInfo;
									if (twitchProfile != null)
									{
										string id = twitchProfile.UserId;
										string displayName = twitchProfile.DisplayName;
										string email = "";
										if (!string.IsNullOrEmpty(twitchProfile.Email))
										{
											email = twitchProfile.Email;
										}
										TwitchUserInfo twitchUserInfo = new TwitchUserInfo(id, displayName, photoUrl, email);
										twitchLogonInfo = new TwitchLogonInfo(nickname, gmail, photoUrl, twitchUserInfo);
									}
									else
									{
										twitchLogonInfo = null;
									}
								}
								else
								{
									// Code 131014 gives null. Any other code returns an object
									// that carries only that code in Error.
									bool userMissing = errCode == 131014;
									if (userMissing)
									{
										twitchLogonInfo = null;
									}
									else
									{
										int id2 = int.Parse(jObject.SelectToken("err_code").ToString());
										twitchLogonInfo = new TwitchLogonInfo
										{
											Error = id2
										};
									}
								}
								result = twitchLogonInfo;
								return result;
							}
						}
						result = null;
					}
				}
				return result;
			}
			return null;
		}

		/// <summary>
		/// Uses the same platform route as the POST lookup, but sends the fields in the query
		/// string over GET. The token counts as valid only when the reply is a JSON object with
		/// err_code 0; an empty body or one that is not an object gives false.
		/// </summary>
		private async Task<bool> IsTokenValidGamePlatform(string tokenToRevoke)
		{
			HttpWebRequest httpWebRequest = HttpWebRequest.Create(this.connectUrl + "/api/twitch/connect/getuserbytoken?access_token=" + tokenToRevoke + "&id=" + this.userInfo.UserId + "&_native=0&sign=") as HttpWebRequest;
			if (httpWebRequest != null)
			{
				httpWebRequest.ContentType = "application/x-www-form-urlencoded";
				httpWebRequest.Timeout = 10000;
				httpWebRequest.Method = "GET";
				WebResponse responseTask = await httpWebRequest.GetResponseAsync();
				HttpWebResponse httpWebResponse = responseTask as HttpWebResponse;
				bool result;
				if (httpWebResponse == null)
				{
					result = false;
				}
				else
				{
					using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream()))
					{
						string text = await streamReader.ReadToEndAsync();
						if (!string.IsNullOrEmpty(text))
						{
							JObject jObject = JsonConvert.DeserializeObject(text) as JObject;
							if (jObject != null)
							{
								result = true;
								int errCode = int.Parse(jObject.SelectToken("err_code").ToString());
								if (errCode != 0)
								{
									result = false;
								}
							}
							else
							{
								result = false;
							}
						}
						else
						{
							result = false;
						}
					}
				}
				return result;
			}
			return false;
		}

		/// <summary>
		/// Trades the authorization code for tokens at the Twitch token endpoint, then loads the
		/// Helix profile with the new access token. The redirect_uri must match the one used to get
		/// the code, or Twitch rejects the exchange.
		/// </summary>
		private async Task<TwitchUserInfo> ExchangeAccessCode(string accessCode, EventHandler<SnsResult> eventHandler)
		{
			CancellationToken ct = default(CancellationToken);
			var postvalue = "";
			HttpWebRequest httpWebRequest = HttpWebRequest.Create("https://api.twitch.tv/oauth2/token") as HttpWebRequest;
			if (httpWebRequest != null)
			{
				postvalue = "client_id=" + twitchClientId + "&client_secret=" + twitchClientSecret + "&code=" + accessCode + "&grant_type=authorization_code&redirect_uri=" + "engineM://authenticate";
				httpWebRequest.ContentType = "application/x-www-form-urlencoded";
				httpWebRequest.Timeout = 20000;
				httpWebRequest.Method = "POST";

				byte[] bytes = Encoding.UTF8.GetBytes(postvalue);
				
				Stream requestStream = await httpWebRequest.GetRequestStreamAsync();
				await requestStream.WriteAsync(bytes, 0, bytes.Length);
				requestStream.Close();
				
				WebResponse responseTask = await httpWebRequest.GetResponseAsync();
				
				HttpWebResponse httpWebResponse = responseTask as HttpWebResponse;
				TwitchUserInfo result;
				if (httpWebResponse == null)
				{
					result = null;
				}
				else
				{
					using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream()))
					{
						string text = await streamReader.ReadToEndAsync();
						if (!string.IsNullOrEmpty(text))
						{
							JObject tokenData = JsonConvert.DeserializeObject(text) as JObject;
							if (tokenData != null)
							{
								// Both tokens must be in the reply; if either field is missing,
								// ToString throws and the task faults.
								UserAccessToken = tokenData.SelectToken("access_token").ToString();
								UserRefreshAccessToken = tokenData.SelectToken("refresh_token").ToString();

								TwitchUserInfo twitchUserInfo = await GetTwitchUserByToken(this.userAccessToken, ct);
								// Stored even when null, so a failed profile lookup clears any
								// earlier profile.
								this.UserInfo = twitchUserInfo;
								if (twitchUserInfo != null)
								{
									// The platform step runs only when ConnectUrl holds a
									// non-empty string. Either way, the method returns the Helix
									// profile.
									bool connectPlatformEvent = (this.connectUrl ?? "").Length != 0 && (this.connectUrl ?? "") != "";
									if (connectPlatformEvent == true)
									{
										TwitchUserInfo info = await GetTwitchUserByTokenGamePlatform(true);
										result = twitchUserInfo;
										return result;
									}
									result = twitchUserInfo;
									return result;
								}
							}
						}
						result = null;
					}
				}
				return result;
			}
			return null;
		}

		/// <summary>
		/// Fetches the user's goods list synchronously. It keeps entries whose remaining count is
		/// positive or at most -1 and whose type equals the fixed type string. For example,
		/// remaining 3 or -1 is kept and 0 is skipped. Entries with empty metadata are skipped too.
		/// </summary>
		private void FetchUserGoods()
		{
			if (this.TwitchGoodsFetch == true)
            {
				return;
            }
			this.TwitchGoodsFetch = true;
			try
			{
				TwitchUserInfo twitchProfile = this.userInfo;
				// Without a profile the method ends with the flag still set.
				if (twitchProfile != null)
				{
					string id = twitchProfile.UserId;
					HttpWebRequest httpWebRequest = HttpWebRequest.Create(this.tesGetGoodsUrl + "?appId=" + "<TES_APP_ID>" + "&userId=" + id) as HttpWebRequest;
					if (httpWebRequest != null)
					{
						httpWebRequest.Method = "GET";
						using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
						{
							using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream()))
							{
								string text = streamReader.ReadToEnd();
								if (!string.IsNullOrEmpty(text))
								{
									// Throws, and so clears the flag, when the body is not a JSON
									// object or has no data object.
									this.twitchGoodsJson = (((JsonConvert.DeserializeObject(text) as JObject).SelectToken("data")) as JObject);
									this.TwitchGoods.Clear();
									for (int i = 0; i < this.twitchGoodsJson.Count; i++)
									{
										// Properties are sorted by name so that index i walks them
										// in a stable order; the sort is redone for every i.
										JToken jtoken = (from item in this.twitchGoodsJson.Properties()
																	 orderby item.Name
																	 select item)
																	.ToArray<JProperty>()[i].Value;
										// The cast throws when remaining is missing or not
										// numeric, which ends the whole fetch.
										int remaining = (int)jtoken.SelectToken("remaining");
										string goodType = (string)jtoken.SelectToken("type");
										bool isAvailable = (remaining > 0 || remaining <= -1) && goodType == "PRIME_GAMING_LOOT_IXTAREX";
										if (isAvailable)
										{
											// metadata is required; if it is missing, this throws
											// and ends the fetch.
											string metadata = ((from item in this.twitchGoodsJson.Properties()
																		 orderby item.Name
																		 select item).ToArray<JProperty>()[i].Value as JObject).SelectToken("metadata").ToString();
											if (metadata != "")
											{
												// A missing id, title or description becomes null
												// through the string cast.
												TwitchGood good = new TwitchGood((string)jtoken.SelectToken("id"), metadata, (string)jtoken.SelectToken("title"), (string)jtoken.SelectToken("description"), remaining, goodType);
												this.TwitchGoods.Add(good);
											}
										}
									}
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				this.TwitchGoodsFetch = false;
				System.Diagnostics.Debug.WriteLine(ex);
			}
		}

		/// <summary>
		/// Reports one good as fulfilled for the stored user. Success needs HTTP 200 and a JSON
		/// body whose data.statusCode is "200"; a missing statusCode defaults to "400" and so
		/// counts as failure. Credentials go in a Basic header built from the app id and secret
		/// joined by a colon.
		/// </summary>
		private async Task<bool> FulfillGood(TwitchGood good)
		{
			TwitchUserInfo twitchProfile = this.userInfo;
			if (twitchProfile == null)
			{
				return false;
			}
			string id = twitchProfile.UserId;
			HttpWebRequest httpWebRequest = HttpWebRequest.Create(this.tesFulfillGoodsUrl) as HttpWebRequest;
			bool result;
			if (httpWebRequest == null)
			{
				result = false;
				return result;
			}
			
			string postValue = "appId=" + "<TES_APP_ID>" + "&goodId=" + good.GoodID + "&purchaserUserId=" + id;
			httpWebRequest.ContentType = "application/x-www-form-urlencoded";
			httpWebRequest.Timeout = 10000;
			httpWebRequest.Method = "POST";
			httpWebRequest.Accept = "application/x-www-form-urlencoded";
			string text = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("<TES_APP_ID>" + ":" + "<TES_APP_SECRET>"));
			httpWebRequest.Headers.Add("Authorization", text);

			byte[] bytes = Encoding.UTF8.GetBytes(postValue);
			Stream requestStream = await httpWebRequest.GetRequestStreamAsync();
			await requestStream.WriteAsync(bytes, 0, bytes.Length);
			requestStream.Close();
			WebResponse responseTask = await httpWebRequest.GetResponseAsync();
			HttpWebResponse httpWebResponse = (HttpWebResponse)responseTask;
			// For statuses other than 200 the response is closed here; on the 200 path it is
			// closed through the reader's using block.
			string statusCode = ((int)httpWebResponse.StatusCode).ToString();
			if (statusCode != "200")
			{
				httpWebResponse.Close();
				result = false;
			}
			else
			{
				using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream()))
				{
					string responseText = await streamReader.ReadToEndAsync();
					if (!string.IsNullOrEmpty(responseText))
					{
						JObject jObject = JsonConvert.DeserializeObject(responseText) as JObject;
						if (jObject != null)
						{
							JToken jtoken = jObject.SelectToken("data.statusCode");
							string dataStatusCode = ((jtoken != null) ? jtoken.ToString() : null) ?? "400";
							if (dataStatusCode == "200")
							{
								result = true;
							}
							else
							{
								result = false;
							}
						}
						else
						{
							result = false;
						}
					}
					else
					{
						result = false;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Calls the Twitch validate endpoint with the token in an OAuth header, using the default
		/// GET method. Any reply that is a non-empty JSON object counts as valid, and its fields
		/// are not read.
		/// </summary>
		private async Task<bool> ValidateAccessCode(string code, CancellationToken ct)
		{
			HttpWebRequest httpWebRequest = HttpWebRequest.Create("https://id.twitch.tv/oauth2/validate") as HttpWebRequest;
			if (httpWebRequest != null)
			{
				string postvalue = "OAuth " + code;
				httpWebRequest.ContentType = "application/x-www-form-urlencoded";
				httpWebRequest.Timeout = 10000;
				httpWebRequest.Headers.Add("Authorization", postvalue);
				
				WebResponse responseTask = await httpWebRequest.GetResponseAsync();
				HttpWebResponse httpWebResponse = responseTask as HttpWebResponse;
				bool result;
				if (httpWebResponse == null)
				{
					result = false;
				}
				else
				{
					using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream()))
					{
						string text = await streamReader.ReadToEndAsync();
						if (!string.IsNullOrEmpty(text))
						{
							JObject jObject = JsonConvert.DeserializeObject(text) as JObject;
							if (jObject != null)
							{
								return true;
							}
						}
						result = false;
					}
				}
				return result;
			}
			return false;
		}
	}
}
