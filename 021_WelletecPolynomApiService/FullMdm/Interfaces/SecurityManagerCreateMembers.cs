using System;
using Welletec.Polynom.Common.Security;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using ReferenceSecurity = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.IReferenceSecurity;
using StructureSecurity = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.IStructureSecurity;

namespace Welletec.Polynom.Api.Service
{
    /// <summary>
    /// The security calls in the form the operations send them, where the wrappers' objects lack them. The API
    /// object stands for the wrappers' security manager, which has no create and find calls: the wrappers' security
    /// registry of the session makes and finds the users, roles, departments, positions and permissions. A user with
    /// Windows authorization has no password; a user's roles and positions are changed by the role or the position.
    /// </summary>
    public static partial class ApiObjectCreateMembers
    {
        extension(ISecurityManager apiObject)
        {
            public IRole CreateRole(string name, string description, Guid? id)
            {
                var registry = apiObject.GetRegistry().SecurityModelRegistry;
                var role = id.HasValue ? registry.CreateRole(id.Value, name) : registry.CreateRole(name);
                if (description != null && role is IAbleToHaveDescription described)
                    described.Description = description;
                return apiObject.ToApiObject<IRole>(role);
            }

            public IUser CreateUser(string login, string password, bool isWindowsAuthorization, string description, string email,
                string firstname, string lastname, string im, string phone, byte[] photo, string additionalInfo, string web, Guid? id)
            {
                var registry = apiObject.GetRegistry().SecurityModelRegistry;
                var userId = id ?? Guid.NewGuid();
                var user = isWindowsAuthorization ? registry.CreateUser(userId, login) : registry.CreateUser(userId, login, new PasswordHash(password));
                user.Description = description;
                user.Email = email;
                user.FirstName = firstname;
                user.LastName = lastname;
                user.Im = im;
                user.Phone = phone;
                user.Photo = photo;
                user.AdditionalInfo = additionalInfo;
                user.Web = web;
                return apiObject.ToApiObject<IUser>(user);
            }

            public IUser GetUser(string login) =>
                apiObject.GetRegistry().SecurityModelRegistry.GetUserByLogin(login) is { } user ? apiObject.ToApiObject<IUser>(user) : null;

            public IUser GetUser(Guid userId) => apiObject.FromRegistry<IUser>(apiObject.GetRegistry().SecurityModelRegistry.GetUser(userId));

            public IRole GetRole(Guid roleId) => apiObject.FromRegistry<IRole>(apiObject.GetRegistry().SecurityModelRegistry.GetRole(roleId));

            public IDepartment GetDepartment(Guid departmentId) =>
                apiObject.FromRegistry<IDepartment>(apiObject.GetRegistry().SecurityModelRegistry.GetDepartment(departmentId));

            public IPosition GetPosition(Guid positionId) =>
                apiObject.FromRegistry<IPosition>(apiObject.GetRegistry().SecurityModelRegistry.GetPosition(positionId));

            public IDepartment CreateDepartment(string name, string code, string description, string phone, string web, IDepartment superDepartment, Guid? id)
            {
                var department = apiObject.GetRegistry().SecurityModelRegistry.CreateDepartment(id ?? Guid.NewGuid(),
                    superDepartment.GetWrapper<Welletec.Polynom.Wrapper.Security.Extensions.Model.IDepartment>(), name);
                (department.Code, department.Description, department.Phone, department.Web) = (code, description, phone, web);
                return apiObject.ToApiObject<IDepartment>(department);
            }

            public IUser CreateDomainUser(string login, string description, string email, string firstname, string lastname,
                string im, string phone, byte[] photo, string additionalInfo, string web, Guid? id) =>
                apiObject.CreateUser(login, null, true, description, email, firstname, lastname, im, phone, photo, additionalInfo, web, id);

            public IUser ImportUserFromDb(string login, Guid? id) =>
                apiObject.ToApiObject<IUser>(apiObject.GetRegistry().SecurityModelRegistry.ImportFromDb(login, id));

            public ISecurityAccessSubject GetSecurityAccessSubject(string id) =>
                apiObject.FromRegistry<ISecurityAccessSubject>(apiObject.GetRegistry().SecurityModelRegistry.GetSecuritySubject(id));

            public IPermission CreatePermission(string name, string code, string description, Guid? id)
            {
                var permission = apiObject.GetRegistry().SecurityModelRegistry.CreatePermission(id ?? Guid.NewGuid(), name, code);
                permission.Data.MakePersistent(false); // the registry creates permissions permanent (read-only), as the model deploys its own
                permission.Description = description;
                return apiObject.ToApiObject<IPermission>(permission);
            }
        }

