/*
 * Keeps the user's login and password in memory and mirrors every change into settings under the
 * key "Credentials", so the value outlives the process; one instance serves both the storing and
 * the access interface.
 */
using ValnoRo.Core.PlatformAbstractions;
using ValnoRo.Core.Unit.Authorization.Interfaces;
using ValnoRo.Core.Unit.Authorization.Models;

namespace ValnoRo.Core.Unit.Authorization.Implementation
{
    public class CredentialsStorageService : ICredentialsStorageService, ICredentialsAccessService
    {
        private readonly ISettingsBaseService _settingsBaseService;
        public Credentials Credentials { get; private set; }

        public CredentialsStorageService(
            ISettingsBaseService settingsBaseService)
        {
            _settingsBaseService = settingsBaseService;

            // Loads whatever was last saved under the same key that SetCredentials and
            // ResetCredentials write, so the key string must stay identical in all three places.
            Credentials = _settingsBaseService.Get<Credentials>(null, nameof(Credentials));
        }
        
        public void SetCredentials(string login, string password)
        {
            Credentials = new Credentials() { Login = login, Password = password};
            
            _settingsBaseService.Set(Credentials, nameof(Credentials));
        }
        
        /// <summary>
        /// Clears both the in-memory copy and the stored value by writing null under the key.
        /// </summary>
        public void ResetCredentials()
        {
            Credentials = null;
            _settingsBaseService.Set<Credentials>(null, nameof(Credentials));
        }
    }
}
