/*
 * Declares a callback that receives an elapsed time and a method name.
 */
using System.Runtime.CompilerServices;

namespace Welletec.GARVANEX.Common.Metrics
{
    public delegate void ProcessingTimeMeasurerDelegate(double elapsed, string methodName);
}
