/*
 * Holds the metadata for a table inside an element factory. Eight interface metas are registered,
 * then an ElementFactory role attribute, three collections, a Prefix attribute and four
 * operations. The member names line up across the factory, table and row metas: the factory lists
 * ElementFactoryTables, the table names its ElementFactory and lists ElementFactoryTableRows, and
 * each row names its ElementFactoryTable.
 */
using Welletec.Polynom.Api.Metadata.Base;
using System;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class ElementFactoryTableMeta : ApiObjectMeta
    {
        /// <summary>
        /// Each of the eight interface metas is registered under its explicitly named type.
        /// Compared with ElementFactoryMeta, this set adds the id, naming, concept and scope
        /// interfaces but leaves out IntfCodeableApiObjectMeta.
        /// </summary>
        public ElementFactoryTableMeta(ObjectType objectType, IntfConceptAppointerMeta intfConceptAppointerMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, IntfAbsoluteCodeableApiObjectMeta intfAbsoluteCodeableApiObjectMeta, IntfPropertyOwnerScopeMeta intfPropertyOwnerScopeMeta, IntfStructureItemWithTableSettingsMeta intfStructureItemWithTableSettingsMeta) : base(objectType)
        {
            this.RegisterInterface<IntfConceptAppointerMeta>(intfConceptAppointerMeta);
            this.RegisterInterface<IntfAbleToHaveIdMeta>(intfAbleToHaveIdMeta);
            this.RegisterInterface<IntfDeleteableApiObjectMeta>(intfDeleteableApiObjectMeta);
            this.RegisterInterface<IntfAbleToHaveChangeableNameMeta>(intfAbleToHaveChangeableNameMeta);
            this.RegisterInterface<IntfAbleToHaveNameMeta>(intfAbleToHaveNameMeta);
            this.RegisterInterface<IntfAbsoluteCodeableApiObjectMeta>(intfAbsoluteCodeableApiObjectMeta);
            this.RegisterInterface<IntfPropertyOwnerScopeMeta>(intfPropertyOwnerScopeMeta);
            this.RegisterInterface<IntfStructureItemWithTableSettingsMeta>(intfStructureItemWithTableSettingsMeta);

            this.ElementFactory = this.RegisterAttributeMeta("ElementFactory", MemberTypes.Role);
            this.ElementFactoryTableRows = this.RegisterCollectionMeta("ElementFactoryTableRows");
            this.CoreContractPropertySources = this.RegisterCollectionMeta("CoreContractPropertySources");
            this.CoreContracts = this.RegisterCollectionMeta("CoreContracts");
            // Prefix is the only plain MemberTypes.Attribute member here; ElementFactory is a
            // Role.
            this.Prefix = this.RegisterAttributeMeta("Prefix", MemberTypes.Attribute);
            this.CreateElementFactoryTableRow = this.RegisterOperationMeta("CreateElementFactoryTableRow");
            // As in ElementFactoryMeta, only the add/remove property source pair carries
            // OperationOptions.Unsafe. Here those sources are core contract sources rather than
            // location contract sources.
            this.AddCoreContractPropertySourceByCps = this.RegisterOperationMeta("AddCoreContractPropertySourceByCps", OperationOptions.Unsafe);
            this.RemoveCoreContractPropertySourceByCps = this.RegisterOperationMeta("RemoveCoreContractPropertySourceByCps", OperationOptions.Unsafe);
            // Registered with default options, like CreateElementFactoryTableRow.
            this.CreateTableAsync = this.RegisterOperationMeta("CreateTableAsync");
        }

        public AttributeMeta ElementFactory { get; }

        public CollectionMeta ElementFactoryTableRows { get; }

        public CollectionMeta CoreContractPropertySources { get; }

        public CollectionMeta CoreContracts { get; }

        public AttributeMeta Prefix { get; }


        public OperationMeta CreateElementFactoryTableRow { get; }

        public OperationMeta AddCoreContractPropertySourceByCps { get; }

        public OperationMeta RemoveCoreContractPropertySourceByCps { get; }

        public OperationMeta CreateTableAsync { get; }
    }
}
