/*
 * A currency strip built by the base's parameterless constructor, which then calls
 * RemoveEventListeners.
 */
using System.Runtime.CompilerServices;

using Ixtarex.Aspects;

namespace UserInterface.Controls.CommonButtons
{
    public class VictoryIncentivizeCurrency : FreemiumBarCurrencyButton, IFastAccess
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public VictoryIncentivizeCurrency(bool isIncreased)
        {
            // This runs after the FreemiumBarCurrencyButton() constructor has finished, so it acts
            // on any listeners attached during base construction.
            RemoveEventListeners();
        }

        #region IFastAccess

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        #endregion
    }
}
