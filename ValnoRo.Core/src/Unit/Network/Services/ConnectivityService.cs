/*
 * Reports the device's network state from the connectivity plugin's shared instance. Each of the
 * plugin's ConnectivityChanged events is raised again as Connected, with the plugin's arguments
 * passed through unchanged. IsConnected is read afresh on every access.
 */
using System;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using ValnoRo.Core.Common.Interfaces;

namespace ValnoRo.Core.Unit.Network.Services
{
    /// <summary>
    /// Network state of the device as the connectivity plugin reports it.
    /// </summary>
    internal class ConnectivityService : IConnectivityService
    {
        public ConnectivityService()
        {
            CrossConnectivity.Current.ConnectivityChanged += OnConnectivityChanged;
        }

        public bool IsConnected => CrossConnectivity.Current.IsConnected;

        public event EventHandler<ConnectivityChangedEventArgs> Connected;

        private void OnConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            Connected?.Invoke(this, e);
        }
    }
}
