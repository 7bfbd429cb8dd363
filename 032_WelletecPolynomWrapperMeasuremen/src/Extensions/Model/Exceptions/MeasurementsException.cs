/*
 * Exception type for measurement errors; it passes a format message and its arguments unchanged to
 * WrappersException.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;

namespace Welletec.Polynom.Wrapper.Measurements.Extensions.Model.Exceptions
{
    public class MeasurementsException : WrappersException
    {
        public MeasurementsException(string message, params object[] args) : base(message, args)
        {
        }
    }
}
