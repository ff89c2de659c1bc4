using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace ValnoRo.Core.Common.Interfaces
{
    /// <summary>
    /// Contract for checking and requesting the device's permissions.
    /// </summary>
    public interface IPermissionsService
    {
        /// <summary>
        /// Returns whether every permission is granted, asking for those that are not.
        /// </summary>
        Task<bool> CheckPermissionsAccessGrantedAsync(List<Permission> permissions);

        /// <summary>
        /// Returns whether the permission is granted, asking for it when it is not.
        /// </summary>
        Task<bool> CheckPermissionsAccessGrantedAsync(Permission permission);

        /// <summary>
        /// Returns whether the permission is granted, without asking.
        /// </summary>
        Task<bool> PreCheckPermissionsAccessGrantedAsync(Permission permission);

        Task<PermissionStatus> PreCheckPermissionsAccessAsync(Permission permission);

        bool OpenSettings();
    }
}
