using System.Threading.Tasks;

namespace ValnoRo.Core.Common.Interfaces
{
    /// <summary>
    /// Contract for checking the stored sign-in data and clearing the app's data.
    /// </summary>
    public interface IApplicationAccessService
    {
        bool HasTimelessToken { get; }
        bool HasCredentials { get; }

        Task ClearAppData();
    }
}
