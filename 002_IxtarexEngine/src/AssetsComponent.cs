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
		/// <summary>
		/// Subdirectory is write-only; its value is kept in cua.
		/// </summary>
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
		/// <summary>
		/// 5 * 60 * 1000 = 300000 milliseconds.
		/// </summary>
		private const int AssetsUpdateIntervalMS = 5 * 60 * 1000; // 5 minutes
		#endregion

		protected override void OnCreate()
		{
		}

		/// <summary>
		/// Backed by int with NoError as 0, so a default CouponError means no error.
		/// </summary>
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
