/*
 * Holds an account's credential list and a separate FedId credential. Only the two-argument
 * constructor sets them: it stores the given list reference without copying or checks. The
 * parameterless one leaves Credentials null and FedId at default(Credential).
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.OnlinePlatform
{
    public class AccountInfo
    {
        public IReadOnlyList<Credential> Credentials { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public Credential FedId { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AccountInfo()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AccountInfo(IReadOnlyList<Credential> credentials, Credential fedId)
        {
            Credentials = credentials;
            FedId = fedId;
        }
    }
}
