/*
 * Maps exception types to log levels; LogException looks up the exception's exact runtime type, so
 * entries for base types are not matched.
 */
using System;
using System.Collections.Generic;
using ValnoRo.Core.Common.Enums;
using ValnoRo.Core.Common.Interfaces;

namespace ValnoRo.Core.Common.Services
{
    class LoggerService : ILoggerService
    {
        readonly Dictionary<Type, LogLevel> _logLevelDictionary = new Dictionary<Type, LogLevel>();

        public void LogException(Exception e)
        {
            _logLevelDictionary.TryGetValue(e.GetType(), out var result);
        }
    }
}
