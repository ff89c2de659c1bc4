/*
 * Checks and requests runtime permissions through the Permissions plugin. The PreCheck methods
 * only read the current status, while CheckPermissionsAccessGrantedAsync asks the user when a
 * permission is not yet granted.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Interfaces;
using MvvmCross;
using MvvmCross.Logging;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace ValnoRo.Core.Common.Services
{
    public class PermissionsService : IPermissionsService
    {
        public IPermissions Instance => CrossPermissions.Current;

        public async Task<bool> CheckPermissionsAccessGrantedAsync(List<Permission> permissions)
        {
            // Permissions are handled one at a time in list order, and the loop stops at the first
            // one not granted; an empty list returns true.
            foreach (var item in permissions)
            {
                if (!await CheckPermissionsAccessGrantedAsync(item))
                    return false;
            }

            return true;
        }

        public bool OpenSettings()
        {
            return Instance.OpenAppSettings();
        }

        public async Task<bool> PreCheckPermissionsAccessGrantedAsync(Permission permission)
        {
            // Only reads the status and never prompts, so it can be used before deciding whether
            // to ask.
            return await CrossPermissions.Current.CheckPermissionStatusAsync(permission) == PermissionStatus.Granted;
        }

        public async Task<PermissionStatus> PreCheckPermissionsAccessAsync(Permission permission)
        {
            return await CrossPermissions.Current.CheckPermissionStatusAsync(permission);
        }

        /// <summary>
        /// Returns true only for Granted; any other status, including Unknown, and any exception
        /// end in false.
        /// </summary>
        public async Task<bool> CheckPermissionsAccessGrantedAsync(Permission permission)
        {
            try
            {
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);

                if (status != PermissionStatus.Granted)
                {
                    // The rationale result is not used; the request follows regardless.
                    await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(permission);

                    var results = await CrossPermissions.Current.RequestPermissionsAsync(permission);

                    // The request returns a dictionary keyed by permission, so the status is read
                    // for the one that was asked.
                    status = results[permission];
                }

                if (status == PermissionStatus.Granted)
                {
                    return true;
                }
                else if (status != PermissionStatus.Unknown)
                {
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions are only logged at trace level and fall through to false.
                Mvx.Resolve<IMvxLog>().Trace(ex.Message + ex.StackTrace);
            }

            return false;
        }
    }
}
