// Stand-in for Plugin.Permissions (not served here): the phone's permission dialog, answered Granted.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Unknown,
        Camera,
        Location
    }

    public enum PermissionStatus
    {
        Denied,
        Granted,
        Unknown
    }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);

        Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission);

        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);

        bool OpenAppSettings();
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        private static readonly Lazy<IPermissions> _implementation = new Lazy<IPermissions>(() => new PermissionsImplementation());

        public static IPermissions Current => _implementation.Value;
    }

    /// <summary>
    /// Every permission starts Denied, as on a phone where the app has not asked yet; asking for
    /// it is answered Granted, and it stays Granted.
    /// </summary>
    public class PermissionsImplementation : IPermissions
    {
        private readonly ConcurrentDictionary<Permission, PermissionStatus> _statuses = new ConcurrentDictionary<Permission, PermissionStatus>();

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            return Task.FromResult(_statuses.TryGetValue(permission, out var status) ? status : PermissionStatus.Denied);
        }

        /// <summary>
        /// No rationale is shown before the first request.
        /// </summary>
        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission)
        {
            return Task.FromResult(false);
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var results = new Dictionary<Permission, PermissionStatus>();
            foreach (var permission in permissions)
            {
                _statuses[permission] = PermissionStatus.Granted;
                results[permission] = PermissionStatus.Granted;
            }

            return Task.FromResult(results);
        }

        /// <summary>
        /// There is no settings screen to open here, so nothing opens.
        /// </summary>
        public bool OpenAppSettings()
        {
            return false;
        }
    }
}
