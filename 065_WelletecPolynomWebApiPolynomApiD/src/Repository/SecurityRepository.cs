using Welletec.Polynom.Api;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using System.Linq;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Welletec.Polynom.Web.Api.Data;
    using Welletec.Polynom.Web.Api.Data.Base;
    using Welletec.Polynom.Web.Api.Data.Definition;
    using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
    using Welletec.Polynom.Web.Api.Data.Security;
    using Welletec.Polynom.Web.Exceptions;
    using Role = Welletec.Polynom.Web.Api.Data.Security.Role;

    public class SecurityRepository : Repository<IdentifiableObject>, ISecurityRepository
    {
        public SecurityRepository(
            ILogger<ISecurityRepository> logger,
            IPolynomApiMapper mapper,
            ISession session) : base(mapper, session)
        {
        }

        private void ExecuteAsyncOperation(Func<IAsyncOperation> asyncFunc)
        {
            var operation = asyncFunc();

            var operationHasFinished = false;
            operation.Finish += (sender, @event) =>
            {
                operationHasFinished = true;
            };

            operation.Start();

            while (!operationHasFinished)
            {
                Thread.Sleep(100);
            }

            if (operation.OperationState == AsyncOperationState.Failed)
            {
                operation.RethrowException();
            }
        }

        public async Task AddRight(IdentifiableObject structureItem, IdentifiableObject accessSubject, CancellationToken cancellationToken)
        {
            var objectId = structureItem.ObjectId;
            var refType = structureItem.TypeId;

            var refToStructure = this.Session.Objects.Get<IReference>(this.CreateIdentifier(objectId, refType));
            if (refToStructure == null)
            {
                throw DataNotFoundException.Reference();
            }

            var apiAccessSubject = this.Session.Objects.Get<IRole>(this.CreateIdentifier(accessSubject.ObjectId, accessSubject.TypeId));
            if (apiAccessSubject == null)
            {
                throw DataNotFoundException.Role();
            }

            Transaction(
                Session,
                () =>
                {
                    ExecuteAsyncOperation(() => refToStructure.Security.AddRightAsync(apiAccessSubject));
                });
        }

        public async Task RemoveRight(IdentifiableObject structureItem, IdentifiableObject accessSubject, CancellationToken cancellationToken)
        {
            var objectId = structureItem.ObjectId;
            var refType = structureItem.TypeId;

            var refToStructure = this.Session.Objects.Get<IReference>(this.CreateIdentifier(objectId, refType));
            if (refToStructure == null)
            {
                throw DataNotFoundException.Reference();
            }

            var apiAccessSubject = this.Session.Objects.Get<IRole>(this.CreateIdentifier(accessSubject.ObjectId, accessSubject.TypeId));
            if (apiAccessSubject == null)
            {
                throw DataNotFoundException.Role();
            }

            Transaction(
                Session,
                () =>
                {
                    ExecuteAsyncOperation(() => refToStructure.Security.RemoveRightAsync(apiAccessSubject));
                });
        }

        public async Task<IReadOnlyList<Role>> GetRolesAsync(int referenceId, CancellationToken cancellationToken = default)
        {
            var tt = Session.Objects.Get<IReference>(CreateIdentifier(referenceId, Data.Base.IdentifiableObjectType.Reference));
            if (tt == null)
            {
                throw DataNotFoundException.Reference();
            }

            var result = new List<Role>();

            foreach (var right in tt.Security.Rights)
            {
                var apiSubj = Session.Objects.Get<IRole>(CreateIdentifier(right.Subject.ObjectId, right.Subject.ObjectType));
                if (apiSubj == null)
                {
                    throw new DataNotFoundException();
                }

                var role = this.Map<IRole, Role>(apiSubj);
                role.IsSystemObject = apiSubj.StorageType == ObjectStorageType.System;

                result.Add(role);
            }

            return result;
        }

        public async Task<IReadOnlyList<StructureRight>> GetCatalogSecurityRights(IdentifiableObject catalog, CancellationToken cancellationToken = default)
        {
            var cat = Session.Objects.Get<ICatalogWithSecurity>(CreateIdentifier(catalog.ObjectId, catalog.TypeId));
            if (cat == null)
            {
                throw DataNotFoundException.CatalogWithSecurity();
            }

            var result = new List<StructureRight>();

            foreach (var right in cat.Security.Rights)
            {
                var apiSubj = Session.Objects.Get<IRole>(CreateIdentifier(right.Subject.ObjectId, right.Subject.ObjectType));
                if (apiSubj == null)
                {
                    throw DataNotFoundException.Role();
                }

                var role = this.Map<IRole, Role>(apiSubj);
                role.IsSystemObject = apiSubj.StorageType == ObjectStorageType.System;

                var structureRight = this.Map<IStructureRight, StructureRight>(right);
                structureRight.Subject = role;
                
                result.Add(structureRight);
            }

            return result;
        }

        public async Task AddCatalogRight(IdentifiableObject catalog, IdentifiableObject accessSubject, CancellationToken cancellationToken)
        {
            var apiCatalog = Session.Objects.Get<ICatalogWithSecurity>(CreateIdentifier(catalog.ObjectId, catalog.TypeId));
            if (apiCatalog == null)
            {
                throw DataNotFoundException.CatalogWithSecurity();
            }

            var apiAccessSubject = Session.Objects.Get<IRole>(this.CreateIdentifier(accessSubject.ObjectId, accessSubject.TypeId));
            if (apiAccessSubject == null)
            {
                throw DataNotFoundException.Role();
            }

            Transaction(
                Session,
                () =>
                {
                    ExecuteAsyncOperation(() => apiCatalog.Security.AddRightAsync(apiAccessSubject));
                });
        }

        public async Task RemoveCatalogRight(IdentifiableObject catalog, IdentifiableObject accessSubject, CancellationToken cancellationToken)
        {
            var apiCatalog = Session.Objects.Get<ICatalogWithSecurity>(CreateIdentifier(catalog.ObjectId, catalog.TypeId));
            if (apiCatalog == null)
            {
                throw DataNotFoundException.CatalogWithSecurity();
            }

            var apiAccessSubject = Session.Objects.Get<IRole >(this.CreateIdentifier(accessSubject.ObjectId, accessSubject.TypeId));
            if (apiAccessSubject == null)
            {
                throw DataNotFoundException.Role();
            }

            Transaction(
                Session,
                () =>
                {
                    ExecuteAsyncOperation(() => apiCatalog.Security.RemoveRightAsync(apiAccessSubject));
                });
        }

        public async Task EditCatalogRightSettings(IdentifiableObject catalog, StructureRight right, CancellationToken cancellationToken)
        {
            var apiCatalog = Session.Objects.Get<ICatalogWithSecurity>(CreateIdentifier(catalog.ObjectId, catalog.TypeId));
            if (apiCatalog == null)
            {
                throw DataNotFoundException.CatalogWithSecurity();
            }

            if (!apiCatalog.Security.CurrentUserCanEditSecuritySettings)
            {
                throw new Exception("У вас недостаточно прав для выполнения данной операции");
            }

            var apiRight = apiCatalog.Security.Rights.FirstOrDefault(x => x.Subject.ObjectId == right.Subject.ObjectId && x.Subject.ObjectType == (ObjectType)right.Subject.TypeId);
            if (apiRight == null)
            {
                throw new Exception("Право на каталог для указанной роли не найдено");
            }

            Transaction(
                Session,
                () =>
                {
                    if (apiRight.CreatingDeleting != right.CreatingDeleting && apiRight.CanChangeCreatingDeleting)
                    {
                        apiRight.CreatingDeleting = right.CreatingDeleting;
                    }

                    if (apiRight.ReadWrite != right.ReadWrite && apiRight.CanChangeReadWrite)
                    {
                        apiRight.ReadWrite = right.ReadWrite;
                    }

                    if (apiRight.Read != right.Read && apiRight.CanChangeRead)
                    {
                        apiRight.Read = right.Read;
                    }
                });
        }

        public async Task EditGroupRightSettings(
            IdentifiableObject group, 
            GroupRight right,
            CancellationToken cancellationToken)
        {
            var apiGroup = Session.Objects.Get<IGroupWithSecurity>(CreateIdentifier(group.ObjectId, group.TypeId));
            if (apiGroup == null)
            {
                throw DataNotFoundException.CatalogWithSecurity();
            }

            if (!apiGroup.Security.CurrentUserCanEditSecuritySettings)
            {
                throw new Exception("У вас недостаточно прав для выполнения данной операции");
            }

            var apiRight = apiGroup.Security.Rights.FirstOrDefault(x => x.Subject.ObjectId == right.Subject.ObjectId && x.Subject.ObjectType == (ObjectType)right.Subject.TypeId);
            if (apiRight == null)
            {
                throw new Exception("Право на каталог для указанной роли не найдено");
            }

            Transaction(
                Session,
                () =>
                {
                    if (apiRight.IsOverridden != right.IsOverridden)
                    {
                        apiRight.IsOverridden = right.IsOverridden;
                    }

                    if (!right.IsOverridden) return;
                    if (apiRight.CreatingDeleting != right.CreatingDeleting && apiRight.CanChangeCreatingDeleting)
                    {
                        apiRight.CreatingDeleting = right.CreatingDeleting;
                    }

                    if (apiRight.ReadWrite != right.ReadWrite && apiRight.CanChangeReadWrite)
                    {
                        apiRight.ReadWrite = right.ReadWrite;
                    }

                    if (apiRight.Read != right.Read && apiRight.CanChangeRead)
                    {
                        apiRight.Read = right.Read;
                    }
                });
        }

        public async Task<GroupSecurity> GetGroupSecurityRights(IdentifiableObject group, CancellationToken cancellationToken = default)
        {
            var apiGroup = Session.Objects.Get<IGroupWithSecurity>(CreateIdentifier(group.ObjectId, group.TypeId));

            if (apiGroup == null)
            {
                throw DataNotFoundException.CatalogWithSecurity();
            }

            var resultGroupSecurity = new List<GroupRight>();

            foreach (var right in apiGroup.Security.Rights)
            {
                var apiSubj = Session.Objects.Get<IRole>(CreateIdentifier(right.Subject.ObjectId, right.Subject.ObjectType));

                if (apiSubj == null)
                {
                    throw DataNotFoundException.Role();
                }

                var role = this.Map<IRole, Role>(apiSubj);
                role.IsSystemObject = apiSubj.StorageType == ObjectStorageType.System;

                var groupRight = this.Map<IGroupRight, GroupRight>(right);
                groupRight.Subject = role;

                resultGroupSecurity.Add(groupRight);
            }

            var resultSecurityConcepts = new List<StructureConceptSecurity>();
            foreach (var concept in apiGroup.Security.SecurityConcepts)
            {
                var structureConceptSecurity = new StructureConceptSecurity()
                {
                    Concept = Mapper.Map<IConcept, Concept>(concept.Concept),
                    Rights = new List<StructureConceptRight>()
                };
                foreach (var structureConceptRight in concept.Rights)
                {
                    var apiSubj = Session.Objects.Get<IRole>(CreateIdentifier(structureConceptRight.Subject.ObjectId, structureConceptRight.Subject.ObjectType));

                    if (apiSubj == null)
                    {
                        throw DataNotFoundException.Role();
                    }

                    var role = this.Map<IRole, Role>(apiSubj);
                    role.IsSystemObject = apiSubj.StorageType == ObjectStorageType.System;

                    var structureConcepttRight = Mapper.Map<IStructureConceptRight, StructureConceptRight>(structureConceptRight);
                    structureConcepttRight.Subject = role;

                    structureConceptSecurity.Rights.Add(structureConcepttRight);
                }
                resultSecurityConcepts.Add(structureConceptSecurity);
            }

            return new GroupSecurity()
            {
                Rights = resultGroupSecurity,
                SecurityConcepts = resultSecurityConcepts
            };
        }

        public async Task<Concept> AddSecurityForConcept(IdentifiableObject group, int conceptId, CancellationToken cancellationToken)
        {
            var apiGroup = Session.Objects.Get<IGroupWithSecurity>(this.CreateIdentifier(group.ObjectId, group.TypeId));
            if (apiGroup == null)
            {
                throw DataNotFoundException.CatalogWithSecurity();
            }

            if (!apiGroup.Security.CurrentUserCanEditSecuritySettings)
            {
                throw new Exception("У вас недостаточно прав для выполнения данной операции");
            }

            var apiConcept = Session.Objects.Get<IConcept>(this.CreateIdentifier(conceptId, Data.Base.IdentifiableObjectType.Concept));
            if (apiConcept == null)
            {
                throw DataNotFoundException.Concept();
            }

            Transaction(
                Session,
                () =>
                {
                    apiGroup.Security.AddSecurityFor(apiConcept);
                });

            return Mapper.Map<IConcept, Concept>(apiConcept);
        }

        public async Task RemoveSecurityForConcept(IdentifiableObject group, int conceptId, CancellationToken cancellationToken)
        {
            var apiGroup = Session.Objects.Get<IGroupWithSecurity>(CreateIdentifier(group.ObjectId, group.TypeId));
            if (apiGroup == null)
            {
                throw DataNotFoundException.CatalogWithSecurity();
            }

            if (!apiGroup.Security.CurrentUserCanEditSecuritySettings)
            {
                throw new Exception("У вас недостаточно прав для выполнения данной операции");
            }

            var securityConcept = apiGroup.Security.SecurityConcepts.FirstOrDefault(x => x.Concept.ObjectId == conceptId);
            if (securityConcept == null)
            {
                throw new Exception("Указанное понятие на группе не найдено");
            }

            Transaction(
                Session,
                () =>
                {
                    apiGroup.Security.RemoveSecurityFor(securityConcept.Concept);
                });
        }

        public async Task EditConceptRightSettings(
            IdentifiableObject group, 
            int conceptId, 
            StructureConceptRight right,
            CancellationToken cancellationToken)
        {
            var apiGroup = Session.Objects.Get<IGroupWithSecurity>(CreateIdentifier(group.ObjectId, group.TypeId));
            if (apiGroup == null)
            {
                throw DataNotFoundException.CatalogWithSecurity();
            }

            var conceptSecurity = apiGroup.Security.SecurityConcepts.FirstOrDefault(x => x.Concept.ObjectId == conceptId);
            if (conceptSecurity == null)
            {
                throw new Exception("Указанное понятие на группе не найдено");
            }

            if (!apiGroup.Security.CurrentUserCanEditSecuritySettings)
            {
                throw new Exception("У вас недостаточно прав для выполнения данной операции");
            }

            var apiRight = conceptSecurity.Rights.FirstOrDefault(x => x.Subject.ObjectId == right.Subject.ObjectId && x.Subject.ObjectType == (ObjectType)right.Subject.TypeId);

            if (apiRight == null)
            {
                throw new Exception("Право на каталог для указанной роли не найдено");
            }

            Transaction(
                Session,
                () =>
                {
                    if (apiRight.IsOverridden != right.IsOverridden)
                    {
                        apiRight.IsOverridden = right.IsOverridden;
                    }

                    if (!right.IsOverridden) return;
                    if (apiRight.ReadWrite != right.ReadWrite && apiRight.CanChangeReadWrite)
                    {
                        apiRight.ReadWrite = right.ReadWrite;
                    }

                    if (apiRight.Read != right.Read && apiRight.CanChangeRead)
                    {
                        apiRight.Read = right.Read;
                    }
                });
        }

        public async Task<bool> CanReadFileAsync(int objectId, int typeId, int conceptId, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                var apiObject = Session.Objects.Get(CreateIdentifier(objectId, typeId));
                if (apiObject == null)
                {
                    return false;
                }

                IGroupWithSecurity apiGroup = null;
                switch (apiObject)
                {
                    case IElement apiElement:
                        apiGroup = apiElement.OwnerGroup;
                        break;
                    case IDocument _:
                        return true;
                    case IViewpoint _:
                        return true;
                    case ITicket _:
                        return true;
                    default:
                        return false;
                }

                var canReadForGroup = apiGroup.Security.Rights.Any(x => x.Read == true || x.ReadWrite == true);

                var canReadForConcept = true;
                if (conceptId > 0)
                {
                    var conceptSecurity = apiGroup.Security.SecurityConcepts.FirstOrDefault(x => x.Concept.ObjectId == conceptId);
                    canReadForConcept = conceptSecurity?.Rights.Any(x => x.Read == true || x.ReadWrite == true) ?? true;
                }

                return canReadForGroup && canReadForConcept;
            }, cancellationToken);
        }
    }
}
