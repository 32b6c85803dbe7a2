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

        /// <summary>
        /// Hands the changes of the device since the last dispatch to the bound actions; called
        /// once a frame.
        /// </summary>
        void Dispatch(Time dt);
    }
}
