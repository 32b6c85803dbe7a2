using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// What gives the CRM's users the player's standard CRM data and its access token (the player
    /// profile).
    /// </summary>
    public interface ICrmStandardDataProvider
    {
        string AccessToken { get; }

        event EventHandler<CrmStandardData> CrmStandardDataRefreshed;
    }
}
