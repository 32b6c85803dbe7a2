/*
 * Hands event listeners the one slave component a change concerns. That component is fixed at
 * construction.
 */
using System;
using Ixtarex.Aspects;

namespace Game
{
    internal class SlaveChangedEventArgs : EventArgs
    {
        public readonly MainCharacterSlaveComponent Slave;

        public SlaveChangedEventArgs(MainCharacterSlaveComponent slave)
        {
            Slave = slave;
        }
    }
}
