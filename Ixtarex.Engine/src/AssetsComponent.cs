/*
 * Lets a player claim coupons through the online asset service and remembers which codes it has
 * claimed. A code is checked against that list before any request, and it is added to the list
 * after a success or a 409 answer. So repeating a code throws CouponAlreadyClaimedException
 * without contacting the service, while other outcomes come back as CouponResult error codes.
 */
using Ixtarex.Aspects;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Security.Cryptography;

namespace Ixtarex.Engine
{
    [Component("Online Platform/Business/Assets", false)]
    public partial class AssetsComponent : Component, IFastAccess
    {
		private string cua;
		public string Subdirectory
		{
			set
			{
				cua = value;
			}

		}

		#region Serialized Properties

		[SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Manual)]
		public bool hack;

		[TemplateIgnore(false)]
		private List<string> claimedCoupons;

		#endregion

		#region Update assets file and info file
		private JArray Assets;
		private DateTime LastAssetsUpdate;
		private const int AssetsUpdateIntervalMS = 5 * 60 * 1000; // 5 minutes
		#endregion

		protected override void OnCreate()
		{
			base.OnCreate();
			// Only creates a list when none is set yet, so existing entries are kept.
			if (claimedCoupons == null)
				claimedCoupons = new List<string>();
		}

		/// <summary>
		/// The coupons this player claimed here.
		/// </summary>
		public IReadOnlyList<string> ClaimedCoupons
		{
			// Creates the list on first read, which also makes claimedCoupons non-null before
			// ClaimCouponAsync adds to it.
			get { return claimedCoupons ?? (claimedCoupons = new List<string>()); }
		}

		/// <summary>
		/// Claims a coupon for the player: what it gives comes back as the result's data (the
		/// service's answer, JSON). A coupon already claimed by the player is refused: that throws
		/// CouponAlreadyClaimedException. An unknown code gives NotFound, a canceled claim Canceled.
		/// </summary>
		public async System.Threading.Tasks.Task<CouponResult> ClaimCouponAsync(string code, System.Threading.CancellationToken ct = default(System.Threading.CancellationToken))
		{
			if (((List<string>)ClaimedCoupons).Contains(code))
				throw new CouponAlreadyClaimedException("The coupon " + code + " was already claimed");
			// A missing world, authentication or session gives Unknown without any request being
			// sent.
			var session = World?.Authentication?.Session;
			if (session == null)
				return new CouponResult { Error = CouponError.Unknown };
			try
			{
				// Posts to coupons/ plus the escaped code, e.g. code "A B" becomes
				// "coupons/A%20B".
				var request = new FedRequestMessage(OnlineService.Asset, "coupons/" + Uri.EscapeDataString(code), session) { Method = System.Net.Http.HttpMethod.Post };
				var response = await session.Federation.SendAsync(session, request, ct);
				claimedCoupons.Add(code);
				// A null response body gives an empty byte array; otherwise the compact JSON text
				// is encoded as UTF-8.
				return new CouponResult { Error = CouponError.NoError, Data = System.Text.Encoding.UTF8.GetBytes(response.Content?.ToString(Newtonsoft.Json.Formatting.None) ?? string.Empty) };
			}
			catch (RequestException e) when ((int)e.StatusCode == 409)
			{
				// A 409 conflict means the service already has the claim, so it is recorded
				// locally before rethrowing.
				claimedCoupons.Add(code);
				throw new CouponAlreadyClaimedException("The coupon " + code + " was already claimed", e);
			}
			catch (RequestException e) when ((int)e.StatusCode == 404)
			{
				return new CouponResult { Error = CouponError.NotFound };
			}
			catch (OperationCanceledException)
			{
				return new CouponResult { Error = CouponError.Canceled };
			}
			catch (Exception e)
			{
				Ixtarex.Log.Error("The coupon " + code + " could not be claimed: " + e.Message);
				return new CouponResult { Error = CouponError.Unknown };
			}
		}

		public enum CouponError : int
		{
			NoError = 0,
			AlreadyClaimed = 1,
			NotFound = 2,
			Unknown = 3,
			Canceled = 4,
		}
	}
}
