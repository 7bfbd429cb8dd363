/*
 * Lets the web layer read and change access rights on Polynom API objects: references, catalogs
 * with security, and groups along with the per-concept security kept on them. Most methods first
 * look up the target object and the role or concept through Session.Objects.Get, using identifiers
 * built from the incoming web ids. They throw DataNotFoundException or a plain Exception when
 * something is missing or the current user may not edit security settings. Reads map API roles and
 * rights into web models with the mapper and set each role's system flag through ApiStorage.
 * Writes run inside Transaction, and adding or removing a right goes through
 * ExecuteAsyncOperation, which blocks until the API operation finishes. CanReadFileAsync answers
 * whether the current user's roles grant read access to an object, combining the group's rights
 * with optional concept rights.
 */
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
    using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
    using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
    using IdentifiableObjectType = Welletec.Polynom.Web.Api.Data.Base.IdentifiableObjectType;
    using Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;
    using Concept = Welletec.Polynom.Web.Api.Data.Models.Properties.Concept;
    using IWebConcept = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.IConcept;
    using IWebRole = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security.IRole;
    using IWebStructureRight = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security.IStructureRight;
    using IWebGroupStructureRight = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security.IGroupStructureRight;
    using IWebConceptStructureRight = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security.IConceptStructureRight;
    using IWebGroupSecurity = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security.IGroupSecurity;
    using IWebConceptStructureSecurity = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security.IConceptStructureSecurity;
    using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
    using Welletec.Polynom.Web.Api.Data.Models.Security;
    using Welletec.Polynom.Web.Exceptions;
    using Role = Welletec.Polynom.Web.Api.Data.Models.Security.Role;
    using GroupRight = Welletec.Polynom.Web.Api.Data.Models.Security.GroupStructureRight;
    using StructureConceptSecurity = Welletec.Polynom.Web.Api.Data.Models.Security.ConceptStructureSecurity;
    using StructureConceptRight = Welletec.Polynom.Web.Api.Data.Models.Security.ConceptStructureRight;

    /// <summary>
    /// Implements ISecurityDataService on top of the shared Repository base, whose Session, Map,
    /// Mapper, CreateIdentifier, Transaction and Run members every method below relies on.
    /// </summary>
    public class SecurityRepository : Repository, ISecurityDataService
    {
        /// <summary>
        /// The mapper and session are handed to the base Repository; the logger parameter is not
        /// passed on or kept by this constructor.
        /// </summary>
        public SecurityRepository(
            ILogger<SecurityRepository> logger,
            IPolynomApiMapper mapper,
            ISession session) : base(mapper, session)
        {
        }

        /// <summary>
        /// The group's security settings: the client groups hold them, though 027's IGroupWithSecurity does not declare them.
        /// </summary>
        private static IGroupSecurity SecurityOf(IGroupWithSecurity group) => ApiStorage.Member<IGroupSecurity>(group, "Security");

        /// <summary>
        /// Turns an API IAsyncOperation into a blocking call: creates it, starts it, waits for its
        /// Finish event, then surfaces any failure as an exception on the calling thread.
        /// </summary>
        private void ExecuteAsyncOperation(Func<IAsyncOperation> asyncFunc)
        {
            // The operation is created before the Finish handler is attached and before Start, so
            // the handler is always in place before the operation can complete.
            var operation = asyncFunc();

            var operationHasFinished = false;
            // The handler only flips a local flag that the polling loop below reads; the event's
            // sender and arguments are ignored.
            operation.Finish += (sender, @event) =>
            {
                operationHasFinished = true;
            };

            // Start is called only after subscribing, so a completion raised during Start is still
            // seen by the flag.
            operation.Start();

            // Polls every 100 ms and blocks the calling thread until Finish fires; there is no
            // timeout, so an operation that never raises Finish keeps this loop running.
            while (!operationHasFinished)
            {
                Thread.Sleep(100);
            }

            // Only the Failed state rethrows; every other final state returns normally, so callers
            // see success unless the API marks a failure.
            if (operation.OperationState == AsyncOperationState.Failed)
            {
                operation.RethrowException();
            }
        }

        /// <summary>
        /// Grants the given role a right on a structure reference. The body has no await, so all
        /// the work, including the blocking wait, is done before the returned Task is handed back.
        /// </summary>
        public async Task AddRight(IIdentifiableObject structureItem, IIdentifiableObject accessSubject, CancellationToken cancellationToken)
        {
            var objectId = structureItem.ObjectId;
            var refType = structureItem.TypeId;

            // The web TypeId is cast to int so the identifier carries the caller's own type; the
            // object must resolve as an IReference or the call fails before any change is made.
            var refToStructure = this.Session.Objects.Get<IReference>(this.CreateIdentifier(objectId, (int)refType));
            if (refToStructure == null)
            {
                throw DataNotFoundException.Reference();
            }

            // The access subject must resolve as an IRole; both lookups happen before the
            // transaction, so a missing role leaves the reference untouched.
            var apiAccessSubject = this.Session.Objects.Get<IRole>(this.CreateIdentifier(accessSubject.ObjectId, (int)accessSubject.TypeId));
            if (apiAccessSubject == null)
            {
                throw DataNotFoundException.Role();
            }

            // The add operation runs inside Transaction, and ExecuteAsyncOperation rethrows an API
            // failure from inside that call.
            Transaction(
                Session,
                () =>
                {
                    ExecuteAsyncOperation(() => refToStructure.Security.AddRightAsync(apiAccessSubject));
                });
        }

        /// <summary>
        /// Mirrors AddRight step for step, with the same lookups and the same not-found errors, but
        /// removes the role's right from the reference instead.
        /// </summary>
        public async Task RemoveRight(IIdentifiableObject structureItem, IIdentifiableObject accessSubject, CancellationToken cancellationToken)
        {
            var objectId = structureItem.ObjectId;
            var refType = structureItem.TypeId;

            var refToStructure = this.Session.Objects.Get<IReference>(this.CreateIdentifier(objectId, (int)refType));
            if (refToStructure == null)
            {
                throw DataNotFoundException.Reference();
            }

            var apiAccessSubject = this.Session.Objects.Get<IRole>(this.CreateIdentifier(accessSubject.ObjectId, (int)accessSubject.TypeId));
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

        /// <summary>
        /// Lists the roles that hold rights on a reference, one role per right, in the order of the
        /// reference's Rights collection.
        /// </summary>
        public async Task<List<IWebRole>> GetRolesAsync(IIdentifierRequest request, CancellationToken cancellationToken = default)
        {
            // The identifier always uses the Reference type here; only request.ObjectId comes from
            // the caller.
            var tt = Session.Objects.Get<IReference>(CreateIdentifier(request.ObjectId, IdentifiableObjectType.Reference));
            if (tt == null)
            {
                throw DataNotFoundException.Reference();
            }

            var result = new List<IWebRole>();

            // Each right's subject is resolved back to a full IRole so it can be mapped; a single
            // unresolvable subject aborts the whole listing with a plain DataNotFoundException.
            foreach (var right in tt.Security.Rights)
            {
                var apiSubj = Session.Objects.Get<IRole>(CreateIdentifier(right.Subject.ObjectId, right.Subject.ObjectType));
                if (apiSubj == null)
                {
                    throw new DataNotFoundException();
                }

                var role = this.Map<IRole, Role>(apiSubj);
                // The system flag is not carried over by the mapping and is set separately through
                // ApiStorage for each role.
                role.IsSystemObject = ApiStorage.IsSystemObject(apiSubj);

                result.Add(role);
            }

            return result;
        }

        /// <summary>
        /// Returns the catalog's rights, each mapped to a StructureRight whose Subject is replaced
        /// by the fully mapped role.
        /// </summary>
        public async Task<List<IWebStructureRight>> GetCatalogSecurityRights(IIdentifierRequest catalog, CancellationToken cancellationToken = default)
        {
            // The catalog must resolve as ICatalogWithSecurity; otherwise CatalogWithSecurity
            // not-found is thrown and no rights are read.
            var cat = Session.Objects.Get<ICatalogWithSecurity>(CreateIdentifier(catalog.ObjectId, (int)catalog.TypeId));
            if (cat == null)
            {
                throw DataNotFoundException.CatalogWithSecurity();
            }

            var result = new List<IWebStructureRight>();

            foreach (var right in cat.Security.Rights)
            {
                var apiSubj = Session.Objects.Get<IRole>(CreateIdentifier(right.Subject.ObjectId, right.Subject.ObjectType));
                if (apiSubj == null)
                {
                    throw DataNotFoundException.Role();
                }

                var role = this.Map<IRole, Role>(apiSubj);
                role.IsSystemObject = ApiStorage.IsSystemObject(apiSubj);

                // The right's own fields come from the mapper, and Subject is overwritten with the
                // mapped role that carries the system flag.
                var structureRight = this.Map<IStructureRight, StructureRight>(right);
                structureRight.Subject = role;
                
                result.Add(structureRight);
            }

            return result;
        }

        /// <summary>
        /// Same flow as AddRight, except the target is resolved as a catalog with security and the
        /// right is added on the catalog's Security.
        /// </summary>
        public async Task AddCatalogRight(IIdentifiableObject catalog, IIdentifiableObject accessSubject, CancellationToken cancellationToken)
        {
            var apiCatalog = Session.Objects.Get<ICatalogWithSecurity>(CreateIdentifier(catalog.ObjectId, (int)catalog.TypeId));
            if (apiCatalog == null)
            {
                throw DataNotFoundException.CatalogWithSecurity();
            }

            var apiAccessSubject = Session.Objects.Get<IRole>(this.CreateIdentifier(accessSubject.ObjectId, (int)accessSubject.TypeId));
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

        /// <summary>
        /// Same flow as RemoveRight, applied to a catalog's Security.
        /// </summary>
        public async Task RemoveCatalogRight(IIdentifiableObject catalog, IIdentifiableObject accessSubject, CancellationToken cancellationToken)
        {
            var apiCatalog = Session.Objects.Get<ICatalogWithSecurity>(CreateIdentifier(catalog.ObjectId, (int)catalog.TypeId));
            if (apiCatalog == null)
            {
                throw DataNotFoundException.CatalogWithSecurity();
            }

            var apiAccessSubject = Session.Objects.Get<IRole >(this.CreateIdentifier(accessSubject.ObjectId, (int)accessSubject.TypeId));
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

        /// <summary>
        /// Brings an existing catalog right's CreatingDeleting, ReadWrite and Read flags in line
        /// with the web model, changing only what the API allows to change.
        /// </summary>
        public async Task EditCatalogRightSettings(IIdentifiableObject catalog, IWebStructureRight right, CancellationToken cancellationToken)
        {
            var apiCatalog = Session.Objects.Get<ICatalogWithSecurity>(CreateIdentifier(catalog.ObjectId, (int)catalog.TypeId));
            if (apiCatalog == null)
            {
                throw DataNotFoundException.CatalogWithSecurity();
            }

            // The edit permission is checked before the right is looked up, so an unauthorised
            // caller fails even if the role holds no right on the catalog.
            if (!apiCatalog.Security.CurrentUserCanEditSecuritySettings)
            {
                throw new Exception("У вас недостаточно прав для выполнения данной операции");
            }

            // A right is matched by the pair of subject ObjectId and type; the web TypeId is cast
            // to the API ObjectType for the comparison.
            var apiRight = apiCatalog.Security.Rights.FirstOrDefault(x => x.Subject.ObjectId == right.Subject.ObjectId && x.Subject.ObjectType == (ObjectType)right.Subject.TypeId);
            if (apiRight == null)
            {
                throw new Exception("Право на каталог для указанной роли не найдено");
            }

            Transaction(
                Session,
                () =>
                {
                    // Each flag is written only when it differs and its CanChange flag allows it.
                    // Example: requested Read true, current Read false, CanChangeRead false, so
                    // Read stays false and no error is raised.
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

        /// <summary>
        /// Edits a group right, which has an IsOverridden switch on top of the catalog-style flags.
        /// </summary>
        public async Task EditGroupRightSettings(
            IIdentifiableObject group, 
            IWebGroupStructureRight right,
            CancellationToken cancellationToken)
        {
            var apiGroup = Session.Objects.Get<IGroupWithSecurity>(CreateIdentifier(group.ObjectId, (int)group.TypeId));
            if (apiGroup == null)
            {
                throw DataNotFoundException.CatalogWithSecurity();
            }

            // Group security is reached only through SecurityOf, and the edit permission is
            // checked before the right is searched.
            if (!SecurityOf(apiGroup).CurrentUserCanEditSecuritySettings)
            {
                throw new Exception("У вас недостаточно прав для выполнения данной операции");
            }

            // The matching right is cast to IGroupRight to reach IsOverridden; a matched right
            // that does not implement IGroupRight makes the cast throw.
            var apiRight = (IGroupRight?)SecurityOf(apiGroup).Rights.FirstOrDefault(x => x.Subject.ObjectId == right.Subject.ObjectId && x.Subject.ObjectType == (ObjectType)right.Subject.TypeId);
            if (apiRight == null)
            {
                throw new Exception("Право на каталог для указанной роли не найдено");
            }

            Transaction(
                Session,
                () =>
                {
                    // IsOverridden is applied first and unconditionally whenever it differs; it
                    // has no CanChange guard.
                    if (apiRight.IsOverridden != right.IsOverridden)
                    {
                        apiRight.IsOverridden = right.IsOverridden;
                    }

                    // When the request turns overriding off, the other flags are left as they are.
                    // Example: IsOverridden false with Read true only clears the override and does
                    // not touch Read.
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

        /// <summary>
        /// Builds a GroupSecurity holding the group's own rights and, for every security concept on
        /// the group, that concept's rights, with each subject resolved to a mapped role.
        /// </summary>
        public async Task<IWebGroupSecurity?> GetGroupSecurityRights(IIdentifierRequest group, CancellationToken cancellationToken = default)
        {
            var apiGroup = Session.Objects.Get<IGroupWithSecurity>(CreateIdentifier(group.ObjectId, (int)group.TypeId));

            if (apiGroup == null)
            {
                throw DataNotFoundException.CatalogWithSecurity();
            }

            var resultGroupSecurity = new List<IWebGroupStructureRight>();

            // Group-level rights are cast to IGroupRight before mapping so IsOverridden is carried
            // into GroupStructureRight.
            foreach (var right in SecurityOf(apiGroup).Rights)
            {
                var apiSubj = Session.Objects.Get<IRole>(CreateIdentifier(right.Subject.ObjectId, right.Subject.ObjectType));

                if (apiSubj == null)
                {
                    throw DataNotFoundException.Role();
                }

                var role = this.Map<IRole, Role>(apiSubj);
                role.IsSystemObject = ApiStorage.IsSystemObject(apiSubj);

                // As with catalog rights, the mapped Subject is replaced by the role that has
                // IsSystemObject set.
                var groupRight = this.Map<IGroupRight, GroupRight>((IGroupRight)right);
                groupRight.Subject = role;

                resultGroupSecurity.Add(groupRight);
            }

            var resultSecurityConcepts = new List<IWebConceptStructureSecurity>();
            // One StructureConceptSecurity is produced per concept entry, in the order of the
            // group's SecurityConcepts.
            foreach (var concept in SecurityOf(apiGroup).SecurityConcepts)
            {
                // The concept is mapped through Mapper directly, and Rights starts empty so the
                // loop below can fill it.
                var structureConceptSecurity = new StructureConceptSecurity()
                {
                    Concept = Mapper.Map<IConcept, Concept>(concept.Concept),
                    Rights = new List<IWebConceptStructureRight>()
                };
                // Any concept right whose subject cannot be resolved to a role aborts the whole
                // read with Role not-found.
                foreach (var structureConceptRight in concept.Rights)
                {
                    var apiSubj = Session.Objects.Get<IRole>(CreateIdentifier(structureConceptRight.Subject.ObjectId, structureConceptRight.Subject.ObjectType));

                    if (apiSubj == null)
                    {
                        throw DataNotFoundException.Role();
                    }

                    var role = this.Map<IRole, Role>(apiSubj);
                    role.IsSystemObject = ApiStorage.IsSystemObject(apiSubj);

                    var structureConcepttRight = Mapper.Map<IStructureConceptRight, StructureConceptRight>(structureConceptRight);
                    structureConcepttRight.Subject = role;

                    structureConceptSecurity.Rights.Add(structureConcepttRight);
                }
                resultSecurityConcepts.Add(structureConceptSecurity);
            }

            // The result is always a new GroupSecurity; a missing group throws instead of
            // returning null.
            return new GroupSecurity()
            {
                Rights = resultGroupSecurity,
                SecurityConcepts = resultSecurityConcepts
            };
        }

        /// <summary>
        /// Adds concept-level security to a group and returns the mapped concept.
        /// </summary>
        public async Task<IWebConcept> AddSecurityForConcept(IIdentifiableObject group, int conceptId, CancellationToken cancellationToken)
        {
            var apiGroup = Session.Objects.Get<IGroupWithSecurity>(this.CreateIdentifier(group.ObjectId, (int)group.TypeId));
            if (apiGroup == null)
            {
                throw DataNotFoundException.CatalogWithSecurity();
            }

            if (!SecurityOf(apiGroup).CurrentUserCanEditSecuritySettings)
            {
                throw new Exception("У вас недостаточно прав для выполнения данной операции");
            }

            // The concept is looked up by id under the Concept type only after the permission
            // check, so an unauthorised caller fails even for an unknown concept id.
            var apiConcept = Session.Objects.Get<IConcept>(this.CreateIdentifier(conceptId, IdentifiableObjectType.Concept));
            if (apiConcept == null)
            {
                throw DataNotFoundException.Concept();
            }

            Transaction(
                Session,
                () =>
                {
                    // The API concept object found above is passed to AddSecurityFor inside the
                    // transaction.
                    SecurityOf(apiGroup).AddSecurityFor(apiConcept);
                });

            // The mapping happens after the transaction, so the returned concept reflects the API
            // object after the add.
            return Mapper.Map<IConcept, Concept>(apiConcept);
        }

        /// <summary>
        /// Removes a concept's security entry from a group, after checking that the user may edit
        /// security settings.
        /// </summary>
        public async Task RemoveSecurityForConcept(IIdentifiableObject group, int conceptId, CancellationToken cancellationToken)
        {
            var apiGroup = Session.Objects.Get<IGroupWithSecurity>(CreateIdentifier(group.ObjectId, (int)group.TypeId));
            if (apiGroup == null)
            {
                throw DataNotFoundException.CatalogWithSecurity();
            }

            if (!SecurityOf(apiGroup).CurrentUserCanEditSecuritySettings)
            {
                throw new Exception("У вас недостаточно прав для выполнения данной операции");
            }

            // The concept is found among the group's existing security entries by ObjectId, not
            // loaded on its own, so a concept with no entry on this group throws.
            var securityConcept = SecurityOf(apiGroup).SecurityConcepts.FirstOrDefault(x => x.Concept.ObjectId == conceptId);
            if (securityConcept == null)
            {
                throw new Exception("Указанное понятие на группе не найдено");
            }

            Transaction(
                Session,
                () =>
                {
                    // The Concept object taken from that entry is what gets passed to
                    // RemoveSecurityFor.
                    SecurityOf(apiGroup).RemoveSecurityFor(securityConcept.Concept);
                });
        }

        /// <summary>
        /// Edits one role's right inside a group's concept security; concept rights expose
        /// IsOverridden, ReadWrite and Read but not CreatingDeleting.
        /// </summary>
        public async Task EditConceptRightSettings(
            IIdentifiableObject group, 
            int conceptId, 
            IWebConceptStructureRight right,
            CancellationToken cancellationToken)
        {
            var apiGroup = Session.Objects.Get<IGroupWithSecurity>(CreateIdentifier(group.ObjectId, (int)group.TypeId));
            if (apiGroup == null)
            {
                throw DataNotFoundException.CatalogWithSecurity();
            }

            // Unlike the other edits, the concept entry is looked up before the permission check,
            // so an unknown concept fails first even for an unauthorised caller.
            var conceptSecurity = SecurityOf(apiGroup).SecurityConcepts.FirstOrDefault(x => x.Concept.ObjectId == conceptId);
            if (conceptSecurity == null)
            {
                throw new Exception("Указанное понятие на группе не найдено");
            }

            if (!SecurityOf(apiGroup).CurrentUserCanEditSecuritySettings)
            {
                throw new Exception("У вас недостаточно прав для выполнения данной операции");
            }

            // The role's right is matched inside the concept's Rights by the same subject ObjectId
            // and type pair as the other edits.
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

                    // As in group edits, turning the override off returns before ReadWrite and
                    // Read are considered.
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

        /// <summary>
        /// Decides whether the current user may read an object, optionally narrowed to a concept;
        /// the work runs through the base Run helper with the cancellation token.
        /// </summary>
        public async Task<bool> CanReadFileAsync(int objectId, int typeId, int conceptId, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                // The object is fetched untyped; an id that does not resolve returns false instead
                // of throwing, unlike the other methods.
                var apiObject = Session.Objects.Get(CreateIdentifier(objectId, typeId));
                if (apiObject == null)
                {
                    return false;
                }

                IGroupWithSecurity apiGroup = null;
                // Only elements go on to a rights check; the object's runtime type alone decides
                // the other cases.
                switch (apiObject)
                {
                    // An element is judged by the security of its owning group.
                    case IElement apiElement:
                        apiGroup = apiElement.OwnerGroup;
                        break;
                    // Documents, viewpoints and tickets are always readable here, and every other
                    // object type is not.
                    case IDocument _:
                        return true;
                    case IViewpoint _:
                        return true;
                    case ITicket _:
                        return true;
                    default:
                        return false;
                }

                // AllRoles of the current user forms the set that a right's subject must belong
                // to.
                var roles = Session.SecurityManager.CurrentUser.AllRoles;
                // A subject counts as the user's own when some role matches it on both ObjectId
                // and ObjectType.
                Func<ISecurityAccessSubject, bool> isOwn = subject => roles.Any(r => r.ObjectId == subject.ObjectId && r.ObjectType == subject.ObjectType);
                // Group access needs at least one own right with an explicit true on Read or
                // ReadWrite. Example: Read false and ReadWrite true still grants reading.
                var canReadForGroup = SecurityOf(apiGroup).Rights.Any(x => isOwn(x.Subject) && (x.Read == true || x.ReadWrite == true));

                // With conceptId 0 or below, the concept check is skipped and only group access
                // decides.
                var canReadForConcept = true;
                if (conceptId > 0)
                {
                    // If the group has no security entry for the concept, the ?? fallback below
                    // leaves concept access granted.
                    var conceptSecurity = SecurityOf(apiGroup).SecurityConcepts.FirstOrDefault(x => x.Concept.ObjectId == conceptId);
                    // Example: conceptId 7 with no entry gives true; an entry for 7 whose own
                    // rights all lack Read and ReadWrite gives false.
                    canReadForConcept = conceptSecurity?.Rights.Any(x => isOwn(x.Subject) && (x.Read == true || x.ReadWrite == true)) ?? true;
                }

                // Both parts must allow reading, so concept security can only narrow access the
                // group already grants.
                return canReadForGroup && canReadForConcept;
            }, cancellationToken);
        }
    }
}
