/*
 * Base soft reference; OnProcessorCallBack takes the current UTC time and returns a bool.
 */
using System;

namespace Welletec.Polynom.Common.ManagedRef
{
    public interface ISoftReference
    {
        bool OnProcessorCallBack(DateTime utcNow);
    }
}
