namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model
{
    /// <summary>
    /// Names the data interface a model wrapper class stands for; SetMethods tells whether the
    /// wrapper writes the data's members.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class DataModelObjectClassAttribute : Attribute
    {
        public DataModelObjectClassAttribute(Type dataInterface)
        {
            DataInterface = dataInterface;
        }

        public Type DataInterface { get; }

        public bool SetMethods { get; set; } = true;
    }
}
