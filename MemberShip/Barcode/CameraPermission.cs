using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace MemberShip.Barcode
{
    /// <summary>
    /// Asks for the camera before a scan, only when it is not granted yet.
    /// </summary>
    public class CameraPermission
    {
        readonly PermissionsImplementation _permissions;

        public CameraPermission(PermissionsImplementation permissions)
        {
            _permissions = permissions;
        }

        public async Task<bool> RequestCameraPermissionIfNeeded()
        {
            if (await _permissions.CheckPermissionStatusAsync(Permission.Camera) == PermissionStatus.Granted)
                return true;
            var results = await _permissions.RequestPermissionsAsync(Permission.Camera);
            return results[Permission.Camera] == PermissionStatus.Granted;
        }
    }
}
