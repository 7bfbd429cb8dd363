namespace Welletec.Polynom.Api
{
    public interface IIntegerPropertyDefinition : IPropertyDefinition
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        global::Welletec.Polynom.Api.IIntegerPropertyValue AssignIntegerPropertyValue(global::Welletec.Polynom.Api.IPropertyValueOwner owner, global::Welletec.Polynom.Api.IContract contract, int value) => throw new NotSupportedException();
        void AssignIntegerPropertyValue(global::Welletec.Polynom.Api.IWideOperation wideOperation, global::Welletec.Polynom.Api.IPropertyValueOwner owner, global::Welletec.Polynom.Api.IContract contract, int value) => throw new NotSupportedException();
        global::Welletec.Polynom.Api.IIntegerPropertyValue AssignIntegerPropertyValue(global::Welletec.Polynom.Api.IPropertyValueOwner owner, global::Welletec.Polynom.Api.IContract contract, global::Welletec.Polynom.Api.IIntegerPropertyValueData data) => throw new NotSupportedException();
        global::Welletec.Polynom.Api.IIntegerPropertyValueData CreateIntegerPropertyValueData(int value) => throw new NotSupportedException();
    }
}
