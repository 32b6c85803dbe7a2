/*
 * Wraps a native in-app purchase store object in an engine component. Each component is registered
 * in a static id table. That integer id, not a managed pointer, is what native code receives, and
 * the static callbacks AppReceiptCheck and OnPurchaseResult use it to find the component and raise
 * its managed events. Init builds the native object through ConstructNative and keeps the returned
 * handle in self, which the private wrappers pass to the native entry points. Dispose defers
 * teardown to the late-update queue, where the handle is closed, Dispose2 runs and the component
 * is destroyed.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Newtonsoft.Json.Linq;

using Ixtarex.Collections;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A standardized version of the IAP Store
	/// </summary>
	[Component("Online Platform/Business/IAP Store V2", false)]
	public partial class IapStoreComponentV2 : UserComponentBase, IDisposable, INativeReference, IFastAccess
	{
		public const string IapStoreLogCategory = "IapStore";
		List<int> mRetryTimeThreshold = null;

		#region INSTANCING
		/// <summary>
		/// Maps ids to live components so that native callbacks, which carry only an int, can find
		/// their component; it is static and shared by every instance.
		/// </summary>
		private static Dictionary<int, IapStoreComponentV2> instances = new Dictionary<int, IapStoreComponentV2>();

		/// <summary>
		/// Next id to hand out; shared by every instance.
		/// </summary>
		static int currentId = 0;
		private int selfId = -1;
		/// <summary>
		/// Registers this component under the next id and advances the counter modulo
		/// Int32.MaxValue. For example, currentId Int32.MaxValue - 1 is taken, then (Int32.MaxValue
		/// - 1 + 1) % Int32.MaxValue gives 0. Dictionary.Add throws if that id is still held by
		/// another component.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AssignId()
		{
			selfId = currentId;
			instances.Add(selfId, this);
			currentId = (currentId + 1) % Int32.MaxValue;
		}

		/// <summary>
		/// After removal, callbacks carrying this id find nothing and are ignored.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UnassignId()
		{
			IapStoreComponentV2.instances.Remove(selfId);
		}
		#endregion

		protected SharedTask<bool> requestItemsTask;
		private bool waitingForStore = false;
		private bool needStoreRefresh = false;
		private bool waitingTransaction = false;
		private List<IapStoreItem> pendingBuys = new List<IapStoreItem>();
		private List<IapStoreItem> transactionRequests = new List<IapStoreItem>();
		private Timer transactionInternetTimer;
		private Timer transactionLimitTimer;
		private Ixtarex.OnlinePlatform.IapStoreData mIapStoreFromOnline;
		public Ixtarex.OnlinePlatform.IapStoreData IapStoreFromOnline
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIapStoreFromOnline; }
			private set { mIapStoreFromOnline = value; }
		}
		IapStoreData mIapStoreFromFile;
		public IapStoreData IapStoreFromLib
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIapStoreFromFile; }
			private set { mIapStoreFromFile = value; }
		}
		ProfileSection systemInventory;
		Dictionary<string, int> inventory;

		EventHandler mAppReceiptChecked;
		public event EventHandler AppReceiptChecked
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add { mAppReceiptChecked += value; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove { mAppReceiptChecked -= value; }
		}

		EventHandler<PurchaseResult> mPurchaseFailed;
		public event EventHandler<PurchaseResult> PurchaseFailed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add { mPurchaseFailed += value; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove { mPurchaseFailed -= value; }
		}

		EventHandler<IReadOnlyDictionary<string, int>> mPurchaseCompleted;
		public event EventHandler<IReadOnlyDictionary<string, int>> PurchaseCompleted
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add { mPurchaseCompleted += value; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove { mPurchaseCompleted -= value; }
		}

		/// <summary>
		/// Write-only; the caller's list reference is stored as given.
		/// </summary>
		public List<int> RetryTimeThreshold
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mRetryTimeThreshold = value; }
		}

		#region Native

		/// <summary>
		/// Entry points are bound from the same native image ("__Internal"). Every instance
		/// function takes the handle returned by IapStoreComponentV2_Construct as its first
		/// argument.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void IapStoreComponentV2_Destruct(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void IapStoreComponentV2_CheckAppReceipt_private(IntPtr self);
		/// <summary>
		/// Callback shapes handed to native code; instance is the component's selfId, the key into
		/// instances.
		/// </summary>
		public delegate void PurchaseResultFunc(int instance, PurchaseResult result);
		public delegate void AppReceiptCheckFunc(int instance);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr IapStoreComponentV2_Construct(int instance, PurchaseResultFunc onPurchaseResult, AppReceiptCheckFunc appReceiptCheck);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IapError IapStoreComponentV2_BuyItem_private(IntPtr self, string jsonItem, string billingJsonString);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IapError IapStoreComponentV2_Initialize_private(IntPtr self, string jsonStringParams);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void IapStoreComponentV2_Update_private(IntPtr self, int deltaMs);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IapError IapStoreComponentV2_UpdateSettings_private(IntPtr self, string paramNameIfNeeded);
		/// <summary>
		/// Native bool results are one byte wide. Without MarshalAs(U1), the default bool
		/// marshalling would read a four-byte value.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool IapStoreComponentV2_HasWaitingTransaction(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool IapStoreComponentV2_CheckIfLimitationActive(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool IapStoreComponentV2_IsStoreRefreshing(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IapError IapStoreComponentV2_RefreshStore(IntPtr self);
		/// <summary>
		/// Declared as IntPtr rather than string, so the marshaller does not take ownership of the
		/// returned memory or try to free it.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr IapStoreComponentV2_GetStoreDataAsJsonString_private(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int IapStoreComponentV2_GetTransactionCount(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr IapStoreComponentV2_PopTransaction_private(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IapError IapStoreComponentV2_PushTransaction_private(IntPtr self, string transactionJsonStr);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IapError IapStoreComponentV2_CompleteTransaction_private(IntPtr self, string transactionJsonStr);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IapError IapStoreComponentV2_ReprocessTransaction_private(IntPtr self, string transactionJsonStr);
		#endregion

		/// <summary>
		/// Enum meanings and integer usages defined in C++.
		/// Please remember to update any code in sync
		/// </summary>
		public enum PurchaseResult
		{
			/// <summary>
			/// Ok (0) is the only value OnPurchaseResult treats as success; the integers must match
			/// the native side.
			/// </summary>
			Ok = 0,
			Unavailable = -1,
		}

		/// <summary>
		/// Kept in static fields so the delegates handed to native code stay reachable and are not
		/// collected while native code may still call them.
		/// </summary>
		static AppReceiptCheckFunc AppReceiptCheckDelegate = AppReceiptCheck;
		static PurchaseResultFunc PurchaseResultDelegate = OnPurchaseResult;

		/// <summary>
		/// The store tells that the app's receipt was checked.
		/// </summary>
		[MonoTouch.MonoPInvokeCallback(typeof(AppReceiptCheckFunc))]
		static void AppReceiptCheck(int instance)
		{
			IapStoreComponentV2 store;
			// An id that is not in the table is ignored, so a callback arriving after UnassignId
			// does nothing.
			if (instances.TryGetValue(instance, out store))
				store.mAppReceiptChecked?.Invoke(store, EventArgs.Empty);
		}

		/// <summary>
		/// The store tells how a purchase ended: Ok completes it, anything else fails it.
		/// </summary>
		[MonoTouch.MonoPInvokeCallback(typeof(PurchaseResultFunc))]
		static void OnPurchaseResult(int instance, PurchaseResult result)
		{
			IapStoreComponentV2 store;
			if (!instances.TryGetValue(instance, out store))
				return;
			// Completion receives a new, empty dictionary. Any other code, including Unavailable
			// (-1), goes to PurchaseFailed unchanged.
			if (result == PurchaseResult.Ok)
				store.mPurchaseCompleted?.Invoke(store, new Dictionary<string, int>());
			else
				store.mPurchaseFailed?.Invoke(store, result);
		}

		#region Handle

		/// <summary>
		/// Native handle; IntPtr.Zero means none is held or it has already been closed.
		/// </summary>
		[TemplateIgnore(true)]
		IntPtr self = IntPtr.Zero;
		[TemplateIgnore(true)]
		IntPtr INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)]get { return self; } }
		Action mDisposing;
		protected event Action Disposing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add { mDisposing += value; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove { mDisposing -= value; }
		}

		/// <summary>
		/// autoDestroy decides whether CloseHandle calls the native destructor; Init reaches this
		/// through ConstructNative with the default true.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			this.autoDestroy = autoDestroy;
			self = _self;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			// The zero check makes repeated calls no-ops, so Disposing and the destructor run at
			// most once per handle.
			if (self == IntPtr.Zero)
				return;
			if (mDisposing != null)
				mDisposing();
			if (this.autoDestroy && self != IntPtr.Zero)
				IapStoreComponentV2_Destruct(self);
			// Cleared even when autoDestroy is false, so later wrapper calls see IntPtr.Zero.
			self = IntPtr.Zero;
		}

		bool disposed = false;
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
		{
			Dispose();
		}
		/// <summary>
		/// Please call Dispose() to make sure that Destroy() is called on the next update.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// The flag limits teardown to a single enqueued job, however many times Dispose is
			// called.
			if (!disposed)
				DestroyOnNextUpdate();
			disposed = true;
		}
		/// <summary>
		/// At the start of the next frame the native store is released, then the component is
		/// taken off its object (Destroy).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DestroyOnNextUpdate()
		{
			// The order matters: the handle is closed first, so Dispose2 already sees self as
			// IntPtr.Zero, and Destroy runs last.
			LateUpdateQueue.EnqueueSafe(() =>
			{
				CloseHandle();
				Dispose2(true);
				Destroy();
			});
		}
		/// <summary>
		/// Template: may be overriden
		/// Should define behavior specific to this component during Destroy()
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{

		}

		#endregion

		private bool autoDestroy;

		/// <summary>
		/// This only starts the check in native code; AppReceiptChecked is raised from the
		/// AppReceiptCheck callback, not here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void CheckAppReceipt_private()
		{
			IapStoreComponentV2_CheckAppReceipt_private(self);
		}

		/// <summary>
		/// Virtual so a subclass can obtain the handle another way; the base creates the native
		/// object and keeps it with autoDestroy on.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative(int instance, PurchaseResultFunc onPurchaseResult, AppReceiptCheckFunc appReceiptCheck)
		{
			InitSelf(IapStoreComponentV2_Construct(instance, onPurchaseResult, appReceiptCheck));
		}

		/// <summary>
		/// deltaMs is the elapsed time in milliseconds, handed straight to native code.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void Update_private(int deltaMs)
		{
			IapStoreComponentV2_Update_private(self, deltaMs);
		}

		/// <summary>
		/// Passes selfId so native callbacks report back with the key used in instances; selfId
		/// stays -1 until AssignId has run.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Init()
		{
			ConstructNative(selfId, PurchaseResultDelegate, AppReceiptCheckDelegate);
		}

		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>();

		[MethodImpl(MethodImplOptions.NoInlining)]
		static IapStoreComponentV2()
		{
			lock(__FastAccessMap)
			{
				;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SyncFastAccessMap()
		{
			lock(__FastAccessMap)
			{
				;
			}
		}

		/// <summary>
		/// No token has a case of its own, so every value is forwarded to the base implementation.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch(token)
			{
			default:
				base.SetFastValue(token, level, value);
				break;
			}
		}
	}
}
