using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;

namespace ValnoRo.Core.Unit.Activation.Abstractions
{
    /// <summary>
    /// Activates the device with a code. On failure Result holds the error key from the server.
    /// </summary>
    public interface IActivationService
    {
        Task<TryResult<string>> Activate(string activationCode);
    }
}
