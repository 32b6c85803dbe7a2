/*
 * Keeps the latest offline store data from the CRM and reports each change to subscribers. OnStart
 * subscribes OnNewCrmData to CrmInstance.OnNewOfflineStore. Each notification wraps crm.CrmData in
 * a new OfflineStoreData, stores it in Data and raises StoreRefreshed. OnStop unsubscribes the
 * handler and releases the store's active offers.
 */
using Ixtarex.Aspects;
using Ixtarex.OnlinePlatform;
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
  public abstract class OfflineStoreBase : CrmBaseComponent
  {
    public event EventHandler<OfflineStoreData> StoreRefreshed
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
        // A new handler is called at once with the current Data before it is added. Data is still
        // null if no CRM notification has arrived yet.
        value(this, Data);
        storeRefreshed += value;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove { storeRefreshed -= value; }
    }
    EventHandler<OfflineStoreData> storeRefreshed;


    public OfflineStoreData Data { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual void OnNewCrmData(object sender, CRMComponent.CrmDataSetArgs crm)
    {
      Data = new OfflineStoreData(crm.CrmData);
      // Copying the delegate to a local means a handler removed between the null check and the
      // call cannot leave a null delegate to invoke.
      var refreshed = storeRefreshed;
      if (refreshed != null)
      {
        refreshed(this, Data);
      }
    }

    /// <summary>
    /// Records the purchase of the item from the offline store with the CRM.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void BuyItem(string item, int quantity)
    {
      // When CRMComponent.Instance is null, nothing is recorded.
      CRMComponent.Instance?.OfflinePurchase(item, quantity);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStart()
    {
      CrmInstance.OnNewOfflineStore += OnNewCrmData;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStop()
    {
      CrmInstance.OnNewOfflineStore -= OnNewCrmData;
      CrmInstance.ReleaseOfflineStoreInGroup(); // Remove all active store offer after disable a store component
    }
  }
}
