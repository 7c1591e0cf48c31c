/*
 * Declares a permission service: AskPermission reports grant or denial through a callback, and
 * OnAskPermissionResult takes the platform's answer in.
 */
namespace Dorladex.Permissions
{
    using System;

    public interface IPermissionsService
    {
        void AskPermission(PermissionType permission, Action<bool> callback);
        bool HasPermission(PermissionType permission);
        bool SupportsPermission(PermissionType permission);

        void OnAskPermissionResult(PermissionType permission, bool granted);
    }

    public enum PermissionType
    {
        None,
        DetectScreenshot
    }
}
