using System;

namespace Game
{
    /// <summary>
    /// A spawner that tells the characters it spawned when to wake up (leave their neutral
    /// state): ShouldWakeUp set to true raises WakeUpEvent.
    /// </summary>
    interface IWakeUpTransmitter
    {
        bool ShouldWakeUp { set; }

        event EventHandler WakeUpEvent;
    }
}
