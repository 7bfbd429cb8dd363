/*
 * Flags for ObjectCache. TrackReleasedKeys makes it collect removed or expired keys for CleanUp.
 */
using System;

namespace Welletec.Polynom.Common.Cache
{
    [Flags]
    public enum ObjectCacheOptions
    {
        None = 0,
        TrackReleasedKeys = 0x01
    }
}
