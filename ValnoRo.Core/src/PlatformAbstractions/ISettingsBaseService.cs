using System.Runtime.CompilerServices;

namespace ValnoRo.Core.PlatformAbstractions
{
    /// <summary>
    /// Values kept by the platform across restarts, each under a key (the calling member's name
    /// when none is given).
    /// </summary>
    public interface ISettingsBaseService
    {
        /// <summary>
        /// Returns defaultValue when nothing is stored under the key.
        /// </summary>
        T Get<T>(T defaultValue = default, [CallerMemberName] string key = "");

        void Set<T>(T value, [CallerMemberName] string key = "");
    }
}
