/*
 * Declares a method that sets credentials from a login and password, and one that resets them.
 */
namespace ValnoRo.Core.Unit.Authorization.Interfaces
{
    public interface ICredentialsStorageService
    {
        void SetCredentials(string login, string password);
        void ResetCredentials();
    }
}
