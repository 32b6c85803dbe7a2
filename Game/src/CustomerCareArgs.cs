/*
 * Event arguments that carry no data; each construction writes a debug log line.
 */
using System;
using Ixtarex.Logs;

namespace Game
{
    public class CustomerCareArgs : EventArgs{
        public CustomerCareArgs()
        {
            Ixtarex.Log.Debug("New CustomerCareArgs created!");
        }
    }
}
