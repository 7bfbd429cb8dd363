namespace Welletec.Polynom.Wrapper.Common.Extensions.Model
{
    /// <summary>
    /// Names the stored data class a model wrapper class wraps.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ModelWrapperAttribute : Attribute
    {
        public ModelWrapperAttribute(Type dataType)
        {
            DataType = dataType;
        }

        public Type DataType { get; }
    }
}
