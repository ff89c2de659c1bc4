/*
 * Holds the timeless token in memory, loads the stored value once in the constructor, and writes
 * every assignment to settings under the "TimelessToken" key.
 */
using ValnoRo.Core.PlatformAbstractions;
using ValnoRo.Core.Unit.Network.Interfaces;

namespace ValnoRo.Core.Unit.Network.Services
{
    public class TimelessTokenService : ITimelessTokenService
    {
        private readonly ISettingsBaseService _settingsBaseService;
        private const string _key = "TimelessToken";
        private string _timelessToken;

        public TimelessTokenService(ISettingsBaseService settingsBaseService)
        {
            _settingsBaseService = settingsBaseService;
            _timelessToken = _settingsBaseService.Get<string>(null, _key);
        }

        public string TimelessToken
        {
            get => _timelessToken;
            set
            {
                _timelessToken = value;
                // A null is stored as an empty string while the field keeps null, so a later
                // construction may read back an empty string instead of null.
                _settingsBaseService.Set<string>(value ?? string.Empty, _key);
            }
        }
    }
}
