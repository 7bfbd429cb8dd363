/*
 * Exception built on the shared wrappers exception base, carrying only the message its constructor
 * is given.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.Exceptions;

public class CannotAssignSetValueThereIsNotAnySuitableItemException : WrappersException
{
    public CannotAssignSetValueThereIsNotAnySuitableItemException(string message) : base(message) {}
}
