using System;
using Plugin.Connectivity.Abstractions;

namespace ValnoRo.Core.Common.Interfaces
{
    /// <summary>
    /// Network state of the device.
    /// </summary>
    public interface IConnectivityService
    {
        bool IsConnected { get; }

        /// <summary>
        /// Raised when the device gains or loses its network connection.
        /// </summary>
        event EventHandler<ConnectivityChangedEventArgs> Connected;
    }
}
