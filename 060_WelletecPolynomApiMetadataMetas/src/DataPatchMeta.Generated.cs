/*
 * Describes an object type whose constructor registers three interface metas (name, description
 * and id), four plain attributes (DateOfCreation, DateOfApplied, ProductVersion and Applied) and
 * one operation, Apply. Each handle is kept in a get-only property.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class DataPatchMeta : ApiObjectMeta
    {
        public DataPatchMeta(ObjectType objectType, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta) : base(objectType)
        {
            RegisterInterface(intfAbleToHaveNameMeta);
            RegisterInterface(intfAbleToHaveDescriptionMeta);
            RegisterInterface(intfAbleToHaveIdMeta);
            // All four attributes use plain MemberTypes.Attribute, with no Derived or Undefined
            // flag.
            DateOfCreation = RegisterAttributeMeta(nameof(DateOfCreation), MemberTypes.Attribute);
            DateOfApplied = RegisterAttributeMeta(nameof(DateOfApplied), MemberTypes.Attribute);
            ProductVersion = RegisterAttributeMeta(nameof(ProductVersion), MemberTypes.Attribute);
            Applied = RegisterAttributeMeta(nameof(Applied), MemberTypes.Attribute);
            // Apply is registered with OperationOptions.None.
            Apply = RegisterOperationMeta(nameof(Apply), OperationOptions.None);
        }

        public AttributeMeta DateOfCreation { get; }
        public AttributeMeta DateOfApplied { get; }
        public AttributeMeta ProductVersion { get; }
        public AttributeMeta Applied { get; }
        public OperationMeta Apply { get; }
    }
}
