/*
 * Describes one in-app purchase transaction: a JObject, an id, a TransactionResult state, time and
 * timestamp strings, error code and texts, payment state, a process count, a restore flag, billing
 * details, the store item and a Valid flag. Every property setter is protected, so values can be
 * assigned only inside this class or a subclass. A transaction can be built either from a raw JSON
 * string or from an already parsed JObject.
 */
using System.Runtime.CompilerServices;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
  public class IapTransaction
  {
    public JObject Json { get; protected set; }

    public string TransactionId { get; protected set; }

    public TransactionResult TransactionState { get; protected set; }

    public string TransactionTime { get; protected set; }

    public int Error { get; protected set; }

    public string ErrorMessage { get; protected set; }

    public string ErrorString { get; protected set; }

    public int PaymentState { get; protected set; }

    public int ProcessCount { get; protected set; }

    public bool Restore { get; protected set; }

    public int SecondsBeforeTransaction { get; protected set; }

    public string Timestamp { get; protected set; }

    public string BillingName { get; protected set; }

    public string BillingType { get; protected set; }

    public IapBillingMethod Billing { get; protected set; }

    public IapStoreItem Item { get; protected set; }

    public bool Valid { get; protected set; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IapTransaction(string jsonString)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IapTransaction(JObject obj)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Parse()
    {
    }
  }
}
