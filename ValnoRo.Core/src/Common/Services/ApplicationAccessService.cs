/*
 * Reports whether the app holds a non-empty timeless token or non-null credentials by reading the
 * token and credentials services, and clears app data by handing the work to the log-out service.
 */
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Unit.Authorization.Interfaces;
using ValnoRo.Core.Unit.Authorization.Models;
using ValnoRo.Core.Unit.Network.Interfaces;
using System.Threading.Tasks;

namespace ValnoRo.Core.Common.Services
{
    public class ApplicationAccessService : IApplicationAccessService
    {
        private readonly ITimelessTokenService _timelessTokenService;
        private readonly ICredentialsAccessService _credentialsAccessService;
        private readonly ILogOutService _logOutService;

        public ApplicationAccessService(
            ITimelessTokenService timelessTokenService,
            ICredentialsAccessService credentialsAccessService,
            ILogOutService logOutService)
        {
            _timelessTokenService = timelessTokenService;
            _credentialsAccessService = credentialsAccessService;
            _logOutService = logOutService;
        }

        /// <summary>
        /// An empty string counts the same as null, so a blank token reports false.
        /// </summary>
        public bool HasTimelessToken => !string.IsNullOrEmpty(_timelessTokenService.TimelessToken);

        public bool HasCredentials => _credentialsAccessService.Credentials != null;

        /// <summary>
        /// The log-out task is returned without being awaited, so the caller sees its completion
        /// and any failure.
        /// </summary>
        public Task ClearAppData()
        {
            return _logOutService.LogOut();
        }
    }
}
