using System;

namespace Welletec.Polynom.Api.Service
{
    /// <summary>
    /// The session's known permissions: the wrappers' security registry holds each under its own member.
    /// </summary>
    public static partial class ApiObjectCreateMembers
    {
        extension(ISessionObjects apiObject)
        {
            public IPermission GetKnownPermission(KnownPermissionKind permissionKind)
            {
                var registry = apiObject.GetRegistry().SecurityModelRegistry;
                return apiObject.ToApiObject<IPermission>(permissionKind switch
                {
                    KnownPermissionKind.EditApplicability => registry.EditApplicabilityPermission,
                    KnownPermissionKind.AddLibraryComponents => registry.AddLibraryComponentsPermission,
                    KnownPermissionKind.VerticalAdministration => registry.VerticalAdministrationPermission,
                    KnownPermissionKind.VerticalEditreports => registry.VerticalEditreportsPermission,
                    KnownPermissionKind.CuttingModesAdministration => registry.CuttingModesAdministrationPermission,
                    KnownPermissionKind.WeldingAdministration => registry.WeldingAdministrationPermission,
                    KnownPermissionKind.ModnormAdministration => registry.ModnormAdministrationPermission,
                    KnownPermissionKind.WorknormAdministration => registry.WorknormAdministrationPermission,
                    KnownPermissionKind.UseAllTypesizesTab => registry.UseAllTypesizesTabPermission,
                    KnownPermissionKind.EditRestrictiveLists => registry.EditRestrictiveLists,
                    KnownPermissionKind.ObjectInAllRestrictiveLists => registry.ObjectInAllRestrictiveLists,
                    KnownPermissionKind.UseAllTicketsCategory => registry.UseAllTicketsCategory,
                    KnownPermissionKind.ObjectsWithoutRestrictiveLists => registry.ObjectsWithoutRestrictiveLists,
                    KnownPermissionKind.UseConstructorComponentsTab => registry.UseConstructorComponentsTab,
                    _ => throw new ArgumentOutOfRangeException(nameof(permissionKind))
                });
            }
        }
    }
}
