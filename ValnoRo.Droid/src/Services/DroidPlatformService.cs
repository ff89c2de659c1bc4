/*
 * Reports Android to the core as the platform; the value is fixed.
 */
using ValnoRo.Core.PlatformAbstractions;

namespace ValnoRo.Droid.Services
{
    public class DroidPlatformService : IPlatformService
    {
        public Platform Platform => Platform.Android;
    }
}
