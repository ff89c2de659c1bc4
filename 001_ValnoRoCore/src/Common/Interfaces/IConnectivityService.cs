using System;
using Plugin.Connectivity.Abstractions;

namespace ValnoRo.Core.Common.Interfaces
{
    /// <summary>
    /// Contract for the device's network connectivity.
    /// </summary>
    public interface IConnectivityService
    {
        bool IsConnected { get; }

        /// <summary>
        /// Raised when the network is gained or lost.
        /// </summary>
        event EventHandler<ConnectivityChangedEventArgs> Connected;
    }
}
