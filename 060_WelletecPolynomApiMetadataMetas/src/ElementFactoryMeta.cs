/*
 * Holds the metadata for an element factory object. Three interface metas are registered first,
 * then a Group role attribute, three collections and four operations, with every handle kept in a
 * get-only property.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class ElementFactoryMeta : ApiObjectMeta
    {
        public ElementFactoryMeta(ObjectType objectType, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, IntfCodeableApiObjectMeta intfCodeableApiObjectMeta, IntfAbsoluteCodeableApiObjectMeta intfAbsoluteCodeableApiObjectMeta) : base(objectType)
        {
            // RegisterInterface is called here without an explicit type argument, unlike the
            // sibling metas, which spell out the interface type.
            this.RegisterInterface(intfDeleteableApiObjectMeta);
            this.RegisterInterface(intfCodeableApiObjectMeta);
            this.RegisterInterface(intfAbsoluteCodeableApiObjectMeta);

            // Group is the only attribute on the factory and is registered as MemberTypes.Role.
            this.Group = this.RegisterAttributeMeta("Group", MemberTypes.Role);
            this.ElementFactoryTables = this.RegisterCollectionMeta("ElementFactoryTables");
            this.TemplateViewpointTableDefinitions = this.RegisterCollectionMeta("TemplateViewpointTableDefinitions");
            this.LocationContractPropertySources = this.RegisterCollectionMeta("LocationContractPropertySources");
            this.CreateElementFactoryTableByNameTable = this.RegisterOperationMeta("CreateElementFactoryTableByNameTable");
            this.CreateTemplateViewpointTableDefinitionById = this.RegisterOperationMeta("CreateTemplateViewpointTableDefinitionById");
            // Adding and removing a location contract property source are the only operations here
            // flagged OperationOptions.Unsafe. The two create operations above use the default
            // registration call.
            this.AddLocationContractPropertySourceByCps = this.RegisterOperationMeta("AddLocationContractPropertySourceByCps", OperationOptions.Unsafe);
            this.RemoveLocationContractPropertySourceByCps = this.RegisterOperationMeta("RemoveLocationContractPropertySourceByCps", OperationOptions.Unsafe);
        }
        
        public AttributeMeta Group { get; }
        
        public CollectionMeta ElementFactoryTables { get; }

        public CollectionMeta TemplateViewpointTableDefinitions { get; }

        public CollectionMeta LocationContractPropertySources { get; }

        public OperationMeta CreateElementFactoryTableByNameTable { get; }

        public OperationMeta CreateTemplateViewpointTableDefinitionById { get; }

        public OperationMeta AddLocationContractPropertySourceByCps { get; }

        public OperationMeta RemoveLocationContractPropertySourceByCps { get; }
    }
}
