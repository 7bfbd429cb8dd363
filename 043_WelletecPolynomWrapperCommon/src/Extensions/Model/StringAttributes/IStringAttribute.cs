/*
 * A named string value in the model, linked to an owner that can be reassigned, and able to delete
 * itself.
 */
using Welletec.Polynom.Engine.Common.Interfaces;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes;

public interface IStringAttribute : IModelObject
{
    IStringAttributeData Data { get; }

    string AttributeName { get; }

    string Value { get; }

    IStringAttributeOwner StringAttributeOwner { get; set; }

    void Delete();
}
