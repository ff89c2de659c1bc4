using ValnoRo.Core.Handlers;

namespace ValnoRo.Core.Common.Interfaces
{
    /// <summary>
    /// Contract for finding the handler of a pushed socket command.
    /// </summary>
    interface IHandlerLocatorService
    {
        void RegisterHandler<THandler>(string command, THandler handler)
            where THandler : BaseSocketHandler;

        /// <summary>
        /// Returns null when no handler is registered for the command.
        /// </summary>
        BaseSocketHandler Resolve(string command);
    }
}
