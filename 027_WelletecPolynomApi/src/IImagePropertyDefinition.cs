namespace Welletec.Polynom.Api
{
    public interface IImagePropertyDefinition : IPropertyDefinition
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        global::Welletec.Polynom.Api.IImagePropertyValue AssignImagePropertyValue(global::Welletec.Polynom.Api.IPropertyValueOwner owner, global::Welletec.Polynom.Api.IContract contract, byte[] value) => throw new NotSupportedException();
        void AssignImagePropertyValue(global::Welletec.Polynom.Api.IWideOperation wideOperation, global::Welletec.Polynom.Api.IPropertyValueOwner owner, global::Welletec.Polynom.Api.IContract contract, byte[] value) => throw new NotSupportedException();
        global::Welletec.Polynom.Api.IImagePropertyValue AssignImagePropertyValue(global::Welletec.Polynom.Api.IPropertyValueOwner owner, global::Welletec.Polynom.Api.IContract contract, global::Welletec.Polynom.Api.IImagePropertyValueData data) => throw new NotSupportedException();
        global::Welletec.Polynom.Api.IImagePropertyValueData CreateImagePropertyValueData(byte[] value) => throw new NotSupportedException();
    }
}
