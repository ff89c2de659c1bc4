using System;

namespace ValnoRo.Core.Common.Interfaces
{
    /// <summary>
    /// Contract for logging exceptions.
    /// </summary>
    public interface ILoggerService
    {
        void LogException(Exception e);
    }
}
