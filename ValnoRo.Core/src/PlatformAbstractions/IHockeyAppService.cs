using System;

namespace ValnoRo.Core.PlatformAbstractions
{
    /// <summary>
    /// Crash and error reporting of the platform.
    /// </summary>
    public interface IHockeyAppService
    {
        void LogError(Exception e);
    }
}
