/*
 * Carries a list of detached IDs, null until assigned.
 */
using System.Collections.Generic;

namespace Welletec.Guardant
{
    public class StorageInfo
    {
        public List<long> DetachedIds { get; set; }
    }
}
