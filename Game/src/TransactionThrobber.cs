/*
 * While visible, asks the HUD for a throbber named Transaction when constructed and, on dispose,
 * invokes the returned delegate with false. Dispose is explicit, so call it through IDisposable or
 * a using block.
 */
using Ixtarex.Engine;
using System;

namespace Game
{
    public class TransactionThrobber : IDisposable
    {
        static readonly string Name = "Transaction";

        HudComponent.ShowThrobberDelegate throbber;
        bool isVisible;

        public TransactionThrobber(World world, bool isVisible = true)
        {
            this.isVisible = isVisible;

            if (this.isVisible)
            {
                var components = HudComponent.Get();
                throbber = components.ShowThrobber(world, Name, null);
            }
        }

        void IDisposable.Dispose()
        {
            if (isVisible)
                throbber?.Invoke(false, Name, true);
        }
    }
}
