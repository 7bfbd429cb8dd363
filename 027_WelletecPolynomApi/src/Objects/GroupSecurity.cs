/*
 * GroupSecurity exposes a group's rights as a read-only collection of IGroupRight, obtained
 * through the base EnsureManagedCollection helper under the GroupSecurity.Rights metadata key,
 * with _rights passed by reference so the helper can store the collection there.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using System.ComponentModel;


namespace Welletec.Polynom.Api.Objects
{

    internal class GroupSecurity : StructureSecurity, IGroupSecurity, IStructureSecurity, IApiObject, IApiEntity, INotifyPropertyChanged
    {
        private ManagedApiCollection _rights;

        public GroupSecurity(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }

        public IApiReadOnlyCollection<IGroupRight> Rights => EnsureManagedCollection<IGroupRight>(Meta.GroupSecurity.Rights, ref _rights);

    }

}