        extension(IDepartment apiObject)
        {
            public IDepartment CreateSubDepartment(string name, string code, string description, string phone, string web, Guid? id) =>
                apiObject.SecurityManager.CreateDepartment(name, code, description, phone, web, apiObject, id);

            public IPosition CreatePosition(string name, Guid? id) => apiObject.ToApiObject<IPosition>(apiObject.GetRegistry().SecurityModelRegistry
                .CreatePosition(id ?? Guid.NewGuid(), apiObject.GetWrapper<Welletec.Polynom.Wrapper.Security.Extensions.Model.IDepartment>(), name));
        }

        extension(IRole apiObject)
        {
            public void AddPosition(IPosition position) => position.AddRole(apiObject);

            public bool RemovePosition(IPosition position) => position.RemoveRole(apiObject);
        }

        /// <summary>A user is added to a role or a position, and taken out of it, by the role or the position.</summary>
        extension(IUser apiObject)
        {
            public void AddRole(IRole role) => role.AddUser(apiObject);

            public bool RemoveRole(IRole role) => role.RemoveUser(apiObject);

            public void AddPosition(IPosition position) => position.AddUser(apiObject);

            public bool RemovePosition(IPosition position) => position.RemoveUser(apiObject);

            public void SetPassword(string password) =>
                apiObject.GetWrapper<Welletec.Polynom.Wrapper.Security.Extensions.Model.IUser>().SetPassword(new PasswordHash(password));
        }

        /// <summary>
        /// A catalog's or reference's right is given and taken by the server's own operations, which log it; the subject is a role.
        /// </summary>
        extension(ICatalogSecurity apiObject)
        {
            public IAsyncOperation<IStructureRight> AddRightAsync(ISecurityAccessSubject subject) =>
                apiObject.ToApiObject<IAsyncOperation<IStructureRight>>(new Implementations.Operations.AddCatalogRightAsyncOperationImpl(apiObject.GetObjectManager(),
                    apiObject.GetWrapper<StructureSecurity>()!, subject.GetWrapper<Welletec.Polynom.Wrapper.Security.Extensions.Model.IRole>()!));

            public IAsyncOperation RemoveRightAsync(ISecurityAccessSubject subject) =>
                apiObject.ToApiObject<IAsyncOperation>(new Implementations.Operations.RemoveCatalogRightAsyncOperationImpl(apiObject.GetObjectManager(),
                    apiObject.GetWrapper<StructureSecurity>()!, subject.GetWrapper<Welletec.Polynom.Wrapper.Security.Extensions.Model.IRole>()!));
        }

        /// <summary>A group's or catalog's security for a concept is made and dropped by the wrappers' security.</summary>
        extension(IStructureSecurity apiObject)
        {
            public IStructureConceptSecurity AddSecurityFor(IConcept concept) =>
                apiObject.CallWrapper<IStructureConceptSecurity>("CreateConceptSecurity", concept);

            public void RemoveSecurityFor(IConcept concept) => apiObject.CallWrapper<object>("DeleteConceptSecurity", concept);
        }

        extension(IReferenceSecurity apiObject)
        {
            public IAsyncOperation<IReferenceRight> AddRightAsync(ISecurityAccessSubject subject) =>
                apiObject.ToApiObject<IAsyncOperation<IReferenceRight>>(new Implementations.Operations.AddReferenceRightAsyncOperationImpl(apiObject.GetObjectManager(),
                    apiObject.GetWrapper<ReferenceSecurity>()!, subject.GetWrapper<Welletec.Polynom.Wrapper.Security.Extensions.Model.IRole>()!));

            public IAsyncOperation RemoveRightAsync(ISecurityAccessSubject subject) =>
                apiObject.ToApiObject<IAsyncOperation>(new Implementations.Operations.RemoveReferenceRightAsyncOperationImpl(apiObject.GetObjectManager(),
                    apiObject.GetWrapper<ReferenceSecurity>()!, subject.GetWrapper<Welletec.Polynom.Wrapper.Security.Extensions.Model.IRole>()!));
        }

        /// <summary>The API object of a wrapper object the registry found; null when it found none.</summary>
        private static T FromRegistry<T>(this object apiObject, object wrapper) where T : class =>
            wrapper == null ? null : apiObject.ToApiObject<T>(wrapper);
    }
}
