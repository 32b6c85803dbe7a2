using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A source of input (keyboard, mouse, gamepad, on-screen controls) that bindings attach to.
    /// </summary>
    public interface IInputDevice
    {
        bool IsConnected { get; }

        /// <summary>
        /// Raised when the device hands on a change of its input.
        /// </summary>
        event EventHandler InputReceived;
    }
}
