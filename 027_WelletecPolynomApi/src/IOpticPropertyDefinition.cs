namespace Welletec.Polynom.Api
{
    public interface IOpticPropertyDefinition : IPropertyDefinition
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        global::Welletec.Polynom.Api.IOpticPropertyValue AssignOpticPropertyValue(global::Welletec.Polynom.Api.IPropertyValueOwner owner, global::Welletec.Polynom.Api.IContract contract, double ambient, double diffuse, double emission, double shininess, double specularity, double transparency) => throw new NotSupportedException();
        void AssignOpticPropertyValue(global::Welletec.Polynom.Api.IWideOperation wideOperation, global::Welletec.Polynom.Api.IPropertyValueOwner owner, global::Welletec.Polynom.Api.IContract contract, double ambient, double diffuse, double emission, double shininess, double specularity, double transparency) => throw new NotSupportedException();
        global::Welletec.Polynom.Api.IOpticPropertyValue AssignOpticPropertyValue(global::Welletec.Polynom.Api.IPropertyValueOwner owner, global::Welletec.Polynom.Api.IContract contract, global::Welletec.Polynom.Api.IOpticPropertyValueData data) => throw new NotSupportedException();
        global::Welletec.Polynom.Api.IOpticPropertyValueData CreateOpticPropertyValueData(double ambient, double diffuse, double emission, double shininess, double specularity, double transparency) => throw new NotSupportedException();
    }
}
