/*
 * Reports whether the device is connected, read from the Connectivity plugin on each access.
 */
using ValnoRo.Core.Common.Interfaces;
using Plugin.Connectivity;

namespace ValnoRo.Core.Common.Services
{
    public class NetworkAccessibilityService : INetworkAccessibilityService
    {
        public bool HasAccess => CrossConnectivity.Current.IsConnected;
    }
}
