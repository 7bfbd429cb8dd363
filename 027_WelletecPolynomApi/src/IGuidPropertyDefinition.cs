namespace Welletec.Polynom.Api
{
    public interface IGuidPropertyDefinition : IPropertyDefinition
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        global::Welletec.Polynom.Api.IGuidPropertyValue AssignGuidPropertyValue(global::Welletec.Polynom.Api.IPropertyValueOwner owner, global::Welletec.Polynom.Api.IContract contract, global::System.Guid value) => throw new NotSupportedException();
        void AssignGuidPropertyValue(global::Welletec.Polynom.Api.IWideOperation wideOperation, global::Welletec.Polynom.Api.IPropertyValueOwner owner, global::Welletec.Polynom.Api.IContract contract, global::System.Guid value) => throw new NotSupportedException();
        global::Welletec.Polynom.Api.IGuidPropertyValue AssignGuidPropertyValue(global::Welletec.Polynom.Api.IPropertyValueOwner owner, global::Welletec.Polynom.Api.IContract contract, global::Welletec.Polynom.Api.IGuidPropertyValueData data) => throw new NotSupportedException();
        global::Welletec.Polynom.Api.IGuidPropertyValueData CreateGuidPropertyValueData(global::System.Guid value) => throw new NotSupportedException();
    }
}
