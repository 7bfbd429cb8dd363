using System;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider
{
    /// <summary>
    /// Marks a location producer class with its fixed identifier.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class LocationProducerAttribute : Attribute
    {
        public string Id { get; set; }
    }
}
