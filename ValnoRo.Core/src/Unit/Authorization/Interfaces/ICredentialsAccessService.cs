/*
 * Exposes the current Credentials through a get-only property.
 */
using ValnoRo.Core.Unit.Authorization.Models;

namespace ValnoRo.Core.Unit.Authorization.Interfaces
{
    public interface ICredentialsAccessService
    {
        Credentials Credentials { get; }
    }
}
