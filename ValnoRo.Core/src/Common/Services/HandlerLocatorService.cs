/*
 * Registry that maps socket command strings to handlers; handlers are registered once and resolved
 * by command.
 */
using System;
using System.Collections.Generic;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Handlers;

namespace ValnoRo.Core.Common.Services
{
    class HandlerLocatorService : IHandlerLocatorService
    {
        readonly IDictionary<string, BaseSocketHandler> _internalHandlers =
            new Dictionary<string, BaseSocketHandler>();

        public void RegisterHandler<THandler>(string command, THandler handler)
            where THandler : BaseSocketHandler
        {
            // The first handler registered for a command wins; a later one with the same command
            // is ignored without error.
            if (!_internalHandlers.ContainsKey(command)) _internalHandlers.Add(command, handler);
        }

        public BaseSocketHandler Resolve(string command)
        {
            try
            {
                // An unregistered command leaves handler null, so callers get null back; a null
                // command makes the dictionary throw ArgumentNullException.
                _internalHandlers.TryGetValue(command, out var handler);

                return handler;
            }
            catch (KeyNotFoundException)
            {
                throw new Exception(command);
            }
        }
    }
}
