namespace Welletec.Polynom.Api
{
    public interface IHierarchicalTableSettings : ITableSettings
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        bool Inherit { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        global::Welletec.Polynom.Api.IStructureItemWithTableSettings InheritedFrom { get => throw new NotSupportedException(); }
        bool IsOverridden { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        global::Welletec.Polynom.Api.IStructureItemWithTableSettings StructureItem { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
    }
}
