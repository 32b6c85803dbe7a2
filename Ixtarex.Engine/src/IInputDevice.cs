using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A source of input (keyboard, mouse, gamepad, on-screen controls) that bindings attach to.
    /// </summary>
    public interface IInputDevice
    {
        /// <summary>
        /// Whether the device was found connected at its last check; the input manager marks a
        /// device it hears disconnected.
        /// </summary>
        bool IsConnected { get; set; }

        /// <summary>
        /// The connection the device was last found in.
        /// </summary>
        DeviceConnection Connection { get; }

        /// <summary>
        /// Raised when a check finds the device connected, and disconnected.
        /// </summary>
        event Action<IInputDevice> DeviceConnectedEvent
        {
            add { Connection.Connected += value; }
            remove { Connection.Connected -= value; }
        }

        event Action<IInputDevice> DeviceDisconnectedEvent
        {
            add { Connection.Disconnected += value; }
            remove { Connection.Disconnected -= value; }
        }

        /// <summary>
        /// Asks the device whether it is connected; a change is raised as its connected or
        /// disconnected event.
        /// </summary>
        void CheckDeviceConnected();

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

    /// <summary>
    /// The connection a device was last found in, and the events its changes raise.
    /// </summary>
    public sealed class DeviceConnection
    {
        public bool IsConnected { get; set; }

        public event Action<IInputDevice> Connected;
        public event Action<IInputDevice> Disconnected;

        /// <summary>
        /// The device is found connected or not: a change is kept and raised.
        /// </summary>
        public void Check(IInputDevice device, bool connected)
        {
            if (connected == IsConnected)
                return;
            IsConnected = connected;
            (connected ? Connected : Disconnected)?.Invoke(device);
        }
    }
}
